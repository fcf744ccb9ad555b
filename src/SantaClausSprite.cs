/*
 * During Awake, swaps this tk2dSprite to the named sprite in the assigned collection, but only
 * when a collection is set and the current region is Winterworld.
 */
using TordeRel;
using UnityEngine;

public class SantaClausSprite : MonoBehaviour {
	[SerializeField] private tk2dSpriteCollectionData spriteCollectionData;
	[SerializeField] private string spriteName;


	void Awake() {
		if (spriteCollectionData != null && SingletonMonoBehaviour<Winterworld>.Instance.IsCurrentRegionOfWorld()) {
			tk2dSprite sprite = GetComponent<tk2dSprite>();
			sprite.SwitchCollectionAndSprite(spriteCollectionData, spriteCollectionData.GetSpriteIdByName(spriteName));
		}
	}
}
