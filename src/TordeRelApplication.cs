/*
 * An abstract singleton base for the application component that holds the version, demo and
 * license flags and turns Unity's quit and pause messages into events. For each message it calls
 * the subclass's Pre hook, raises the event and then calls the Post hook, so subclasses can act
 * before and after listeners. Awake marks the app as genuine, and if isGenuineApp is later cleared
 * while quitAppIfNotGenuine is on, OnGUI shows a notice and quits.
 */
using UnityEngine;
using System;

/** 
 * The main component of a TordeRel application.
 */
public abstract class TordeRelApplication : SingletonMonoBehaviour<TordeRelApplication> {

	public delegate void ApplicationQuitEventHandler();
	public delegate void ApplicationPauseEventHandler(bool isPaused);

	#region public
	
	public string applicationVersion;
	public bool isDemoVersion;
	public bool isGenuineApp { get; internal set; }

	public bool isDebugLoggingStatus;

	public bool quitAppIfNotGenuine = true;

	public event ApplicationQuitEventHandler ApplicationQuitEvent;

	#endregion

    protected abstract void PreOnApplicationQuit();
    protected abstract void PostOnApplicationQuit();
    protected abstract void PreOnApplicationPause();
    protected abstract void PostOnApplicationPause();

    #region private


	/// <summary>
	/// The null check is needed because an event with no subscribers is null in C#.
	/// </summary>
	private void RaiseApplicationQuitEvent() {
		if (ApplicationQuitEvent != null) {
			ApplicationQuitEvent();
		}
	}

	#endregion

    void OnApplicationQuit() {
        PreOnApplicationQuit();
        RaiseApplicationQuitEvent();
		PostOnApplicationQuit();
    }

	public static void Quit() {
		Debug.Log("Quit");
		// Any exception from Application.Quit is logged instead of being passed on.
		try {
			Application.Quit();
		} catch (Exception e) {
			Debug.LogError(e.Message);
		}
	}



	#region private


	private void RaiseApplicationPauseEvent(bool isPaused) {
		if (ApplicationPauseEvent != null) {
			ApplicationPauseEvent(isPaused);
		}
	}

	#endregion


	public event ApplicationPauseEventHandler ApplicationPauseEvent;

	void OnApplicationPause(bool isPaused) {
        PreOnApplicationPause();
        RaiseApplicationPauseEvent(isPaused);
		PostOnApplicationPause();
	}

    protected override void Awake() {
        base.Awake();
        
		isGenuineApp = true;
    }
    
    void OnGUI() {
        if (!isGenuineApp && quitAppIfNotGenuine) {
            GUI.Label(new Rect(4, 4, 300, 100), "No genuine license found!");
            // Time.time counts from game start, so the notice shows for at least five seconds, and
            // after that Quit is called on every GUI pass while the condition still holds.
            if (Time.time > 5) {
                Application.Quit();
                Debug.LogWarning("Quit because no genuine license was found");
            }
        }        
    }
}
