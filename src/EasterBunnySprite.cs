/*
 * In the Easter region, replaces this object's tk2d sprite with the named sprite from the assigned
 * collection.
 */
using UnityEngine;

public class EasterBunnySprite : MonoBehaviour
{
    [SerializeField]
    private tk2dSpriteCollectionData spriteCollectionData = null;

    [SerializeField]
    private string spriteName = null;

	private void Awake()
	{
        // The collection is checked first, so with no collection nothing changes and the region is
        // not queried.
        if (spriteCollectionData != null && TordeRel.Easterworld.Instance.IsCurrentRegionOfWorld())
        {
            tk2dSprite sprite = GetComponent<tk2dSprite>();
            sprite.SwitchCollectionAndSprite(spriteCollectionData, spriteCollectionData.GetSpriteIdByName(spriteName));
		}
	}
}
