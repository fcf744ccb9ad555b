using UnityEngine;

namespace TordeRel
{
    // this file contains button behaviors that are internal adaptions of the generic button behavior script
    public class HintPanelButton : MonoBehaviour
    {
        /// <summary>
        /// Removes the whole hint panel on the first default world level, so no hint buttons exist
        /// there.
        /// </summary>
        void Awake()
        {
            int region = RegionLoader.Instance.currentRegion;
            int level = LevelLoader.Instance.currentLevel;
            if(RegionLoader.Instance.IsFirstDefaultWorldLevel(region, level))
            {
                Destroy(this.gameObject);
            }
        }
    }
}
