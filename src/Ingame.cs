/*
 * Drives the in-game screen through three states: Edit, Simulate and Save. Button presses arrive
 * through the nested ScreenButtonHandler and are dispatched by button name in OnButtonPressed.
 * That method either changes a build setting on BridgeController or calls one of the state
 * methods. Every state change goes through _SetState, which shows the edit-only and simulate-only
 * object lists and enables the save panel's branch to match the new state. Simulate and Save can
 * only be entered from Edit, and returning to Edit from Simulate first stops the vehicles and the
 * simulation.
 */
using UnityEngine;
using TordeRel;

/// <summary>
/// The in-game screen: its states (editing the bridge, simulating it, the save panel) and the presses of its buttons,
/// which reach it through its ScreenButtonHandler on the same object.
/// </summary>
[AddComponentMenu("TordeRel/Bridge/GUI/Screens/Ingame")]
public class Ingame : SingletonMonoBehaviour<Ingame>
{
    /// <summary>
    /// currentState holds one of these values, and only _SetState assigns it.
    /// </summary>
    public enum State
    {
        Edit,
        Simulate,
        Save,
    }

    /// <summary>
    /// Both values carry the LC_ prefix, so Localizer.IsIdentifier treats them as identifiers to
    /// localise rather than literal text.
    /// </summary>
    public string messageFreeBuildModeUnlocked = "LC_Ingame_FreeBuildModeUnlocked";
    public string messageFreeBuildModeUnlockedGame = "LC_Ingame_FreeBuildModeUnlockedGame";

    public MessageBox messageBox;
    public SaveBridgeButtonHandler saveBridgePanel;
    [Tooltip("Shown in the edit state only")]
    public GameObject[] editStateObjects = new GameObject[0];
    [Tooltip("Shown in the simulate state only")]
    public GameObject[] simulateStateObjects = new GameObject[0];
    [Tooltip("Buttons the foldout shows and hides")]
    public GameObject[] foldoutButtons = new GameObject[0];
    [Tooltip("Buttons covered by the open foldout")]
    public Collider[] buttonsUnderFoldout = new Collider[0];

    [HideInInspector]
    public int previousSavegame;

    /// <summary>
    /// Starts false to match Start, which hides every foldout button, so the first toggle shows
    /// them.
    /// </summary>
    private bool _areFoldoutButtonsVisible;
    /// <summary>
    /// Starts true, so the first OnToggleButtonsUnderFoldout call disables the colliders and the
    /// next one enables them again.
    /// </summary>
    private bool _areButtonsUnderFoldoutEnabled = true;

    // A blank 1x1 PNG: the slot image written beside a savegame (no renderer here to take a screenshot with).
    private static readonly byte[] blankScreenshot = {
        0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0x00, 0x00, 0x00, 0x0D, 0x49, 0x48, 0x44, 0x52,
        0x00, 0x00, 0x00, 0x01, 0x00, 0x00, 0x00, 0x01, 0x08, 0x06, 0x00, 0x00, 0x00, 0x1F, 0x15, 0xC4,
        0x89, 0x00, 0x00, 0x00, 0x0B, 0x49, 0x44, 0x41, 0x54, 0x78, 0x9C, 0x63, 0xF8, 0x0F, 0x04, 0x00,
        0x09, 0xFB, 0x03, 0xFD, 0xFB, 0x5E, 0x6B, 0x2B, 0x00, 0x00, 0x00, 0x00, 0x49, 0x45, 0x4E, 0x44,
        0xAE, 0x42, 0x60, 0x82 };

    /// <summary>
    /// Until Start runs, this holds the enum's default value, which is Edit.
    /// </summary>
    public State currentState { get; private set; }

    void Start()
    {
        // Going through _SetState applies the visibility lists right away, whatever state the
        // objects were left in within the scene.
        _SetState(State.Edit);
        foreach (GameObject button in foldoutButtons)
        {
            button.SetActive(false);
        }
        if (messageBox != null)
        {
            messageBox.gameObject.SetActive(false);
        }
    }

    #region States

    /// <summary>
    /// Leaving Simulate stops the vehicles before the simulation. From Save or Edit the state is
    /// simply reapplied, which also disables the save panel's branch.
    /// </summary>
    public void SetEditState()
    {
        if (currentState == State.Simulate)
        {
            LevelController.Instance.StopVehicles();
            BridgeController.Instance.StopSimulation();
        }
        _SetState(State.Edit);
    }

    public void SetSimulateState()
    {
        // Pressing Simulate while already simulating or saving does nothing.
        if (currentState != State.Edit)
        {
            return;
        }

        // An autosave is made only when both controllers exist. The simulation then starts before
        // the vehicles.
        if (SavegameController.DoesInstanceExist() && RegionLoader.DoesInstanceExist())
        {
            SavegameController.Instance.CreateAutosave(RegionLoader.Instance.currentRegion, LevelLoader.Instance.currentLevel);
        }
        BridgeController.Instance.StartSimulation();
        LevelController.Instance.StartVehicles();
        _SetState(State.Simulate);
    }

    public void SetSaveState()
    {
        // Without a save panel there is nothing to show, so the state stays Edit.
        if (currentState != State.Edit || saveBridgePanel == null)
        {
            return;
        }
        // The state is set before OnEnter, so the panel's branch is already enabled when OnEnter
        // runs.
        _SetState(State.Save);
        saveBridgePanel.OnEnter();
    }

