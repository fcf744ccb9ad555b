/*
 * Deserializes a saved bridge from protobuf bytes and shows it as a hint. Show creates one pooled
 * link object per saved link and one pooled joint per distinct endpoint, all parented under the
 * given transform. Each link takes its prefab from one of two sets, depending on whether the
 * player's current bridge already holds the same link: same endpoints in either direction and same
 * type. Hide returns every instance to the pool. GetRequiredGridSize inspects the shown joints, so
 * it is meaningful only between Show and Hide.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TordeRel;
using TordeRel.Math;
using UnityEngine;

namespace TordeRel
{
public class HintBridge
{
    public class LinkPrefabs
    {
        public GameObject woodLinkPrefab;
        public GameObject steelLinkPrefab;
        public GameObject concreteLinkPrefab;
        public GameObject cableLinkPrefab;
        public GameObject trackWoodLinkPrefab;
        public GameObject trackSteelLinkPrefab;
    }

    BridgeSaveData bridge;

    readonly Transform parent;

    readonly List<GameObject> links = new List<GameObject>();
    readonly List<GameObject> joints = new List<GameObject>();

	/// <summary>
	/// Rebuilt from the current bridge on every Show; only IsBuilt reads it.
	/// </summary>
	HashSet<uint> linkHashes;
    
    public HintBridge(byte[] protobuf, Transform parent)
    {
        this.parent = parent;
        bool isAdditionalSavegame;
        // A failed deserialization throws an IOException; the isAdditionalSavegame result is
        // discarded.
        if (!BridgeSerializer.DeserializeBridge(protobuf, out bridge, out isAdditionalSavegame))
        {
            throw new IOException("Could not deserialize bridge!");
        }
    }

	public void Show(LinkPrefabs linkPrefabs, LinkPrefabs builtLinkPrefabs, GameObject jointPrefab, 
	                 Func<Vector2,Vector3> gridCoordinateToWorldPosition)
    {
        int linkCount = bridge.Links.Count;
        // Raises the capacity up front so adding one entry per link does not reallocate during the
        // loop.
        if (links.Capacity < linkCount)
        {
            links.Capacity = linkCount;
        }

        // Endpoints shared by several links are keyed by IntegerJointPosition of their world
        // position, so each shared endpoint gets one joint.
        HashSet<IntegerJointPosition> jointPositions = new HashSet<IntegerJointPosition>();

		// Must run before the loop, because GetLinkPrefab calls IsBuilt, which reads linkHashes.
		InitCurrentBridgeLinkHashTable();

        foreach (BridgeLinkSaveData link in bridge.Links)
        {
            Vector3 startPosWorld = gridCoordinateToWorldPosition(link.posFrom);
            Vector3 endPosWorld = gridCoordinateToWorldPosition(link.posTo);
			GameObject linkPrefab = GetLinkPrefab(linkPrefabs, builtLinkPrefabs, link);
			GameObject linkInstance = ObjectPoolController.Instantiate(linkPrefab , startPosWorld, Quaternion.identity);
            Reparent(linkInstance);

            // Every link prefab needs a GhostlineUV component. The instance sits at the start
            // point, and Set receives both world endpoints.
            GhostlineUV ghostLineUv = linkInstance.GetComponent<GhostlineUV>();
            ghostLineUv.Set(startPosWorld, endPosWorld);

            links.Add(linkInstance);

            if (jointPositions.Add(new IntegerJointPosition(startPosWorld)))
            {
                GameObject jointInstance = ObjectPoolController.Instantiate(jointPrefab, startPosWorld, Quaternion.identity);
                Reparent(jointInstance);
                joints.Add(jointInstance);
            }

            if (jointPositions.Add(new IntegerJointPosition(endPosWorld)))
            {
                GameObject jointInstance = ObjectPoolController.Instantiate(jointPrefab, endPosWorld, Quaternion.identity);
                Reparent(jointInstance);
                joints.Add(jointInstance);
            }
        }
    }

	void InitCurrentBridgeLinkHashTable ()
	{
		var bridgeLinkSaveList = BridgeController.Instance.GetCurrentBridgeLinks ();
		linkHashes = new HashSet<uint> ();
		foreach (var link in bridgeLinkSaveList) {
			// Both orders are stored because IsBuilt hashes only the normal order, so a current
			// link drawn in the opposite direction still matches.
			linkHashes.Add (GetLinkHash (link));	// hash in normal order
			linkHashes.Add (GetLinkHash (link, true));	// hash in swapped order
		}
	}

	/// <summary>
	/// Each coordinate is doubled to reach half-unit integers and offset by 90 for x and 60 for y.
	/// A point packs as x + y*180, and the pair packs as first + second*21600, then times 5 plus
	/// the link type. For example, from (0,0) gives 90+60*180=10890 and to (1,0.5) gives
	/// 92+61*180=11072. The normal order then yields 11072+10890*21600=235235072, times 5 plus the
	/// type. Packing stays distinct only while doubled x lies in -90..89, doubled y in -60..59, and
	/// the type value is below 5.
	/// </summary>
	uint GetLinkHash (BridgeLinkSaveData l, bool swapFromTo = false)
	{
		uint fromX = (uint) (Mathf.RoundToInt (l.posFrom.x * 2) + 90);
		uint fromY = (uint) (Mathf.RoundToInt (l.posFrom.y * 2) + 60);
		uint toX = (uint) (Mathf.RoundToInt (l.posTo.x * 2) + 90);
		uint toY = (uint) (Mathf.RoundToInt (l.posTo.y * 2) + 60);
		uint hash;

		uint from = fromX + fromY * 180;
		uint to = toX + toY * 180;

		if (swapFromTo) {
			hash = from + (to * 180 * 120);
		} else {
			hash = to + (from * 180 * 120);
		}
		hash = hash * 5 + (uint)l.linkType;	// avoid collisions between steel and wood links

		return hash;
	}

    GameObject GetLinkPrefab(LinkPrefabs linkPrefabs, LinkPrefabs builtLinkPrefabs, BridgeLinkSaveData link)
    {
		// A link counts as built when the player's current bridge already contains it; built links
		// use builtLinkPrefabs.
		bool isBuiltLink = this.IsBuilt (link);
        if (isBuiltLink)
        {
			return GetLinkPrefab (builtLinkPrefabs, link);
        }
        else
        {
			return GetLinkPrefab (linkPrefabs, link);
		}
    }

	bool IsBuilt (BridgeLinkSaveData link)
	{
		return linkHashes.Contains (GetLinkHash (link));
	}

	GameObject GetLinkPrefab(LinkPrefabs linkPrefabs, BridgeLinkSaveData link)
	{
		// Track variants exist only for wood and steel. Concrete and cable ignore isTrack, and any
		// other type throws.
		switch (link.linkType)
		{
		case BridgeLinkType.Wood:
			if (IsTrack(link))
			{
				return linkPrefabs.trackWoodLinkPrefab;
			}
			return linkPrefabs.woodLinkPrefab;
		case BridgeLinkType.Steel:
			if (IsTrack(link))
			{
				return linkPrefabs.trackSteelLinkPrefab;
			}
			return linkPrefabs.steelLinkPrefab;
		case BridgeLinkType.Concrete:
			return linkPrefabs.concreteLinkPrefab;
		case BridgeLinkType.Cable:
			return linkPrefabs.cableLinkPrefab;
		default:
			throw new InvalidOperationException("Invalid link type!");
		}
	}

    bool IsTrack(BridgeLinkSaveData link)
    {
        return link.isTrack == BuildTrackMode.BuildTrack;
    }

	void Reparent(GameObject instance)
	{
		// Assigning parent keeps the world scale by adjusting localScale. Restoring the saved
		// value makes the prefab's own local scale apply relative to the hint parent.
		Transform transform = instance.transform;
		Vector3 localScale = transform.localScale;
		transform.parent = parent;
		transform.localScale = localScale;
	}

	Transform GetEnd(Transform ghostLinkStart)
	{
		return ghostLinkStart.Find("End");
	}

    public void Hide()
    {
        // Returns the instances to the pool and empties both lists, so a later Show starts fresh;
        // linkHashes is left as is.
        foreach (GameObject link in links)
        {
            ObjectPoolController.Destroy(link);
        }
        foreach (GameObject joint in joints)
        {
            ObjectPoolController.Destroy(joint);
        }
        links.Clear();
        joints.Clear();
    }


    /// <summary>
    /// Checks joint world positions rounded to integers. Any odd x or y needs Grid8x8; for example,
    /// (3,2) gives Grid8x8, while all-even joints, or no joints at all, give Grid4x4.
    /// </summary>
    public ConstructionPlane.Grid GetRequiredGridSize()
    {
        foreach (GameObject joint in joints)
        {
            Vector2 jointPos = joint.transform.position.XY();
            if (NumberHelper.IsOdd(Mathf.RoundToInt(jointPos.x)) ||
                NumberHelper.IsOdd(Mathf.RoundToInt(jointPos.y)))
            {
                return ConstructionPlane.Grid.Grid8x8;
            }
        }

        return ConstructionPlane.Grid.Grid4x4;
    }

    /// <summary>
    /// Returns the deserialized links themselves, not a copy.
    /// </summary>
    internal IEnumerable<BridgeLinkSaveData> GetLinks()
    {
        return bridge.Links;
    }
}
}
