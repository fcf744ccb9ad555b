using TordeRel;
using UnityEngine;

public class SantaClausSprite : MonoBehaviour {
	[SerializeField] private tk2dSpriteCollectionData spriteCollectionData;
	[SerializeField] private string spriteName;


	void Awake() {
		if (spriteCollectionData != null && SingletonMonoBehaviour<Winterworld>.Instance.IsCurrentRegionOfWorld()) {
			tk2dSprite textMeshSprite = GetComponent<tk2dSprite>();
			textMeshSprite.SwitchCollectionAndSprite(spriteCollectionData, spriteCollectionData.GetSpriteIdByName(spriteName));
		}
	}
}
