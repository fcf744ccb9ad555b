/*
 * While the panel is active it holds one lock on the scene's GameInputController, taken in
 * OnEnable and released in OnDisable. Back only hides the panel, and its OnDisable then frees the
 * lock. Unlock hands the request to InAppStoreManager.
 */
using UnityEngine;

/// <summary>
/// The panel that offers free-build mode for the current level. While it is shown, building on the construction plane
/// is locked.
/// </summary>
[AddComponentMenu("TordeRel/Bridge/GUI/FreeBuildModeButtonHandler")]
public class FreeBuildModeButtonHandler : ButtonHandler
{
    private GameInputController _lockedInput;

    void OnEnable()
    {
        // The guard stops the panel from taking a second lock while it still holds one, since the
        // controller counts its locks.
        if (_lockedInput == null)
        {
            _lockedInput = FindObjectOfType(typeof(GameInputController)) as GameInputController;
            if (_lockedInput != null)
            {
                _lockedInput.LockInput();
            }
        }
    }

    void OnDisable()
    {
        FreeIngameInputLocks();
    }

    public void FreeIngameInputLocks()
    {
        if (_lockedInput != null)
        {
            _lockedInput.UnlockInput();
        }
        // The reference is cleared so that a second call cannot unlock again and release a lock
        // that another holder took.
        _lockedInput = null;
    }

    public override void OnButtonPressed(Button button)
    {
        switch (button.name)
        {
        case "UnlockButton":
            InAppStoreManager.Instance.UnlockFreeBuildModeOfCurrentLevel();
            break;
        case "BackButton":
            gameObject.SetActive(false);
            break;
        default:
            Debug.LogError(name + ":ButtonHandler: Unhandled button press '" + button.name + "'");
            break;
        }
    }

    public override void OnButtonEntered(Button button)
    {
    }

    public override void OnButtonExited(Button button)
    {
    }
}
