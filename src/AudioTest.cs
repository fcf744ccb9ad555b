/*
 * Two fixed-position debug buttons play the "BuildLink" and "BuildError" sounds through
 * AudioController.
 */
using UnityEngine;

public class AudioTest : MonoBehaviour 
{
    void  OnGUI ()
    {
        if (GUI.Button(new Rect(10, 10, 100, 30), "play1"))
        {
            AudioController.Play("BuildLink");
        }

        if (GUI.Button(new Rect(10, 50, 100, 30), "play2"))
        {
            AudioController.Play("BuildError");
        }
    }
}
