/*
 * Truck counterpart of the juggernaut hint button, with the same index, naming and purchase logic
 * applied to the viewer's truck hints and the unlocked truck count. Unlike juggernaut buttons, it
 * is shown in every region and never disabled per level.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TordeRel
{
    public class TruckHintButton : HintButton
    {
        protected override void SetSelectionButtonName(int region, int level, HintBridgeViewer hintBridgeViewer, GameObject purchaseButton, GameObject selectionButton)
        {
            internalIndex = GetInternalHintIndex(hintBridgeViewer.truckHintCount, hintBridgeViewer.ValidTruckIndexToInternalIndex);
            purchaseButton.name = "UnlockTruckHintButton" + internalIndex;
            selectionButton.name = "SelectTruckHintButton" + internalIndex;
        }

        protected override bool IsBought(int region, int level, HintBridgeViewer hintBridgeViewer)
        {
            if (TordeRel.Cheat.Instance.unlockTruckHints)
            {
                return true;
            }
            var levelProfile = PlayerProfile.Instance.GetLevelProfile(region, level);
            var validIndex = hintBridgeViewer.InternalTruckIndexToValidIndex(internalIndex);
            // Compares the valid index to the unlocked count. For slots [valid, empty, valid],
            // internal index 2 gives valid index 1, which is bought only when
            // unlockedTruckHintCount is at least 2.
            return validIndex < levelProfile.unlockedTruckHintCount;
        }

        protected override bool IsRepresentingHint(int region, int level, HintBridgeViewer hintBridgeViewer)
        {
            return IsRepresentingHint(hintBridgeViewer.truckHintCount);
        }

        protected override bool IsEnabled(int region, int level)
        {
            // Truck hints need no per-level feature check, unlike juggernaut hints.
            return true;
        }
    }
}
