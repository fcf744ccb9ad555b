using UnityEngine;

namespace TordeRel
{

    public class PersistentHintSelection : SingletonMonoBehaviour<PersistentHintSelection>
    {
        LevelProfile levelProfile;

        /// <summary>
        /// Runs in Start so that HintBridgeViewer has already loaded its hint lists in Awake. The
        /// saved index is internal, so it keeps pointing at the same slot when other layouts are
        /// missing.
        /// </summary>
        void Start()
        {
            var levelLoader = LevelLoader.Instance;
            levelProfile = levelLoader.GetCurrentLevelProfile();
            var hintBridgeViewer = HintBridgeViewer.Instance;
            if (levelProfile.isHintSelected)
            {
                int selectedHint = levelProfile.selectedHintInternalIndex;
                // only show active hints. this is not an error. if a hint is unlocked, deleted and then downloaded again then
                // it should be visible again. We do not save that state however which will cause this to be called at game start.
                if (levelProfile.isTruckHintSelected)
                {
                    if(hintBridgeViewer.IsValidTruckHint(selectedHint))
                    {
                        hintBridgeViewer.ShowTruckHint(selectedHint);
                    }
                }
                else
                {
                    if(hintBridgeViewer.IsValidJuggernautHint(selectedHint))
                    {
                        hintBridgeViewer.ShowJuggernautHint(selectedHint);
                    }
                }
            }
        }

        internal void SaveNoHintSelected()
        {
            // selectedHintInternalIndex and isTruckHintSelected are only read while isHintSelected
            // is true.
            levelProfile.isHintSelected = false;
            // set to default values
            levelProfile.isTruckHintSelected  = true;
            levelProfile.selectedHintInternalIndex  = 0;
        }

        internal void SaveHintSelection(bool isTruckHintSelected, int internalIndex)
        {
            levelProfile.isHintSelected = true;
            levelProfile.isTruckHintSelected = isTruckHintSelected;
            levelProfile.selectedHintInternalIndex = internalIndex;
        }
    }
}
