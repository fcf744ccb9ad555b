/*
 * Shows the tutorial's pages one at a time, and _currentStep is the only record of the position.
 * Start shows step 0, the Next button moves on one page, and Skip jumps past the end. When the
 * page being left names a custom action, every page is hidden and CustomActionStarted is raised
 * with that id. The tutorial then waits until ConfirmTutorialStep shows the following page.
 */
using System;
using UnityEngine;

/// <summary>
/// Pages through the tutorial of a level. A step with a custom action hides the tutorial and raises
/// CustomActionStarted; the tutorial goes on when the action confirms the step (ConfirmTutorialStep).
/// </summary>
[AddComponentMenu("TordeRel/Bridge/GUI/TutorialButtonHandler")]
public class TutorialButtonHandler : ButtonHandler
{
    [Serializable]
    public class Step
    {
        public GameObject page;
        [Tooltip("Action the player performs after this page, e.g. BuildTutorial; empty for none")]
        public string customActionId;
    }

    public Step[] steps = new Step[0];

    public event Action<string> CustomActionStarted;

    /// <summary>
    /// This is -1 until Start runs and steps.Length once finished; _Next ignores both values, so
    /// presses before Start or after the end do nothing.
    /// </summary>
    private int _currentStep = -1;
    private bool _isWaitingForCustomAction;

    public int currentStep
    {
        get { return _currentStep; }
    }

    void Start()
    {
        _ShowStep(0);
    }

    public override void OnButtonPressed(Button button)
    {
        switch (button.name)
        {
        case "NextButton":
            _Next();
            break;
        case "SkipButton":
            _ShowStep(steps.Length);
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

    public void ConfirmTutorialStep()
    {
        // Without a pending action the call does nothing, so a second confirmation cannot skip a
        // page.
        if (_isWaitingForCustomAction)
        {
            _isWaitingForCustomAction = false;
            _ShowStep(_currentStep + 1);
        }
    }

    void _Next()
    {
        if (_currentStep < 0 || _currentStep >= steps.Length)
        {
            return;
        }

        string actionId = steps[_currentStep].customActionId;
        if (string.IsNullOrEmpty(actionId))
        {
            _ShowStep(_currentStep + 1);
            return;
        }

        _isWaitingForCustomAction = true;
        _SetPagesActive(-1);
        if (CustomActionStarted != null)
        {
            CustomActionStarted(actionId);
        }
    }

    void _ShowStep(int step)
    {
        // The clamp keeps steps.Length as the finished value. With 3 steps, a confirmation that
        // arrives after Skip asks for step 4 and still gets 3, and no page is shown.
        _currentStep = System.Math.Min(step, steps.Length);
        _SetPagesActive(_currentStep);
    }

    void _SetPagesActive(int activeStep)
    {
        for (int i = 0; i < steps.Length; i++)
        {
            if (steps[i].page != null)
            {
                steps[i].page.SetActive(i == activeStep);
            }
        }
    }
}
