/*
 * At Awake, when a collection is set and the current region belongs to the Halloween world, swaps
 * this object's sprite for the named sprite in that collection.
 */
using UnityEngine;
using TordeRel;

public class HalloweenCartSprite : MonoBehaviour {

	[SerializeField]
	private tk2dSpriteCollectionData spriteCollectionData;

	[SerializeField]
	private string spriteName;

	private void Awake()
	{
		if (spriteCollectionData != null && SingletonMonoBehaviour<Halloweenworld>.Instance.IsCurrentRegionOfWorld()) {
			var sprite = GetComponent<tk2dSprite> ();
			sprite.SwitchCollectionAndSprite(spriteCollectionData, spriteCollectionData.GetSpriteIdByName(spriteName));
		}
	}
}
