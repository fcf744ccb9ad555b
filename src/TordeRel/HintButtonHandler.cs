/*
 * Splits the pressed button's name into unlock or select, truck or juggernaut, and an internal
 * hint index. An unlock pays through InAppStoreManager for every hint up to that one that is still
 * locked, then refreshes the HintButtons below this object. A select toggles the hint in
 * HintBridgeViewer and stores the choice in PersistentHintSelection.
 */
using UnityEngine;

namespace TordeRel
{
    /// <summary>
    /// Handles the presses of the hint panel's buttons, named by HintButton:
    /// "Unlock{Truck|Juggernaut}HintButton{internal index}" unlocks the hints up to that one with credits,
    /// "Select{Truck|Juggernaut}HintButton{internal index}" shows that hint, or hides it when it is shown, and keeps the selection.
    /// </summary>
    public class HintButtonHandler : ButtonHandler
    {
        private const string unlockPrefix = "Unlock";
        private const string selectPrefix = "Select";
        private const string truckHintName = "TruckHint";

        public override void OnButtonPressed(Button button)
        {
            string buttonName = button.name;
            bool isUnlock = buttonName.StartsWith(unlockPrefix);
            if (!isUnlock && !buttonName.StartsWith(selectPrefix))
            {
                Debug.LogError(name + ":ButtonHandler: Unhandled button press '" + buttonName + "'");
                return;
            }

            // The prefix is cut off so the hint-type test and the number extraction both see a
            // name such as "TruckHintButton2".
            string hintName = buttonName.Substring(isUnlock ? unlockPrefix.Length : selectPrefix.Length);
            // Any name not starting with "TruckHint" counts as a juggernaut hint.
            bool isTruckHint = hintName.StartsWith(truckHintName);
            int internalIndex = Identifier.ExtractNumberFromIdentifier(hintName);
            if (isUnlock)
            {
                UnlockHint(isTruckHint, internalIndex);
            }
            else
            {
                SelectHint(isTruckHint, internalIndex);
            }
        }

        public override void OnButtonEntered(Button button) {}

        public override void OnButtonExited(Button button) {}

        void UnlockHint(bool isTruckHint, int internalIndex)
        {
            HintBridgeViewer hintBridgeViewer = HintBridgeViewer.Instance;
            LevelProfile levelProfile = LevelLoader.Instance.GetCurrentLevelProfile();
            // The HackerSafeInt converts to int in the subtraction below; a tampered count reads
            // as 0, so every hint up to this one would be charged again.
            HackerSafeInt unlockedHintCount = isTruckHint ? levelProfile.unlockedTruckHintCount : levelProfile.unlockedJuggernautHintCount;
            // Converts to the index the player sees, because the unlocked count counts valid hints
            // in order.
            int validIndex = isTruckHint ? hintBridgeViewer.InternalTruckIndexToValidIndex(internalIndex)
                                         : hintBridgeViewer.InternalJuggernautIndexToValidIndex(internalIndex);
            // hints are unlocked in order: unlocking this one unlocks the ones before it as well
            int newCount = validIndex + 1;
            // Example: with 1 hint unlocked, a press on valid index 3 gives newCount 4 and 3 hints
            // to pay for. A press on an already unlocked hint gives 0 or less and returns.
            int hintsToUnlock = newCount - unlockedHintCount;
            if (validIndex < 0 || hintsToUnlock <= 0)
            {
                return;
            }

            // The cost covers the whole batch, not just the pressed hint.
            int cost = InAppStoreManager.Instance.GetCoinsCostForHints(hintsToUnlock);
            var hintUnlock = new HintUnlock(isTruckHint, unlockedHintCount, internalIndex, cost, newCount);
            // The buttons are refreshed only when UnlockHints reports success; a failed unlock
            // leaves them as they were.
            if (InAppStoreManager.Instance.UnlockHints(hintUnlock))
            {
                // Passing true includes HintButtons on inactive objects, so hidden parts of the
                // panel also show the new state.
                foreach (HintButton hintButton in GetComponentsInChildren<HintButton>(true))
                {
                    hintButton.UpdateButtons();
                }
            }
        }

        void SelectHint(bool isTruckHint, int internalIndex)
        {
            HintBridgeViewer hintBridgeViewer = HintBridgeViewer.Instance;
            HintEventArgs visibleHint = hintBridgeViewer.GetVisibleHint();
            HintType hintType = isTruckHint ? HintType.Truck : HintType.Juggernaut;
            // Pressing the button of the hint already shown hides it and saves that no hint is
            // selected, which makes each select button a toggle.
            if (visibleHint.hintType == hintType && visibleHint.index == internalIndex)
            {
                hintBridgeViewer.HideCurrentHint();
                PersistentHintSelection.Instance.SaveNoHintSelected();
                return;
            }

            if (isTruckHint)
            {
                hintBridgeViewer.ShowTruckHint(internalIndex);
            }
            else
            {
                hintBridgeViewer.ShowJuggernautHint(internalIndex);
            }
            // The selection is saved only after the hint is shown.
            PersistentHintSelection.Instance.SaveHintSelection(isTruckHint, internalIndex);
        }
    }
}
