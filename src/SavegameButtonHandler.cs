/*
 * Base handler for the savegame slot screens: it shows one screenshot per slot and lets a slot
 * button pick the active savegame. Start looks up the Ingame component on the root and the toggle
 * group, then collects the slot buttons by name. OnEnter gives those buttons to the toggle group
 * and loads one texture per slot from cloud storage, using a placeholder when a slot is empty.
 * Subclasses override OnButtonPressed and route slot presses through _SelectSavegame, which
 * updates the screenshot pane. _SetScreenshot can only work after OnEnter has loaded the textures.
 */
using UnityEngine;
using TordeRel;

/// <summary>
/// Handles savegame handling button group.
/// </summary>
[AddComponentMenu("TordeRel/Bridge/GUI/Screens/Map/SavegameButtonHandler")]
public class SavegameButtonHandler : ButtonHandler
{
	
	/// <summary>
	/// Index of the selected slot; it starts at 0, so slot 0 is used until a slot button is
	/// pressed.
	/// </summary>
	protected   int _savegame;
	protected   Ingame      _ingame;
	
	public Transform        screenshotPane;
	private     Renderer    _screenshotPaneRenderer;
	private     Texture2D[] _screenshots;
	
	protected   ToggleButtonGroupHandler _toggleButtonGroupHandler;
	
	public Transform        slotButtonGroup;
	protected   Button[]    _slotButtons    = new Button[SavegameController.SAVEGAME_COUNT];
	
	private void Start() {
		//this is the root of the ui prefab, so find components on the root on GetComponentsInChildren
		_ingame = transform.root.GetComponent<Ingame>();
		
		_toggleButtonGroupHandler = GetComponentInChildren<ToggleButtonGroupHandler>();
		
		// These checks only log an error; Start carries on afterwards.
		if (screenshotPane == null) {
			Debug.LogError("ScreenshotPane not assigned!");
		}
		if (slotButtonGroup == null) {
			Debug.LogError("Slot button group not assigned!");
		}
		
		_screenshotPaneRenderer = screenshotPane.GetComponent<Renderer>();
		
		_IndexSlotButtons();
	}


	public virtual void OnEnter() {
		// Synchronize button handler buttons with toggle button group handler
		_SynchronizeButtonsWithGroupHandler();
		
		_LoadScreenshots();
	}


	/// <summary>
	/// Subclasses may override this to read the slots of a different level.
	/// </summary>
	protected virtual int _GetLevel() {
		return SingletonMonoBehaviour<LevelLoader>.Instance.currentLevel;
	}
	

	private void _LoadScreenshots() {
		// Textures from the previous load are destroyed except the shared placeholder, which
		// belongs to DefaultScreenshots.
		if (_screenshots != null) {
			foreach (Texture2D old in _screenshots) {
				if (old != SingletonMonoBehaviour<DefaultScreenshots>.Instance.slotPlaceholderScreenshot) Destroy(old);
			}
		}
		_screenshots = new Texture2D[SavegameController.SAVEGAME_COUNT];
		
		int region  = SingletonMonoBehaviour<RegionLoader>.Instance.currentRegion;
		int level   = _GetLevel();
		
		for (int savegame = 0; savegame < _screenshots.Length; ++savegame) {
			Texture2D screenshot;
			// The screenshot file is the savegame path for (region, level, slot) with ".png"
			// appended.
			string savegamePath = SingletonMonoBehaviour<SavegameController>.Instance.GetSavegamePath(
				SavegameController.GetPersistentDataPath(), region, level, savegame
			) + ".png";
			// Load screenshots from slot
			bool savegameExists = TordeRel.CloudStorage.CloudStorage.FileExists(savegamePath);
			if (savegameExists) {
				byte[] readBinary = TordeRel.CloudStorage.CloudStorage.ReadAllBytes(savegamePath);
				screenshot = new Texture2D((int)SingletonMonoBehaviour<DefaultScreenshots>.Instance.screenshotSize.x,
				                           (int)SingletonMonoBehaviour<DefaultScreenshots>.Instance.screenshotSize.y,
				                           TextureFormat.ARGB32,
				                           false);
				// LoadImage fills the texture that was created at the default size with the stored
				// image bytes.
				screenshot.LoadImage(readBinary);
			} else {
				// Load default images
				screenshot = SingletonMonoBehaviour<DefaultScreenshots>.Instance.slotPlaceholderScreenshot;
			}
			_screenshots[savegame] = screenshot;
		}
	}
	
	
	protected void _SynchronizeButtonsWithGroupHandler() {
		_toggleButtonGroupHandler.buttons = _slotButtons;
	}
	
	
	protected void _IndexSlotButtons() {
		for (int savegame = 0; savegame < SavegameController.SAVEGAME_COUNT; ++savegame) {
			// Child names must follow the pattern "Savegame0Button" to "Savegame{N-1}Button",
			// where N is SAVEGAME_COUNT.
			_slotButtons[savegame] = slotButtonGroup.Find("Savegame" + savegame + "Button").GetComponent<SpriteButton>();
		}
	}
	
	
	public override void OnButtonPressed(Button button) {
		Debug.LogError("Override this method!");
	}
	
	
	/// <summary>
	/// For "Savegame3Button", the prefix "Savegame3" is passed to
	/// Identifier.ExtractNumberFromIdentifier and its result becomes _savegame. It returns false
	/// for any other name so that the caller can report it.
	/// </summary>
	protected bool _SelectSavegame(Button button) {
		if (button.name.EndsWith("Button")) {
			string prefix = button.name.Substring(0, button.name.Length - "Button".Length);
			if (prefix.StartsWith("Savegame")) {
				_savegame = Identifier.ExtractNumberFromIdentifier(prefix);
				_SetScreenshot(_savegame);
				return true;
			}
		}
		return false;
	}
	
	
	protected void _SetScreenshot(int savegame) {
		// savegame must be a valid slot index, and _screenshots must already have been filled by
		// OnEnter.
		Texture2D texture   = _screenshots[savegame];
		_screenshotPaneRenderer.material.mainTexture = texture;
	}
	
	
	protected void _SetDefaultScreenshot() {
		_screenshotPaneRenderer.material.mainTexture = SingletonMonoBehaviour<DefaultScreenshots>.Instance.slotPlaceholderScreenshot;
	}
	
	
	/// <summary>
	/// Hovering over a button has no effect on these screens.
	/// </summary>
	public override void OnButtonEntered(Button button) {}
	
	
	public override void OnButtonExited(Button button) {}

}
