/*
 * Keeps an undo-style stack of bridge construction steps, where one PerformLastStep call performs
 * a whole group. Each step is stored with the group ID current when it was added. Outside an open
 * group, every Add starts its own group. PerformLastStep pops from the end until the group ID
 * changes.
 */
using System.Collections.Generic;

using UnityEngine;

public class BridgeConstructionStack
{
	public int Count
	{
		get
		{
			return _steps.Count;
		}
	}
	
	public void Add(BridgeConstructionStep step)
	{
		// Example: StartGroup gives ID 1, and Add A and Add B get ID 1. After EndGroup, Add C gets
		// ID 2, so PerformLastStep performs C alone and the next call performs B then A.
		if (_groupRequestCount == 0)
		{
			_currentGroupID++;
		}
		
		BridgeConstructionStepWithMetaInfo stepWithMetaInfo = new BridgeConstructionStepWithMetaInfo(step, _currentGroupID);
		_steps.Add(stepWithMetaInfo);
	}
	
	public bool PerformLastStep()
	{
		if (_steps.Count > 0)
		{
			int lastIndex = _steps.Count - 1;
			int procesedGroupId = _steps[lastIndex].groupId;
			
			do
			{
				_steps[lastIndex].step.Perform();
				_steps.RemoveAt(lastIndex);

				--lastIndex;
			}
			while ((lastIndex >= 0) && (_steps[lastIndex].groupId == procesedGroupId));
			
			return true;
		}

		return false;
	}

	public void Clear()
	{
		_currentGroupID = 0;
		_groupRequestCount = 0;

		_steps.Clear();
	}

    /// <summary>
    /// Each call starts a new ID even inside an open group, unless addToLastGroup is set and an ID
    /// already exists. The counter only tracks how many groups are open.
    /// </summary>
    public void StartGroup(bool addToLastGroup = false)
    {
        _groupRequestCount++;
        
        if (!addToLastGroup || _currentGroupID == 0)
        {
    		_currentGroupID++;
        }
	}

	public void EndGroup()
	{
		if (_groupRequestCount > 0)
		{
			_groupRequestCount--;
		}
		else
		{
			Debug.LogWarning("_currentGroupID <= 0 ");
		}
	}
	
	/// <summary>
	/// The clone's list holds the same wrapper objects, so the steps themselves are shared with
	/// this stack.
	/// </summary>
	public BridgeConstructionStack Clone()
	{
		BridgeConstructionStack clone = new BridgeConstructionStack();
		clone._currentGroupID = _currentGroupID;
		clone._groupRequestCount = _groupRequestCount;

		for (int i = 0; i < _steps.Count; ++i)
		{
			clone._steps.Add(_steps[i]);
		}

		return clone;
	}

	private class BridgeConstructionStepWithMetaInfo
	{
		public readonly BridgeConstructionStep step;
		public readonly int groupId;

		public BridgeConstructionStepWithMetaInfo(BridgeConstructionStep step, int groupId)
		{
			this.step = step;
			this.groupId = groupId;
		}
	}

	private int _currentGroupID;
    private int _groupRequestCount;

	private List<BridgeConstructionStepWithMetaInfo> _steps = new List<BridgeConstructionStepWithMetaInfo>();
}
