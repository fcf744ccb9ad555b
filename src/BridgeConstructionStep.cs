/*
 * Records one bridge edit, adding or removing a link between two points, so it can be replayed
 * later. Perform dispatches on action to the BridgeController given at construction, and None
 * performs nothing.
 */
using UnityEngine;

public class BridgeConstructionStep
{
	
	public enum Action : int
	{
		None = 0,
		AddLink,
		RemoveLink,
	}
	
	public Action action;
	public Vector2 posFrom;
	public Vector2 posTo;
	public BridgeLinkType linkType;
	public BuildTrackMode isTrack;
	
	private BridgeController bridgeController;
	
	public BridgeConstructionStep(BridgeController bridgeController)
	{
		this.bridgeController = bridgeController;
	}
	
	public void Perform()
	{
		switch(action)
		{
			case Action.AddLink:
				_AddLink();
				break;
			
			case Action.RemoveLink:
				_RemoveLink();
				break;
		}
	}
	
	private void _RemoveLink()
	{
		bridgeController.RemoveLink(posFrom, posTo, false);
	}
	
	private void _AddLink()
	{
		bridgeController.AddLink(linkType, posFrom, posTo, isTrack, false, false, false);
	}
}
