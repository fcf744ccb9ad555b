/*
 * Makes a pressed toggle button the only enabled one toggled on in its group, and relays button
 * events to another handler found from this transform. Awake collects the toggle buttons among
 * this object and its active children. A press on one of them, matched by name, first switches the
 * enabled buttons off and the pressed one on. The event is then passed on.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("TordeRel/GUI/Widgets/ToggleButtonGroupHandler")]
public class ToggleButtonGroupHandler : ButtonHandler
{
    private Button[] _buttons;

    private ButtonHandler buttonHandler;

    public Button[] buttons
    {
        get
        {
            return _buttons;
        }

        set
        {
            _buttons = value;
        }
    }

    private void Awake()
    {
        // Without includeInactive, GetComponentsInChildren returns components on this object and
        // its active children only.
        var buttons = gameObject.GetComponentsInChildren<Button>();
        var buttonList = new List<Button>();
        foreach (var button in buttons)
        {
            if (button.isToggleButton)
            {
                buttonList.Add(button);
            }
        }
		
        // SetSingleButtonToggledOn(int) indexes into this order; the buttons setter and
        // SortButtonsAlphabetically can change it.
        _buttons = buttonList.ToArray();
    }

    private void Start()
    {
        // With no handler found, presses still toggle the group but are not relayed.
        buttonHandler = Button.FindButtonHandler(transform, true);
        if (buttonHandler == null)
        {
            Debug.LogWarning(name + ":ToggleButtonGroupHandler: No ButtonPressHandler found!");
        }
    }

    public void SetSingleButtonToggledOn(int buttonIndex)
    {
        // A disabled button only triggers a warning; it is still switched on.
        if (!_buttons[buttonIndex].isEnabled)
        {
            Debug.LogWarning(name + ":ToggleButtonGroupHandler: Button '" + _buttons[buttonIndex].name +
                "' is disabled!");
        }

        // SetAllToggledOff skips disabled buttons, so a disabled button that is on stays on.
        SetAllToggledOff();
        _buttons[buttonIndex].SetToggledOn(true);
    }

    public void SetSingleButtonToggledOn(string buttonName)
    {
        var found = false;
        // Names are compared, so with duplicate names the first match is used.
        for (var i = 0; i < buttons.Length; i++)
        {
            if (buttons[i].name == buttonName)
            {
                SetSingleButtonToggledOn(i);
                found = true;
                break;
            }
        }

        if (!found)
        {
            Debug.LogError(name + ":ToggleButtonGroupHandler: Button '" + buttonName + "' does not exist in group!");
        }
    }

    private void SetAllToggledOff()
    {
        foreach (var button in _buttons)
        {
            if (button.isEnabled)
            {
                button.SetToggledOn(false);
            }
        }
    }

    public override void OnButtonPressed(Button button)
    {
        var buttonIndex = -1;
        for (var i = 0; i < _buttons.Length; i++)
        {
            // Matching is by name, not reference; a pressed button outside the group is only
            // relayed.
            if (_buttons[i].name == button.name)
            {
                buttonIndex = i;
                break;
            }
        }

        if (buttonIndex != -1)
        {
            SetSingleButtonToggledOn(buttonIndex);
        }

        if (buttonHandler != null)
        {
            buttonHandler.OnButtonPressed(button);
        }
    }

    public override void OnButtonEntered(Button button)
    {
        if (buttonHandler != null)
        {
            buttonHandler.OnButtonEntered(button);
        }
    }

    public override void OnButtonExited(Button button)
    {
        if (buttonHandler != null)
        {
            buttonHandler.OnButtonExited(button);
        }
    }

    public void SortButtonsAlphabetically()
    {
        Button.SortButtonsAlphabetically(_buttons);
    }
}