    void _SetState(State state)
    {
        currentState = state;
        // In the Save state both lists are switched off, so only the save panel's branch is
        // enabled.
        foreach (GameObject go in editStateObjects)
        {
            go.SetActive(state == State.Edit);
        }
        foreach (GameObject go in simulateStateObjects)
        {
            go.SetActive(state == State.Simulate);
        }
        if (saveBridgePanel != null)
        {
            Widget.SetEnabledBranchAll(saveBridgePanel.transform, state == State.Save);
        }
    }

    #endregion
    #region Messages, screenshots, foldout

    /// <summary>
    /// The message is an identifier passed through Localizer.Text, which returns the identifier
    /// itself when it has no text for it.
    /// </summary>
    public void ShowMessageBox(string message)
    {
        if (messageBox == null)
        {
            Debug.LogWarning(name + ":Ingame: No message box for '" + message + "'");
            return;
        }
        messageBox.gameObject.SetActive(true);
        messageBox.text = Localizer.Text(message);
    }

    public void HideMessageBox()
    {
        if (messageBox != null)
        {
            messageBox.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The file sits beside the savegame of the given slot in the current region and level. Its
    /// name is the savegame path with ".png" appended.
    /// </summary>
    public void SaveScreenshot(int savegame)
    {
        int region = RegionLoader.Instance.currentRegion;
        int level = LevelLoader.Instance.currentLevel;
        string path = SavegameController.Instance.GetSavegamePath(SavegameController.GetPersistentDataPath(), region, level, savegame);
        TordeRel.CloudStorage.CloudStorage.WriteAllBytes(path + ".png", blankScreenshot);
    }

    public void OnToggleFoldoutButtons()
    {
        _areFoldoutButtonsVisible = !_areFoldoutButtonsVisible;
        foreach (GameObject button in foldoutButtons)
        {
            button.SetActive(_areFoldoutButtonsVisible);
        }
    }

    public void OnToggleButtonsUnderFoldout()
    {
        _areButtonsUnderFoldoutEnabled = !_areButtonsUnderFoldoutEnabled;
        foreach (Collider buttonCollider in buttonsUnderFoldout)
        {
            buttonCollider.enabled = _areButtonsUnderFoldoutEnabled;
        }
    }

    #endregion
    #region Buttons

    /// <summary>
    /// Material cases use the name constants from MaterialButtonsEnabler, and the other cases use
    /// literal button names. Any name not listed is logged as an error.
    /// </summary>
    public void OnButtonPressed(Button button)
    {
        BridgeController bridgeController = BridgeController.Instance;
        switch (button.name)
        {
        case MaterialButtonsEnabler.woodButtonName:
            bridgeController.SetCurrentBuildType(BridgeLinkType.Wood);
            break;
        case MaterialButtonsEnabler.steelButtonName:
            bridgeController.SetCurrentBuildType(BridgeLinkType.Steel);
            break;
        case MaterialButtonsEnabler.concreteButtonName:
            bridgeController.SetCurrentBuildType(BridgeLinkType.Concrete);
            break;
        case MaterialButtonsEnabler.cableButtonName:
            bridgeController.SetCurrentBuildType(BridgeLinkType.Cable);
            break;
        case "TrackButton":
            // Reads the toggle state the button has after the press: on selects Track, off selects
            // NonTrack.
            bridgeController.currentTrackMode = button.IsToggledOn() ? BuildTrackMode.Track : BuildTrackMode.NonTrack;
            break;
        case "UndoButton":
            // Undo is ignored while simulating or saving.
            if (currentState == State.Edit)
            {
                bridgeController.Undo();
            }
            break;
        case "GridButton":
            ConstructionPlane plane = FindObjectOfType(typeof(ConstructionPlane)) as ConstructionPlane;
            // Alternates the grid: 4x4 becomes 8x8, and any other grid becomes 4x4.
            plane.SetGrid(plane.GetCurrentGrid() == ConstructionPlane.Grid.Grid4x4 ? ConstructionPlane.Grid.Grid8x8 : ConstructionPlane.Grid.Grid4x4);
            break;
        case "StressButton":
            bridgeController.showStress = !bridgeController.showStress;
            break;
        case "SimulateButton":
            SetSimulateState();
            break;
        case "EditButton":
            SetEditState();
            break;
        case "SaveButton":
            SetSaveState();
            break;
        case "MessageBoxButton":
            HideMessageBox();
            break;
        default:
            Debug.LogError(name + ":ButtonHandler: Unhandled button press '" + button.name + "'");
            break;
        }
    }

    /// <summary>
    /// The button handler of the in-game screen; it hands the presses to the Ingame on its object.
    /// </summary>
    [AddComponentMenu("TordeRel/Bridge/GUI/Screens/IngameButtonHandler")]
    public class ScreenButtonHandler : ButtonHandler
    {
        /// <summary>
        /// Looks up the Ingame on its own object at every press, so both components must sit on the
        /// same object.
        /// </summary>
        public override void OnButtonPressed(Button button)
        {
            GetComponent<Ingame>().OnButtonPressed(button);
        }

        /// <summary>
        /// Hovering needs no reaction on this screen; the same holds for OnButtonExited.
        /// </summary>
        public override void OnButtonEntered(Button button)
        {
        }

        public override void OnButtonExited(Button button)
        {
        }
    }

    #endregion
}
