using System;
using System.Collections.Generic;
using BridgeConstructorSerializer;
using ProtoBuf;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TordeRel
{
    /// <summary>
    /// Shows at most one hint bridge at a time, either a truck or a juggernaut layout. It also maps
    /// between the internal hint index kept in the player profile and the valid index shown in the
    /// UI. Internal indices always run from 0 to maximumNumberOfHints - 1.
    /// </summary>
    public class HintBridgeViewer : SingletonMonoBehaviour<HintBridgeViewer>
    {
        //before changing this value, add something into aspriteatlasincludein of sanity test so all sprites are bundled,all layouts change,furthermore think about if it requires a change in persistent hint selection
        public const int maximumNumberOfHints = 3;
        public GameObject woodLinkPrefab;
        public GameObject steelLinkPrefab;
        public GameObject concreteLinkPrefab;
        public GameObject cableLinkPrefab;
        public GameObject trackWoodLinkPrefab;
        public GameObject trackSteelLinkPrefab;
        public GameObject builtWoodLinkPrefab;
        public GameObject builtSteelLinkPrefab;
        public GameObject builtConcreteLinkPrefab;
        public GameObject builtCableLinkPrefab;
        public GameObject builtTrackWoodLinkPrefab;
        public GameObject builtTrackSteelLinkPrefab;
        public GameObject jointPrefab;

        BridgeController bridgeController;
        // returns the number of currently available valid truck hints the player can use, or buy
        public int truckHintCount { get; private set; }
        // returns the number of currently available valid juggernaut hints the player can use, or buy
        public int juggernautHintCount { get; private set; }
        // keep a list of all hints where the array index determines the internal index of the hints.
        // the internal index is used for identification of purchased/completed and other hint related background job.
        // A HintBridge has one of 3 states:
        // - valid: The HintBridge is available and can be used by the player
        // - null: The reference is null when the layout is excluded via PlayerProfile configuration
        // - invalid: The JSON representation of the link layout is empty/null when the underlying file is empty or the layout is excluded via CMS
        // Invalid hints are included in the truckHints and juggernautHints list, but are to be ignored 
        List<HintBridge> truckHints = new List<HintBridge>(GetNullBridges());
        List<HintBridge> juggernautHints = new List<HintBridge>(GetNullBridges());
        HintBridge currentHintBridge;
        /// <summary>
        /// currentHint records the hint requested through ShowTruckHint or ShowJuggernautHint. It
        /// becomes visibleHint only once a non-null bridge is actually shown.
        /// </summary>
        HintEventArgs currentHint = HintEventArgs.NoHint();
        public event EventHandler<HintEventArgs> hintChanged;
        /// <summary>
        /// <c>HintEventArgs.NoHint()</c> if no hint is active or the hint index itself.
        /// </summary>
        HintEventArgs _visibleHint = HintEventArgs.NoHint();
        HintEventArgs visibleHint
        {
            get
            {
                return _visibleHint;
            }
            set
            {
                // HintEventArgs has no equality operator, so this compares references. Every new
                // instance, including each NoHint() call, raises hintChanged even when its values
                // are unchanged.
                if (value != _visibleHint)
                {
                    _visibleHint = value;
                    //using HintEventArgs.NoHint() to signal that the viewer is not showing a hint
                    if (hintChanged != null)
                        hintChanged(this, _visibleHint);
                }
            }
        }

        ConstructionPlane constructionPlane;
        HintBridges hintBridges;
        public event EventHandler allHintsChanged;

        /// <summary>
        /// Every hint list always has exactly maximumNumberOfHints slots, so an internal index can
        /// be used directly without adding entries.
        /// </summary>
        static HintBridge[] GetNullBridges()
        {
            return new HintBridge[maximumNumberOfHints];
        }

        protected override void Awake()
        {
            base.Awake();
            // hintBridges must be found before UpdateHints, which reads it. visibleHint is still
            // NoHint here, so UpdateHints shows nothing and does not yet need bridgeController or
            // constructionPlane.
            hintBridges = FindObjectOfType(typeof(HintBridges)) as HintBridges;
            ReferenceChecker.Check(gameObject, hintBridges);
            UpdateHints();
            bridgeController = GetComponent<BridgeController>();
            ReferenceChecker.Check(gameObject, bridgeController);
            constructionPlane = FindObjectOfType(typeof(ConstructionPlane)) as ConstructionPlane;
            ReferenceChecker.Check(gameObject, constructionPlane);
        }

        void OnEnable()
        {
            BridgeController.Instance.BridgeChanged += OnBridgeChanged;
        }

        void OnDisable()
        {
            BridgeController.Instance.BridgeChanged -= OnBridgeChanged;
        }

        void OnBridgeChanged()
        {
            // Redraws the visible hint through the full hide and show sequence after every bridge
            // change. hintChanged then fires twice, once with NoHint and once with the hint.
            // Nothing happens while no hint is visible.
            if (visibleHint.hintType != HintType.None)
            {
                ShowHint(currentHintBridge);
            }
        }

        public void UpdateHints()
        {
            // this method can be called from outside for example when the levels are downloaded from a server

            // create null initialized lists
            truckHints = new List<HintBridge>(GetNullBridges());
            juggernautHints = new List<HintBridge>(GetNullBridges());

            // deserialize hints into the lists and set number of available hints
            truckHintCount = DeserializeHints(HintType.Truck, truckHints);
            juggernautHintCount = DeserializeHints(HintType.Juggernaut, juggernautHints);

            // update visible hint (could have changed due to layout download)
            if (allHintsChanged != null)
                allHintsChanged(this, EventArgs.Empty);
            // allHintsChanged has already fired at this point, with the new lists and counts but
            // with the previously shown bridge still on screen.
            if (visibleHint.hintType == HintType.None)
            {
                // the other values are only valid when visibleHint.type != NoHint
            }
            else if (visibleHint.hintType == HintType.Truck)
            {
                UpdateCurrentHint(HintType.Truck, truckHints);
            }
            else
            {
                UpdateCurrentHint(HintType.Juggernaut, juggernautHints);
            }
        }

        void UpdateCurrentHint(HintType hintType, List<HintBridge> hints)
        {
            //Assume that we only have the player profile information (index and hint type and the information about which layouts exist).
            //When changing the layout the internal index might still be valid but shows another layout. We don't check that and just assume that the index means something else.
            //If there is no layout or the internal index becomes invalid then nothing is shown.
            //No effect if only the CMS status changes. The layout is identified and we cannot discriminate between CMS disabled and enabled layouts.
            bool visibleHintHasNullSlot = hints[visibleHint.index] == null;
            // visibleHint.index is within 0..maximumNumberOfHints - 1 because it came from
            // ShowTruckHint or ShowJuggernautHint. currentHintBridge still refers to the bridge
            // built before the reload, so either branch hides that old instance first.
            if (visibleHintHasNullSlot)
            {
                HideCurrentHint();
            }
            else
            {
                ShowHint(hints[visibleHint.index]);
            }
        }

        /// <summary>
        /// Returns how many slots received a bridge, from 0 to maximumNumberOfHints.
        /// </summary>
        int DeserializeHints(HintType type, List<HintBridge> hints)
        {
            var serializedHintBridges = GetSerializedHintBridges(type);
            return DeserializeHints(serializedHintBridges, hints);
        }

        public SerializedHintBridges GetSerializedHintBridges(HintType type)
        {
            // The hintBridges field is set by the build process.
            // If the PlayerProfile configuration excludes a level then the hintBridge field is empty for all HintBridges
            // and this method will result result in empty SerializedHintBridges.
            // The Editor scene has the default values for the Inspector serialization, therefore all layouts are included in the Editor.
            switch (type)
            {
                case HintType.Truck:
                    return hintBridges.truckHints;
                case HintType.Juggernaut:
                    return hintBridges.juggernautHints;
                default:
                    // HintType.None and any other value are rejected.
                    throw new InvalidOperationException("Invalid type for deserialization!");
            }
        }

        int DeserializeHints(SerializedHintBridges serializedHintBridges, List<HintBridge> hints)
        {
            int numberOfValidHints = 0;
            // Exactly maximumNumberOfHints entries are read, so serializedHintBridges must accept
            // indices 0..maximumNumberOfHints - 1. A null or zero-length entry leaves its slot
            // null. For example, entries of length 120, 0 and 80 give slots [bridge, null, bridge]
            // and a count of 2.
            for (int i = 0; i < maximumNumberOfHints; i++)
            {
                var hintBytes = serializedHintBridges[i];
                if (hintBytes != null && hintBytes.Length > 0)
                {
                    hints[i] = new HintBridge(hintBytes, transform);
                    numberOfValidHints++;
                }
            }
            return numberOfValidHints;
        }

        static string GetBaseResourcePath(HintType type)
        {
            // There is no separator between scene name and type: scene "Bridge5" with Truck gives
            // "Dlc1/HintBridges/Bridge5Truck".
            return "Dlc1/HintBridges/" + SceneManager.GetActiveScene().name + type.ToString();
        }

        void EnsureGridIsFineEnough()
        {
            if (constructionPlane != null && currentHintBridge != null)
            {
                ConstructionPlane.Grid requiredGrid = currentHintBridge.GetRequiredGridSize();

                // Only ever switches to a smaller Grid value, never back to a larger one, so a
                // grid already finer than required stays as it is.
                if (requiredGrid < constructionPlane.GetCurrentGrid())
                    constructionPlane.SetGrid(requiredGrid);
            }
        }

        public void HideCurrentHint()
        {
            // visibleHint is reset only when a bridge was shown. With no current bridge nothing
            // changes and no event fires.
            if (currentHintBridge != null)
            {
                currentHintBridge.Hide();
                visibleHint = HintEventArgs.NoHint();
            }
        }

        void ShowCurrentHint()
        {
            if (currentHintBridge != null)
            {
                var linkPrefabs = new HintBridge.LinkPrefabs {
                woodLinkPrefab = woodLinkPrefab,
                steelLinkPrefab = steelLinkPrefab,
                concreteLinkPrefab = concreteLinkPrefab,
                cableLinkPrefab = cableLinkPrefab,
                trackWoodLinkPrefab = trackWoodLinkPrefab,
                trackSteelLinkPrefab = trackSteelLinkPrefab
                };

                var builtPrefabs = new HintBridge.LinkPrefabs {
                woodLinkPrefab = builtWoodLinkPrefab,
                steelLinkPrefab = builtSteelLinkPrefab,
                concreteLinkPrefab = builtConcreteLinkPrefab,
                cableLinkPrefab = builtCableLinkPrefab,
                trackWoodLinkPrefab = builtTrackWoodLinkPrefab,
                trackSteelLinkPrefab = builtTrackSteelLinkPrefab
                };

                // visibleHint is set only after Show and only when a bridge exists, so a null slot
                // never becomes the visible hint.
                currentHintBridge.Show(linkPrefabs, builtPrefabs, jointPrefab, BridgeController.CoordWorld);
                visibleHint = currentHint;
            }
        }

        public void ShowTruckHint(int internalIndex)
        {
            // internalIndex must be 0..maximumNumberOfHints - 1, otherwise the list indexer
            // throws. A null slot hides the current hint and shows nothing, while currentHint
            // still records the request.
            currentHint = new HintEventArgs(HintType.Truck, internalIndex);
            ShowHint(truckHints[internalIndex]);
        }

        public void ShowJuggernautHint(int internalIndex)
        {
            currentHint = new HintEventArgs(HintType.Juggernaut, internalIndex);
            ShowHint(juggernautHints[internalIndex]);
        }

        void ShowHint(HintBridge hintBridge)
        {
            // Hide must run before currentHintBridge is replaced, otherwise the old bridge stays
            // on screen with no reference left to hide it. The grid check runs last because it
            // reads the new bridge.
            HideCurrentHint();
            currentHintBridge = hintBridge;
            ShowCurrentHint();
            EnsureGridIsFineEnough();
        }

        internal HintEventArgs GetVisibleHint()
        {
            return visibleHint;
        }

        public string GetCurrentResourcePath(HintType type)
        {
            return GetBaseResourcePath(type);
        }

        // The "ValidHintIndex" is a hint index that is shown in the UI. Each index refers to a hint that has a valid JSON representation.
        // The game itself however uses the "InternalHintIndex" which can also refer to invalid hints.
        // This way adding and removing a purchase button does not change the meaning of the purchase/unlock counter
        // i.e. when the link layout for the second hint is not available when downloading, the user would
        // unlock the first hint with the first purchase, but would unlock the third hint with the second purchase.
        internal int ValidTruckIndexToInternalIndex(int validIndex)
        {
            return ValidIndexToInternalIndex(truckHints, validIndex);
        }

        internal int ValidJuggernautIndexToInternalIndex(int validIndex)
        {
            return ValidIndexToInternalIndex(juggernautHints, validIndex);
        }

        /// <summary>
        /// Returns the internal index of the validIndex-th non-null slot, or -1 if there are fewer.
        /// Slots [A, null, C] map valid 0 to 0, valid 1 to 2 and valid 2 to -1.
        /// </summary>
        private int ValidIndexToInternalIndex(List<HintBridge> hints, int validIndex)
        {
            int validHintCounter = 0;
            for (int i = 0; i < hints.Count; i++)
            {
                if (IsValid(hints[i]))
                {
                    validHintCounter++;
                    if(validIndex == validHintCounter - 1)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// A slot counts as valid only when its bridge was created, that is when its serialized
        /// entry was non-empty.
        /// </summary>
        static bool IsValid(HintBridge hintBridge)
        {
            return hintBridge != null;
        }

        // There are functions to convert between ValidHintIndex and InternalHintIndex
        // The InternalHintIndex is invalid if the underlying level is not downloaded/available
        // The game internally still buys hints in order, but the UI shows the buttons that are available
        internal int InternalTruckIndexToValidIndex(int internalIndex)
        {
            return InternalIndexToValidIndex(truckHints, internalIndex);
        }

        internal int InternalJuggernautIndexToValidIndex(int internalIndex)
        {
            return InternalIndexToValidIndex(juggernautHints, internalIndex);
        }

        /// <summary>
        /// Inverse of ValidIndexToInternalIndex: slots [A, null, C] map internal 0 to 0 and
        /// internal 2 to 1. Internal 1, which is a null slot, and any index outside the list give
        /// -1.
        /// </summary>
        private int InternalIndexToValidIndex(List<HintBridge> hints, int requiredInternalIndex)
        {
            int validHintCounter = 0;
            for (int i = 0; i < hints.Count; i++)
            {
                bool isValidHint = IsValid(hints[i]);
                if (isValidHint)
                {
                    validHintCounter++;
                }

                if(i == requiredInternalIndex)
                {
                    if(isValidHint)
                    {
                        return validHintCounter - 1;
                    }
                    else
                    {
                        break;
                    }
                }
            }
            return -1;
        }

        internal bool IsTruckSolution(int internalIndex)
        {
            return IsLastValidHint(truckHints, internalIndex, truckHintCount);
        }

        internal bool IsJuggernautSolution(int internalIndex)
        {
            return IsLastValidHint(juggernautHints, internalIndex, juggernautHintCount);
        }

        /// <summary>
        /// True when internalIndex is the last valid hint. Slots [A, null, C] with a count of 2
        /// make internal 2 the solution.
        /// </summary>
        private bool IsLastValidHint(List<HintBridge> hints, int internalIndex, int validHintCount)
        {
            var validIndex = InternalIndexToValidIndex(hints, internalIndex);
            return validIndex == validHintCount - 1;
        }

        internal bool IsValidTruckHint(int internalIndex)
        {
            // Throws for indices outside 0..maximumNumberOfHints - 1 instead of returning false.
            return IsValid(truckHints[internalIndex]);
        }

        internal bool IsValidJuggernautHint(int internalIndex)
        {
            return IsValid(juggernautHints[internalIndex]);
        }
    }

    /// <summary>
    /// The internalIndex is valid for truckHints and juggernautHints, and is -1 if hintType == HintType.None
    /// </summary>
    public class HintEventArgs : EventArgs
    {
        public readonly int index;
        public readonly HintType hintType;

        public HintEventArgs(HintType hintType, int index)
        {
            this.hintType = hintType;
            this.index = index;
        }

        public static HintEventArgs NoHint()
        {
            return new HintEventArgs(HintType.None, -1);
        }
    }

    /// <summary>
    /// When a new hint is unlocked this is sent as an event
    /// </summary>
    class HintUnlock
    {
        public readonly int internalIndex;
        /// <summary>
        /// False selects the juggernaut hints.
        /// </summary>
        public readonly bool unlockTruckHint;
        public readonly HackerSafeInt unlockedHintCount;
        public readonly int cost;
        public readonly int newCount;

        public HintUnlock(bool unlockTruckHint, HackerSafeInt unlockedHintCount, int internalIndex, int cost, int newCount)
        {
            this.unlockTruckHint = unlockTruckHint;
            this.unlockedHintCount = unlockedHintCount;
            this.internalIndex = internalIndex;
            this.cost = cost;
            this.newCount = newCount;
        }
    }
    /// <summary>
    /// Joint position rounded to whole units, so positions that round to the same integers compare
    /// equal. For example, (2.4, -0.6) becomes (2, -1).
    /// </summary>
    struct IntegerJointPosition
    {
        int x;
        int y;

        public IntegerJointPosition(Vector2 v)
        {
            x = Mathf.RoundToInt(v.x);
            y = Mathf.RoundToInt(v.y);
        }

        public override bool Equals(object o)
        {
            return o is IntegerJointPosition && this == (IntegerJointPosition)o;
        }
        public override int GetHashCode()
        {
            // XOR gives mirrored positions such as (1, 2) and (2, 1) the same hash; equality still
            // tells them apart.
            return x.GetHashCode() ^ y.GetHashCode();
        }
        public static bool operator ==(IntegerJointPosition a, IntegerJointPosition b)
        {
            return a.x == b.x && a.y == b.y;
        }
        public static bool operator !=(IntegerJointPosition a, IntegerJointPosition b)
        {
            return !(a == b);
        }
    }
}
