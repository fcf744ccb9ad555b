using System;
using UnityEngine;

namespace TordeRel
{
    /// <summary>
    /// One hint of the hint panel: shows its purchase button while the hint is not bought and its selection button once it is,
    /// and names both after the hint's internal index, so that HintButtonHandler knows which hint a press means.
    /// hintIndex is the place of the hint among the level's valid hints (the index the player sees).
    /// </summary>
    public abstract class HintButton : MonoBehaviour
    {
        public int hintIndex;
        public GameObject purchaseButton;
        public GameObject selectionButton;

        protected int internalIndex = -1;

        void Start()
        {
            HintBridgeViewer.Instance.allHintsChanged += OnAllHintsChanged;
            UpdateButtons();
        }

        void OnDestroy()
        {
            if (HintBridgeViewer.DoesInstanceExist())
            {
                HintBridgeViewer.Instance.allHintsChanged -= OnAllHintsChanged;
            }
        }

        void OnAllHintsChanged(object sender, EventArgs arguments)
        {
            UpdateButtons();
        }

        public void UpdateButtons()
        {
            int region = RegionLoader.Instance.currentRegion;
            int level = LevelLoader.Instance.currentLevel;
            HintBridgeViewer hintBridgeViewer = HintBridgeViewer.Instance;

            SetSelectionButtonName(region, level, hintBridgeViewer, purchaseButton, selectionButton);

            bool isVisible = IsRepresentingHint(region, level, hintBridgeViewer) && IsEnabled(region, level);
            bool isBought = isVisible && IsBought(region, level, hintBridgeViewer);
            purchaseButton.SetActive(isVisible && !isBought);
            selectionButton.SetActive(isBought);
        }

        protected int GetInternalHintIndex(int hintCount, Func<int, int> validIndexToInternalIndex)
        {
            return IsRepresentingHint(hintCount) ? validIndexToInternalIndex(hintIndex) : -1;
        }

        protected bool IsRepresentingHint(int hintCount)
        {
            return hintIndex < hintCount;
        }

        protected abstract void SetSelectionButtonName(int region, int level, HintBridgeViewer hintBridgeViewer, GameObject purchaseButton, GameObject selectionButton);

        protected abstract bool IsBought(int region, int level, HintBridgeViewer hintBridgeViewer);

        protected abstract bool IsRepresentingHint(int region, int level, HintBridgeViewer hintBridgeViewer);

        protected abstract bool IsEnabled(int region, int level);
    }
}
