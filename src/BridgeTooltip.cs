using UnityEngine;

/** Shows the localised text of a tip ("LC_Tooltip_" + tip) in a label once the pointer has rested on a BridgeTooltipWidget. */
[AddComponentMenu("TordeRel/Bridge/GUI/BridgeTooltip")]
public class BridgeTooltip : Tooltip<BridgeTooltip.Tip>
{
	public enum Tip
	{
		None,
		Wood,
		Steel,
		Concrete,
		Cable,
		Undo,
		Simulate,
		Grid,
		Stress
	}

	public tk2dTextMesh label;

	protected override void Awake()
	{
		base.Awake();

		ReferenceChecker.Check(gameObject, label);
		_SetLabelVisible(false);
	}

	public override void OnTrigger(Tip tip)
	{
		if (label == null)
		{
			return;
		}
		label.text = Localizer.Text("LC_Tooltip_" + tip);
		label.Commit();
		_SetLabelVisible(true);
	}

	public override void OnReset()
	{
		_SetLabelVisible(false);
	}

	// the tip shows after the trigger time, not on entering or leaving a widget: nothing to do here
	public override void OnEnter()
	{
	}

	public override void OnExit()
	{
	}

	private void _SetLabelVisible(bool isVisible)
	{
		if (label != null)
		{
			label.GetComponent<Renderer>().enabled = isVisible;
		}
	}
}
