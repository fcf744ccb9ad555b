/*
 * Full-screen IMGUI dialog that shows a localized message with a local button and a cloud button.
 * A caller passes Show a result holder and a StructReference<bool> flag, and OnGUI draws the
 * dialog on each GUI pass while it is visible. Pressing either button writes Action0 (local) or
 * Action1 (cloud) into the result, hides the dialog and sets the flag. The caller learns the
 * choice by checking that flag rather than from a return value.
 */
using TordeRel.CloudStorage;
using UnityEngine;

namespace BridgeConstructor
{
    public class CloudBecameAvailableDialog : MonoBehaviour
    {
        private string localizedMessage;
        private string localizedLocalButtonLabel;
        private string localizedCloudButtonLabel;

        private GUIStyle boxStyle;
        private GUIStyle buttonStyle;

        // Use this for initialization
        void Awake() {
            localizedMessage = Localizer.Text("cloud_became_available_with_local_changes");
            localizedLocalButtonLabel = Localizer.Text("cloud_became_available_with_local_changes_local_button");
            localizedCloudButtonLabel = Localizer.Text("cloud_became_available_with_local_changes_cloud_button"); 
        }
        bool isVisible;
        CloudBecameAvailableDialogResult result;
        StructReference<bool> isDone;

        /// <summary>
        /// Returns at once. DrawDialog writes the answer into these holders later, when a button is
        /// pressed.
        /// </summary>
        internal void Show(CloudBecameAvailableDialogResult result, StructReference<bool> isDone)
        {
            isVisible = true;
            this.result = result;
            this.isDone = isDone;
        }

        private void OnGUI()
        {
            // Styles are made here rather than in Awake because GUI.skin can only be used inside
            // OnGUI. The font size is one twentieth of the screen height, taken at the first draw;
            // a 1080-pixel screen gives 54.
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

        private void DrawDialog()
        {
            GUILayoutOption fullScreenWidth = GUILayout.Width(Screen.width);
            // The message takes the top 75% of the screen and the buttons take the rest. At 1080
            // pixels that is 810 and 270.
            float firstRowHeight = Screen.height * 0.75f;
            GUILayoutOption firstRow = GUILayout.Height(firstRowHeight);
            GUILayoutOption secondRow = GUILayout.Height(Screen.height - firstRowHeight);

            // The two buttons split the width in half, so together they span the full screen.
            float firstColumnWidth = Screen.width * 0.5f;
            GUILayoutOption firstColumn = GUILayout.Width(firstColumnWidth);
            GUILayoutOption secondColumn = GUILayout.Width(Screen.width - firstColumnWidth);

            GUILayout.Box(localizedMessage, boxStyle, fullScreenWidth, firstRow);

            GUILayout.BeginHorizontal();

            // GUILayout.Button is true only on the pass that handles the click. The result is
            // written before isDone, so anyone polling the flag finds the choice already set.
            if (GUILayout.Button(localizedLocalButtonLabel, buttonStyle, firstColumn, secondRow))
            {
                result.value = CloudBecameAvailableDialogResult.Value.Action0;
                isVisible = false;
                isDone.value = true;
            }

            if (GUILayout.Button(localizedCloudButtonLabel, buttonStyle, secondColumn, secondRow))
            {
                result.value = CloudBecameAvailableDialogResult.Value.Action1;
                isVisible = false;
                isDone.value = true;
            }

            GUILayout.EndHorizontal();
        }        
    }
}
