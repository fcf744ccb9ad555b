/*
 * Passes two foldout animation events on to the assigned Ingame component, whose reference is
 * checked on Awake.
 */
using TordeRel;
using UnityEngine;

[AddComponentMenu("TordeRel/FoldoutAnimationEventForwarder")]
public class FoldoutAnimationEventForwarder : MonoBehaviour
{
	public Ingame ingame;

	void Awake()
    {
		ReferenceChecker.Check<Ingame>(gameObject, ingame);
	}

	public void OnToggleFoldoutButtons()
    {
		this.ingame.OnToggleFoldoutButtons();		
    }

	public void OnToggleButtonsUnderFoldout()
	{
		this.ingame.OnToggleButtonsUnderFoldout();
	}
}
