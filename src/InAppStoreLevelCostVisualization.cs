/*
 * Writes the store's free build mode cost per level into the attached tk2dTextMesh once, at Start.
 */
using UnityEngine;

public class InAppStoreLevelCostVisualization : MonoBehaviour
{
	void Start()
	{
		gameObject.GetComponent<tk2dTextMesh>().text = SingletonMonoBehaviour<InAppStoreManager>.Instance.GetFreeBuildModeCostPerLevel().ToString();
		gameObject.GetComponent<tk2dTextMesh>().Commit();
	}
}
