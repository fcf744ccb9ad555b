/*
 * Pairs a button that has no visual feedback with a handler that counts presses. Five presses,
 * each within five seconds of the previous one, store the current scene name in
 * ServiceCodeHandling.sceneToLoadOnExit and then load the configured scene.
 */
using UnityEngine;
using TordeRel;
using TordeRel.UnlockCode;
using TordeRel.NativeHelpers;

[RequireComponent(typeof(BoxCollider))]
public class OpenUnlockCodeGuiButton : Button
{
    protected override void SetVisualFeedback(Feedback feedback)
    {
    }
}

public class OpenUnlockCodeGuiButtonHandler : ButtonHandler
{
    private int count;
    [SerializeField]
    private string sceneName;
    private float lastButtonPressTime;
    private int requiredCount = 5;
    private float pressTimeFrameSeconds = 5;

    void Update()
    {
        // This uses real time, so the window ignores Time.timeScale. Presses at 1, 4 and 10
        // seconds leave a count of 1, because the count was zeroed at about 9 seconds.
        if (Time.realtimeSinceStartup - lastButtonPressTime > pressTimeFrameSeconds)
        {
            count = 0;
        }
    }

    public override void OnButtonPressed(Button button)
    {
        lastButtonPressTime = Time.realtimeSinceStartup;

        count++;
        if (count >= requiredCount)
        {
            // The count is cleared before loading, so a handler that survives the load starts
            // fresh.
            count = 0;

            ServiceCodeHandling.sceneToLoadOnExit = Application.loadedLevelName;

            Application.LoadLevel(sceneName);
        }
        
    }

    public override void OnButtonEntered(Button button)
    {
    }

    public override void OnButtonExited(Button button)
    {
    }
}
