/*
 * Debug panel that shows the elapsed time and has a button that logs a test error.
 */
using UnityEngine;

public class FlurryTestError : MonoBehaviour 
{
	void  OnGUI ()
    {
        GUI.Label(new Rect(10, 10, 100, 30), "T:" + Time.time);

        if (GUI.Button(new Rect(10, 100, 200, 100), "LogError"))
        {
            Debug.LogError("Flurry TestError");
        }
	}
}
