/*
 * Full-screen IMGUI dialog that shows a localized message with one button. After the button is
 * pressed, it shows a loading line with cycling dots for ten seconds, then hides and sets the
 * caller's StructReference<bool>. Show makes the dialog visible and stores the flag. OnGUI builds
 * the styles once and calls DrawDialog while visible. DrawDialog swaps the button for the loading
 * box on the press and records the start and end times.
 */
using TordeRel.CloudStorage;
using System;
using UnityEngine;

namespace BridgeConstructor
{
    public class ExternalChangeDetectedDialog : MonoBehaviour
    {
        private const float delayInSeconds = 10f;

        private string localizedMessage;
        private string localizedButtonLabel;
        private string localizedLoadingMessage;

        private GUIStyle boxStyle;
        private GUIStyle buttonStyle;

        // Use this for initialization
        void Awake() {
            // The delay is filled in here, so Awake must run before the button can be pressed, or
            // the end time would equal the start time.
            this.delay = TimeSpan.FromSeconds(delayInSeconds);
            localizedMessage = Localizer.Text("cloud_change_detected");
            localizedButtonLabel = Localizer.Text("cloud_change_detected_button");
            localizedLoadingMessage = Localizer.Text("LC_Game_Load_Screen");
        }
        bool isVisible;
        StructReference<bool> isDone;

        internal void Show(StructReference<bool> isDone)
        {
            isVisible = true;
            this.isDone = isDone;
        }

        private void OnGUI()
        {
            if (boxStyle == null)
            {
                this.boxStyle = new GUIStyle(GUI.skin.box);
                this.boxStyle.alignment = TextAnchor.MiddleCenter;
                this.boxStyle.wordWrap = true;
                this.boxStyle.fontSize = Screen.height / 20;
            }

            if (buttonStyle == null)
            {
                this.buttonStyle = new GUIStyle(GUI.skin.button);
                this.buttonStyle.alignment = TextAnchor.MiddleCenter;
                this.buttonStyle.wordWrap = true;
                this.buttonStyle.fontSize = Screen.height / 20;
            }

            if (isVisible)
            {
                DrawDialog();
            }
        }

        /// <summary>
        /// Switches DrawDialog from the button to the loading box. It is cleared when the wait
        /// ends, so a later Show starts with the button again.
        /// </summary>
        bool hasPressedButton = false;
        TimeSpan delay;
        DateTime timeToContinue;
        private DateTime startTime;

        private void DrawDialog()
        {
            GUILayoutOption fullScreenWidth = GUILayout.Width(Screen.width);
            float firstRowHeight = Screen.height * 0.75f;
            GUILayoutOption firstRow = GUILayout.Height(firstRowHeight);
            GUILayoutOption secondRow = GUILayout.Height(Screen.height - firstRowHeight);

            GUILayout.Box(localizedMessage, boxStyle, fullScreenWidth, firstRow);

            if (hasPressedButton)
            {
                string dots = GetDots();
                string message = localizedLoadingMessage + "    " + dots;
                GUILayout.Box(message, boxStyle, fullScreenWidth, secondRow);

                // This is checked only on GUI passes, so completion happens at the first pass
                // after the ten seconds have run out.
                if (DateTime.UtcNow > timeToContinue)
                {
                    hasPressedButton = false;
                    isVisible = false;
                    isDone.value = true;
                }
            }
            else
            {
                if (GUILayout.Button(localizedButtonLabel, buttonStyle, fullScreenWidth, secondRow))
                {
                    hasPressedButton = true;
                    startTime = DateTime.UtcNow;
                    // With a 10-second delay, a press at 12:00:00 UTC sets the continue time to
                    // 12:00:10.
                    timeToContinue = startTime + delay;
                }
            }
        }

        private string GetDots()
        {
            // Seconds is the 0–59 seconds part of the elapsed time, which covers the ten-second
            // wait. Max keeps the value from going below zero.
            int secondsWaited = Mathf.Max(0, (DateTime.UtcNow - startTime).Seconds);
            // Cycles through 1, 2 and 3 dots: one dot at 0 s, two at 1 s, three at 2 s, then one
            // again at 3 s.
            int numDots = (secondsWaited % 3) + 1;

            string dots = "";
            for (int i = 0; i < numDots; i++)
            {
                dots += ".";
            }

            return dots;
        }
    }
}
