/*
 * Drives the build step of a tutorial. When the button handler starts the "BuildTutorial" action,
 * it shows a hint finger and waits for the next link added to the bridge. It then confirms the
 * step and hides the finger. The finger object is looked up by name under "Entities" in Awake, and
 * if it is absent the component stays inert.
 */
using UnityEngine;

public class BuildTutorial : SingletonMonoBehaviour<BuildTutorial> 
{
	private TutorialButtonHandler tutorialButtonHandler;
	private GameObject buildTutorialFinger;
	
	public bool isInProgress { get; private set; }
	
	protected override void Awake ()
	{
		base.Awake ();
		
		Transform currentLevelFingerTransform = GameObject.Find("Entities").transform.Find("tutorial_build");
		// Returning here also skips subscribing to the handler, so OnDestroy has to tolerate a
		// null handler.
		if (currentLevelFingerTransform == null)
		{
			// buildTutorialFinger is optional
			return;
		}
		
		buildTutorialFinger = currentLevelFingerTransform.gameObject;
		buildTutorialFinger.SetActive(false);
		
		tutorialButtonHandler = GetComponent<TutorialButtonHandler>();
		tutorialButtonHandler.CustomActionStarted += OnCustomActionStarted;
	}
	
	protected override void OnDestroy ()
	{
		if (tutorialButtonHandler != null)
		{
			tutorialButtonHandler.CustomActionStarted -= OnCustomActionStarted;
		}
		
		if (BridgeController.DoesInstanceExist())
		{
			// Unsubscribes in case the object is destroyed while the tutorial is still waiting for
			// a link.
			BridgeController.Instance.LinkAdded -= OnLinkAdded;
		}
		
		base.OnDestroy ();
	}
	
	private void OnCustomActionStarted(string actionId)
	{
		if (actionId != "BuildTutorial")
			return;

		isInProgress = true;
		BridgeController.Instance.LinkAdded += OnLinkAdded;
		BridgeController.Instance.RestoreMaterialSelection();
		
		buildTutorialFinger.SetActive(true);
	}
	
	private void OnLinkAdded()
	{
		if (BridgeController.DoesInstanceExist())
		{
			// Unsubscribing first means only the first link after the action started completes the
			// step.
			BridgeController.Instance.LinkAdded -= OnLinkAdded;
		}
		
		isInProgress = false;
		
		tutorialButtonHandler.ConfirmTutorialStep();
		buildTutorialFinger.SetActive(false);
	}
}
