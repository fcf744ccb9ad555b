/*
 * In a trains region, replaces this object's tk2d sprite with the named sprite from the assigned
 * collection.
 */
using UnityEngine;

public class TrainSprite : MonoBehaviour
{
    [SerializeField]
    private tk2dSpriteCollectionData spriteCollectionData = null;

    [SerializeField]
    private string spriteName = null;

	private void Awake()
	{
        // The collection is checked first, so with no collection nothing changes and the region is
        // not queried.
        if (spriteCollectionData != null && TordeRel.Dlc2Trains.Instance.IsCurrentRegionOfDlc2Trains())
        {
            tk2dSprite sprite = GetComponent<tk2dSprite>();
            sprite.SwitchCollectionAndSprite(spriteCollectionData, spriteCollectionData.GetSpriteIdByName(spriteName));
		}
	}
}
