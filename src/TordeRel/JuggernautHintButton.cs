/*
 * Adapts the generic hint button to juggernaut hints. It picks this button's internal hint index,
 * names the purchase and selection buttons after that index, and decides whether the hint is
 * bought, shown and enabled from the viewer's juggernaut hints and the level profile.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TordeRel
{
    public class JuggernautHintButton : HintButton
    {
        protected override void SetSelectionButtonName(int region, int level, HintBridgeViewer hintBridgeViewer, GameObject purchaseButton, GameObject selectionButton)
        {
            // Button names carry the internal index rather than the UI position, so a name keeps
            // pointing at the same layout slot when earlier slots are empty.
            internalIndex = GetInternalHintIndex(hintBridgeViewer.juggernautHintCount, hintBridgeViewer.ValidJuggernautIndexToInternalIndex);
            purchaseButton.name = "UnlockJuggernautHintButton" + internalIndex;
            selectionButton.name = "SelectJuggernautHintButton" + internalIndex;
        }

        protected override bool IsBought(int region, int level, HintBridgeViewer hintBridgeViewer)
        {
            if (TordeRel.Cheat.Instance.unlockJuggernautHints)
            {
                return true;
            }
            var levelProfile = PlayerProfile.Instance.GetLevelProfile(region, level);
            // Uses the internalIndex set in SetSelectionButtonName. Unlocks are counted in
            // valid-hint order. With slots [valid, empty, valid], internal index 2 maps to valid
            // index 1, so it counts as bought once unlockedJuggernautHintCount reaches 2.
            var validIndex = hintBridgeViewer.InternalJuggernautIndexToValidIndex(internalIndex);
            return validIndex < levelProfile.unlockedJuggernautHintCount;
        }

        protected override bool IsRepresentingHint(int region, int level, HintBridgeViewer hintBridgeViewer)
        {
            // The button is hidden in DLC2 train regions even when juggernaut layouts exist.
            return IsRepresentingHint(hintBridgeViewer.juggernautHintCount) && ! Dlc2Trains.Instance.IsCurrentRegionOfDlc2Trains();
        }

        protected override bool IsEnabled(int region, int level)
        {
            return TordeRel.Dlc1.Instance.IsJuggernautEnabledInLevel(region, level);
        }
    }
}
