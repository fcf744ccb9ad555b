using System;
using System.Collections.Generic;
using UnityEngine;
using TordeRel.CloudStorage;

/// <summary>
/// The bridge of the current level: builds and removes links and joints, keeps the undo steps, the costs and the
/// material parameters, runs the simulation in fixed steps and saves and loads the bridge.
/// </summary>
[AddComponentMenu("TordeRel/Bridge/Bridge/BridgeController")]
public class BridgeController : SingletonMonoBehaviour<BridgeController>
{
    /// <summary>
    /// GetGraphicsQuality never returns Fastest.
    /// </summary>
    public enum GraphicsQuality
    {
        Fastest,
        Fast,
        Good,
        Fantastic,
    }

    public enum CollisionPrecision
    {
        disabled,
        fast,
        full,
    }

    /// <summary>World units per plane (grid) unit.</summary>
    public const float worldUnitsPerPlaneUnit = 2.0f;
    /// <summary>
    /// Two positions count as the same joint when they are less than 0.01 plane units apart. This
    /// is compared squared, against 0.0001.
    /// </summary>
    const float jointPositionTolerance = 0.01f;

    #region Inspector

    public GameObject BridgeLinkPrefab_Wood;
    public GameObject BridgeLinkPrefab_Steel;
    public GameObject BridgeLinkPrefab_Concrete;
    public GameObject BridgeLinkPrefab_Cable;
    public GameObject BridgeLinkPrefab_Concrete_Lower;
    public GameObject BridgeLinkPrefab_Concrete_Tunnel;
    public GameObject BridgeLinkPrefab_Concrete_Upper;
    public GameObject BridgeJointPrefab;

    public BridgeLinkMaterialSet Wood_Materials;
    public BridgeLinkMaterialSet Wood_Materials_Track;
    public BridgeLinkMaterialSet Steel_Materials;
    public BridgeLinkMaterialSet Steel_Materials_Track;
    public BridgeLinkMaterialSet Cable_Materials;

    [Tooltip("Anchor points of the level in plane coordinates")]
    public Vector2[] anchorPoints = new Vector2[0];

    public float Wood_Costs = 100.0f;
    public float Steel_Costs = 200.0f;
    public float Cable_Costs = 150.0f;
    public float Concrete_Costs = 400.0f;

    [Tooltip("Mass per plane unit of length")]
    public float Wood_Mass = 1.0f;
    public float Steel_Mass = 1.5f;
    public float Cable_Mass = 0.5f;
    public float Concrete_Mass = 4.0f;

    [Tooltip("Force of a link stretched or compressed by its whole length")]
    public float Wood_Stiffness = 1000.0f;
    public float Steel_Stiffness = 6000.0f;
    public float Cable_Stiffness = 2000.0f;
    public float Concrete_Stiffness = 6000.0f;

    public float Wood_BreakForce = 100.0f;
    public float Steel_BreakForce = 1000.0f;
    public float Cable_BreakForce = 250.0f;
    public float Concrete_BreakForce = 1000.0f;

    public float MaximumLinkLength = 2.0f;
    public int MaximumAllowedLinks = 100;
    public float MinOverlappingLinkAngle = 10.0f;
    public float MinOverlappingLinkJointDistance = 0.2f;

    public float gravity = 9.81f;
    public float linkDamping = 30.0f;
    [Tooltip("Maximum speed of vehicles and broken links in world units per second")]
    public float maximumVelocity = 40.0f;
    public float LinkForceSmoothFactor = 3.0f;
    public float LinkForceSmoothFactorColor = 10.0f;
    public float wheelSuspensionFriction = 0.5f;
    public float decelerateIfClimbing = 2.0f;
    public float minimumCollisionSoundInterval = 0.2f;

    public Color stressColorMin = new Color(0.0f, 1.0f, 0.0f, 1.0f);
    public Color stressColorMax = Color.red;
    public AnimationCurve stressColorAlpha = AnimationCurve.EaseInOut(0.0f, 0.0f, 1.0f, 1.0f);

    public CollisionPrecision linkCollisionPrecision = CollisionPrecision.disabled;
    public bool batchableLinks = false;

    #endregion

    public event Action LinkAdded;
    public event Action BridgeChanged;

    private readonly List<BridgeLink> _links = new List<BridgeLink>();
    private readonly List<BridgeJoint> _joints = new List<BridgeJoint>();
    private readonly BridgeConstructionStack _constructionStack = new BridgeConstructionStack();
    /// <summary>
    /// The links and costs taken when the simulation starts. While it runs, counts, costs and the
    /// link list are read from here, so broken links still count, and StopSimulation rebuilds the
    /// bridge from it.
    /// </summary>
    private List<BridgeLinkSaveData> _builtBridge = new List<BridgeLinkSaveData>();
    private int _builtBridgeCosts;
    private BridgeLinkType _currentBuildType = BridgeLinkType.None;
    private BridgeLink _buildingUILink;
    private bool _areVehicleSoundsStopped;
    /// <summary>
    /// Far in the past, so the first collision sound always plays.
    /// </summary>
    private float _lastCollisionSoundTime = -1000.0f;

    public bool isSimulationRunning { get; private set; }

    public bool showStress { get; set; }

    public BuildTrackMode currentTrackMode { get; set; }

    public int brokenLinkCount { get; private set; }

    public BridgeLink buildingUILink
    {
        get { return _buildingUILink; }
    }

    #region MonoBehaviour

    void Start()
    {
        // Anchors create grounded joints. An anchor within the tolerance of an existing joint gets
        // no second joint.
        foreach (Vector2 anchor in anchorPoints)
        {
            if (GetJointAt(anchor) == null)
            {
                _CreateJoint(anchor, true, false);
            }
        }
    }

    void FixedUpdate()
    {
        if (!isSimulationRunning)
        {
            return;
        }

        // The array copy lets _links change while the links are updated. Links are updated before
        // the joints in every step.
        foreach (BridgeLink link in _links.ToArray())
        {
            if (link && link.IsInit && !link.IsBuildingUIElement)
            {
                link.PhysicsUpdate();
            }
        }

        Vector2 gravityAcceleration = GetGravityAcceleration();
        foreach (BridgeJoint joint in _joints)
        {
            joint.PhysicsUpdate(gravityAcceleration, linkDamping);
        }
    }

    #endregion
    #region Coordinates

    public static Vector3 CoordWorld(Vector2 planeCoord)
    {
        return new Vector3(planeCoord.x * worldUnitsPerPlaneUnit, planeCoord.y * worldUnitsPerPlaneUnit, 0.0f);
    }

    public static Vector2 CoordPlane(Vector3 worldCoord)
    {
        return new Vector2(worldCoord.x / worldUnitsPerPlaneUnit, worldCoord.y / worldUnitsPerPlaneUnit);
    }

    public static bool AreJointPositionsTheSame(Vector2 a, Vector2 b)
    {
        return (a - b).sqrMagnitude < jointPositionTolerance * jointPositionTolerance;
    }

    /// <summary>
    /// Examples: a width of 512 gives Fast, 800 gives Good, 1920 gives Fantastic.
    /// </summary>
    public static GraphicsQuality GetGraphicsQuality()
    {
        if (Screen.width <= 512)
        {
            return GraphicsQuality.Fast;
        }
        if (Screen.width <= 1280)
        {
            return GraphicsQuality.Good;
        }
        return GraphicsQuality.Fantastic;
    }

    public static void LimitVelocity(Rigidbody rigidbody)
    {
        // Without a controller, no limit applies.
        if (!DoesInstanceExist())
        {
            return;
        }
        float maximum = Instance.maximumVelocity;
        Vector3 velocity = rigidbody.velocity;
        // Example with maximum 40: a velocity of (30, 40, 0) has magnitude 50 and becomes (24, 32,
        // 0).
        if (velocity.magnitude > maximum)
        {
            rigidbody.velocity = velocity.normalized * maximum;
        }
    }

    #endregion
    #region Building

    public BridgeLinkType GetCurrentBuildType()
    {
        return _currentBuildType;
    }

    public void SetCurrentBuildType(BridgeLinkType linkType)
    {
        _currentBuildType = linkType;
    }

    /// <summary>
    /// Shows the controller's build type on the material buttons again.
    /// </summary>
    public void RestoreMaterialSelection()
    {
        if (MaterialButtonsEnabler.DoesInstanceExist())
        {
            MaterialButtonsEnabler.Instance.UpdateSelectionForCurrentBuildType();
        }
    }

    /// <summary>
    /// Whether a link between the positions may be built: it has a length within the maximum and overlaps no built link.
    /// </summary>
    public bool CanAddLink(Vector2 posFrom, Vector2 posTo)
    {
        float length = (posTo - posFrom).magnitude;
        // Zero-length links are refused. The tolerance lets a link of 2.01 pass when the maximum
        // is 2. Building UI links and broken links never block.
        if (AreJointPositionsTheSame(posFrom, posTo) || length > MaximumLinkLength + jointPositionTolerance)
        {
            return false;
        }
        foreach (BridgeLink link in _links)
        {
            if (!link.IsBuildingUIElement && !link.IsBroken() && link.DoesOverlap(posFrom, posTo))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Adds a link and the joints it needs; a built joint at an end is reused. A building UI link (the link shown while
    /// the player drags) gets joints of its own and is not part of the bridge. With recordUndoStep the removal of the
    /// link is recorded for undo; with notify LinkAdded is raised (a link the player built).
    /// </summary>
    public BridgeLink AddLink(BridgeLinkType linkType, Vector2 posFrom, Vector2 posTo, BuildTrackMode trackMode,
                              bool isBuildingUI, bool recordUndoStep, bool notify)
    {
        // A building UI link skips CanAddLink, so an invalid drag is still shown. The previous UI
        // link is removed first, so there is only one.
        if (isBuildingUI)
        {
            HideBuildingUI();
        }
        else if (!CanAddLink(posFrom, posTo))
        {
            return null;
        }

        GameObject prefab = _GetLinkPrefab(linkType);
        // BridgeLinkType.None and any other type without a prefab add nothing and return null.
        if (prefab == null)
        {
            Debug.LogError(name + ":BridgeController: No link prefab for " + linkType);
            return null;
        }

        // A building UI link never attaches to bridge joints. GetJointAt also ignores UI joints.
        BridgeJoint jointFrom = isBuildingUI ? null : GetJointAt(posFrom);
        BridgeJoint jointTo = isBuildingUI ? null : GetJointAt(posTo);
        if (jointFrom == null)
        {
            jointFrom = _CreateJoint(posFrom, false, isBuildingUI);
        }
        if (jointTo == null)
        {
            jointTo = _CreateJoint(posTo, false, isBuildingUI);
        }

        GameObject linkObject = Instantiate(prefab, CoordWorld(posFrom), Quaternion.identity);
        linkObject.SetActive(true);
        BridgeLink link = linkObject.GetComponent<BridgeLink>();
        link.Init(linkType, jointFrom, jointTo, trackMode, isBuildingUI);

        if (isBuildingUI)
        {
            return link;
        }

        if (recordUndoStep)
        {
            // Undoing an addition means removing the link between the same positions.
            BridgeConstructionStep step = new BridgeConstructionStep(this);
            step.action = BridgeConstructionStep.Action.RemoveLink;
            step.posFrom = posFrom;
            step.posTo = posTo;
            _constructionStack.Add(step);
        }

        if (notify && LinkAdded != null)
        {
            LinkAdded();
        }
        // This also runs when notify is false, for example when a bridge is rebuilt.
        _NotifyBridgeChanged();
        return link;
    }

    /// <summary>
    /// Adds links of the current build type from posFrom towards posTo, split into links of at most the maximum length,
    /// as long as the level's rules allow each of them (the check of the link the player drags). The links are one
    /// undo group. Returns the number of links added.
    /// </summary>
    public int BuildLinks(Vector2 posFrom, Vector2 posTo)
    {
        float length = (posTo - posFrom).magnitude;
        // The tolerance keeps an exact multiple from getting an extra link. Length 4 with maximum
        // 2: ceil(1.99) = 2 links. Length 5: ceil(2.49) = 3 links of about 1.67. Length 0 still
        // gives one attempt, which AddLink refuses.
        int count = Mathf.Max(1, (int)Math.Ceiling(length / MaximumLinkLength - jointPositionTolerance));
        int added = 0;

        // All links of one drag form one undo group, even when none is added.
        _constructionStack.StartGroup();
        Vector2 start = posFrom;
        for (int i = 1; i <= count; i++)
        {
            // The last segment ends exactly at posTo, with no rounding drift from the division.
            Vector2 end = i == count ? posTo : posFrom + (posTo - posFrom) * ((float)i / count);
            // Each segment is first built as a UI link to read isInvalid, then hidden before the
            // real link is added. The first refused segment stops the loop, and the links before
            // it stay.
            BridgeLink buildingUILink = AddLink(_currentBuildType, start, end, currentTrackMode, true, false, false);
            bool canBuild = buildingUILink != null && !buildingUILink.isInvalid;
            HideBuildingUI();
            if (!canBuild || AddLink(_currentBuildType, start, end, currentTrackMode, false, true, true) == null)
            {
                break;
            }
            added++;
            start = end;
        }
        _constructionStack.EndGroup();
        return added;
    }

    public void RemoveLink(Vector2 posFrom, Vector2 posTo, bool recordUndoStep)
    {
        // The link is found in either direction.
        BridgeLink link = _FindLink(posFrom, posTo);
        if (link == null)
        {
            return;
        }

        if (recordUndoStep)
        {
            // The undo step comes from the link's save data, so undoing restores its saved type,
            // direction and track flag.
            BridgeLinkSaveData saveData = link.GetSaveData();
            BridgeConstructionStep step = new BridgeConstructionStep(this);
            step.action = BridgeConstructionStep.Action.AddLink;
            step.linkType = saveData.linkType;
            step.posFrom = saveData.posFrom;
            step.posTo = saveData.posTo;
            step.isTrack = saveData.isTrack;
            _constructionStack.Add(step);
        }

        _DestroyLink(link);
        _NotifyBridgeChanged();
    }

    /// <summary>
    /// Removes the first built link that lies at the position (within the radius). Returns whether one was removed.
    /// </summary>
    public bool RemoveLinkAt(Vector2 position, float radius)
    {
        // Only the first matching link is removed. The loop ends right after, so it never
        // continues over a list the removal may have changed.
        foreach (BridgeLink link in _links)
        {
            if (!link.IsBuildingUIElement && link.IsPositionBlocked(position, radius))
            {
                BridgeLinkSaveData saveData = link.GetSaveData();
                RemoveLink(saveData.posFrom, saveData.posTo, true);
                return true;
            }
        }
        return false;
    }

    public bool Undo()
    {
        bool performed = _constructionStack.PerformLastStep();
        // The undo sound plays only when a step was actually undone.
        if (performed)
        {
            AudioController.Play("Undo");
        }
        return performed;
    }

    public void ShowBuildingUI(Vector2 posFrom, Vector2 posTo)
    {
        // The same ends, in the same direction, with the same type keep the shown link instead of
        // rebuilding it every call.
        if (_buildingUILink && _buildingUILink.GetJoint(0) != null &&
            AreJointPositionsTheSame(_buildingUILink.GetJoint(0).GetOriginalPos(), posFrom) &&
            AreJointPositionsTheSame(_buildingUILink.GetJoint(1).GetOriginalPos(), posTo) &&
            _buildingUILink.LinkType == _currentBuildType)
        {
            return;
        }
        if (AreJointPositionsTheSame(posFrom, posTo))
        {
            HideBuildingUI();
            return;
        }
        AddLink(_currentBuildType, posFrom, posTo, currentTrackMode, true, false, false);
    }

    public void HideBuildingUI()
    {
        if (_buildingUILink)
        {
            _DestroyLink(_buildingUILink);
        }
        _buildingUILink = null;
    }

    public void ClearBridge()
    {
        HideBuildingUI();
        // The array copy allows destroying links while iterating. No undo step is recorded, and
        // anchors stay.
        foreach (BridgeLink link in _links.ToArray())
        {
            _DestroyLink(link);
        }
        _NotifyBridgeChanged();
    }

    #endregion
    #region Registry

    public void RegisterLink(BridgeLink link)
    {
        // A link registered twice is kept once. A building UI link becomes the current one.
        if (!_links.Contains(link))
        {
            _links.Add(link);
        }
        if (link.IsBuildingUIElement)
        {
            _buildingUILink = link;
        }
    }

    public void UnregisterLink(BridgeLink link)
    {
        _links.Remove(link);
    }

    public int GetTotalLinkCount()
    {
        if (isSimulationRunning)
        {
            return _builtBridge.Count;
        }
        int count = 0;
        foreach (BridgeLink link in _links)
        {
            if (!link.IsBuildingUIElement)
            {
                count++;
            }
        }
        return count;
    }

    public IEnumerable<BridgeLinkSaveData> GetCurrentBridgeLinks()
    {
        if (isSimulationRunning)
        {
            return new List<BridgeLinkSaveData>(_builtBridge);
        }
        List<BridgeLinkSaveData> links = new List<BridgeLinkSaveData>();
        foreach (BridgeLink link in _links)
        {
            if (!link.IsBuildingUIElement)
            {
                links.Add(link.GetSaveData());
            }
        }
        return links;
    }

    public bool IsEmptyBridge()
    {
        return GetTotalLinkCount() == 0;
    }

    public int GetSpentMoney()
    {
        if (isSimulationRunning)
        {
            return _builtBridgeCosts;
        }
        int spent = 0;
        foreach (BridgeLink link in _links)
        {
            if (!link.IsBuildingUIElement)
            {
                spent += link.GetCosts();
            }
        }
        return spent;
    }

    public bool GetNearestJointPosition(Vector2 position, ref Vector2 nearestJointPosition)
    {
        bool found = false;
        // Only a strictly nearer joint replaces the best, so on a tie the first joint wins. With
        // no bridge joint, the ref value stays untouched.
        float nearestSqrDistance = float.MaxValue;
        foreach (BridgeJoint joint in _joints)
        {
            if (joint.IsBuildingUIElement)
            {
                continue;
            }
            float sqrDistance = (joint.GetOriginalPos() - position).sqrMagnitude;
            if (sqrDistance < nearestSqrDistance)
            {
                nearestSqrDistance = sqrDistance;
                nearestJointPosition = joint.GetOriginalPos();
                found = true;
            }
        }
        return found;
    }

    public BridgeJoint GetJointAt(Vector2 position)
    {
        foreach (BridgeJoint joint in _joints)
        {
            if (!joint.IsBuildingUIElement && AreJointPositionsTheSame(joint.GetOriginalPos(), position))
            {
                return joint;
            }
        }
        return null;
    }

    /// <summary>
    /// UI joints and anchors are included.
    /// </summary>
    public int GetJointCount()
    {
        return _joints.Count;
    }

    #endregion
    #region Materials

    public float GetMass(BridgeLinkType linkType)
    {
        switch (linkType)
        {
            case BridgeLinkType.Wood: return Wood_Mass;
            case BridgeLinkType.Steel: return Steel_Mass;
            case BridgeLinkType.Cable: return Cable_Mass;
            case BridgeLinkType.Concrete: return Concrete_Mass;
        }
        // An unknown type has no mass.
        return 0.0f;
    }

    public float GetBreakForce(BridgeLinkType linkType)
    {
        switch (linkType)
        {
            case BridgeLinkType.Wood: return Wood_BreakForce;
            case BridgeLinkType.Steel: return Steel_BreakForce;
            case BridgeLinkType.Cable: return Cable_BreakForce;
            case BridgeLinkType.Concrete: return Concrete_BreakForce;
        }
        // An unknown type never breaks.
        return float.MaxValue;
    }

    /// <summary>
    /// The force along a link: positive pushes its joints apart (compressed), negative pulls them together (stretched).
    /// Cables only pull.
    /// </summary>
    public float ComputeLinkForce(BridgeLinkType linkType, float restLength, float currentLength)
    {
        float stiffness;
        switch (linkType)
        {
            case BridgeLinkType.Wood: stiffness = Wood_Stiffness; break;
            case BridgeLinkType.Steel: stiffness = Steel_Stiffness; break;
            case BridgeLinkType.Cable: stiffness = Cable_Stiffness; break;
            case BridgeLinkType.Concrete: stiffness = Concrete_Stiffness; break;
            default: return 0.0f;
        }

        // Example: wood with rest length 2 stretched to 2.1 gives 1000 * (2 - 2.1) / 2 = -50, a
        // pull.
        float force = stiffness * (restLength - currentLength) / restLength;
        if (linkType == BridgeLinkType.Cable && force > 0.0f)
        {
            return 0.0f;
        }
        return force;
    }

    public BridgeLinkMaterialSet GetMaterialSet(BridgeLinkType linkType, bool isTrack)
    {
        // Rail tracks of the train DLC region come first. Otherwise the built-in sets are used,
        // and concrete gets null.
        if (isTrack && TordeRel.Dlc2Trains.DoesInstanceExist() && TordeRel.Dlc2Trains.Instance.IsCurrentRegionOfDlc2Trains())
        {
            BridgeLinkMaterialSet railTrack = TordeRel.Dlc2Trains.Instance.GetRailTrackMaterialSet(linkType, batchableLinks);
            if (railTrack != null)
            {
                return railTrack;
            }
        }

        switch (linkType)
        {
            case BridgeLinkType.Wood: return isTrack ? Wood_Materials_Track : Wood_Materials;
            case BridgeLinkType.Steel: return isTrack ? Steel_Materials_Track : Steel_Materials;
            case BridgeLinkType.Cable: return Cable_Materials;
        }
        return null;
    }

    /// <summary>
    /// Colour buffer of a batched link mesh and each vertex's position along the link (0 at the start, 1 at the end).
    /// </summary>
    public BridgeLinkVertexData GetLinkVertexData(BridgeLinkType linkType, bool isTrack, Vector3[] vertices)
    {
        BridgeLinkVertexData data = new BridgeLinkVertexData();
        data.color = new Color[vertices.Length];
        data.localPos = new float[vertices.Length];

        // Example: with vertex x from -1 to 3, a vertex at x 1 gets 0.5. When all x are equal,
        // every position is 0. With no vertices, both arrays are empty.
        float min = float.MaxValue;
        float max = float.MinValue;
        foreach (Vector3 vertex in vertices)
        {
            min = Mathf.Min(min, vertex.x);
            max = Mathf.Max(max, vertex.x);
        }
        for (int i = 0; i < vertices.Length; i++)
        {
            data.localPos[i] = max > min ? (vertices[i].x - min) / (max - min) : 0.0f;
        }
        return data;
    }

    #endregion
    #region Simulation

    public Vector2 GetGravityAcceleration()
    {
        return new Vector2(0.0f, -gravity);
    }

    public bool GetShowStress()
    {
        return showStress;
    }

    public void StartSimulation()
    {
        if (isSimulationRunning)
        {
            return;
        }

        // The snapshot is taken before isSimulationRunning is set. Otherwise GetCurrentBridgeLinks
        // and GetSpentMoney would return the old snapshot instead of the live links.
        HideBuildingUI();
        _builtBridge = new List<BridgeLinkSaveData>(GetCurrentBridgeLinks());
        _builtBridgeCosts = GetSpentMoney();
        brokenLinkCount = 0;
        _areVehicleSoundsStopped = false;

        foreach (BridgeJoint joint in _joints)
        {
            joint.OnSimulationEnabled();
        }
        foreach (BridgeLink link in _links)
        {
            link.OnSimulationEnabled();
        }
        isSimulationRunning = true;
    }

    /// <summary>
    /// Ends the simulation and puts the bridge back as it was built.
    /// </summary>
    public void StopSimulation()
    {
        if (!isSimulationRunning)
        {
            return;
        }

        // The flag is cleared first, so counts and costs read the live links again after the
        // rebuild.
        isSimulationRunning = false;
        _RebuildBridge(_builtBridge);
    }

    public void _NotifyBridgeLinkBroken()
    {
        brokenLinkCount++;
    }

    public void PlayCollisionSound(Component source, string audioId)
    {
        // Vehicle sounds stay silent until StartSimulation resets the flag.
        if (_areVehicleSoundsStopped && source is Vehicle)
        {
            return;
        }
        // One interval applies to all sources. With 0.2, sounds at 1.0 and 1.1 seconds play only
        // the first.
        if (Time.time - _lastCollisionSoundTime < minimumCollisionSoundInterval)
        {
            return;
        }
        _lastCollisionSoundTime = Time.time;
        AudioController.Play(audioId, source.transform);
    }

    public void PlayVehicleExplodedSound(Transform source)
    {
        AudioController.Play("VehicleExploded", source);
    }

    /// <summary>
    /// Silences the vehicles' sounds until the next simulation (after an explosion).
    /// </summary>
    public void StopVehicleSounds()
    {
        _areVehicleSoundsStopped = true;
    }

    #endregion
    #region Save and load

    public void SaveBridge(string path, bool isAdditionalSavegame)
    {
        BridgeSaveData bridge = new BridgeSaveData();
        bridge.Links = new List<BridgeLinkSaveData>(GetCurrentBridgeLinks());
        CloudStorage.WriteAllBytes(path, BridgeSerializer.SerializeBridge(bridge, isAdditionalSavegame));
    }

    public void LoadBridge(string path)
    {
        // A missing file leaves the current bridge unchanged.
        if (!CloudStorage.FileExists(path))
        {
            Debug.LogWarning(name + ":BridgeController: No savegame at '" + path + "'");
            return;
        }
        LoadBridge(CloudStorage.ReadAllBytes(path));
    }

    public void LoadBridge(byte[] data)
    {
        BridgeSaveData bridge;
        bool isAdditionalSavegame;
        if (!BridgeSerializer.DeserializeBridge(data, out bridge, out isAdditionalSavegame))
        {
            // A savegame that cannot be read leaves the bridge, the simulation and the undo steps
            // unchanged.
            Debug.LogError(name + ":BridgeController: Could not read the savegame");
            return;
        }

        isSimulationRunning = false;
        // The undo steps belonging to the previous bridge are dropped.
        _constructionStack.Clear();
        _RebuildBridge(bridge.Links);
    }

    #endregion
    #region Private

    void _RebuildBridge(IEnumerable<BridgeLinkSaveData> links)
    {
        ClearBridge();
        // Joints that survive ClearBridge are reset. A non-grounded joint without links is removed
        // as well.
        foreach (BridgeJoint joint in _joints.ToArray())
        {
            joint.OnSimulationDisabled();
            if (!joint.Grounded && joint.linkCount == 0)
            {
                _joints.Remove(joint);
                Destroy(joint.gameObject);
            }
        }
        foreach (BridgeLinkSaveData link in links)
        {
            // No undo step and no LinkAdded. A saved link that CanAddLink refuses is skipped.
            AddLink(link.linkType, link.posFrom, link.posTo, link.isTrack, false, false, false);
        }
    }

    GameObject _GetLinkPrefab(BridgeLinkType linkType)
    {
        switch (linkType)
        {
            case BridgeLinkType.Wood: return BridgeLinkPrefab_Wood;
            case BridgeLinkType.Steel: return BridgeLinkPrefab_Steel;
            case BridgeLinkType.Concrete: return BridgeLinkPrefab_Concrete;
            case BridgeLinkType.Cable: return BridgeLinkPrefab_Cable;
        }
        return null;
    }

    BridgeJoint _CreateJoint(Vector2 position, bool grounded, bool isBuildingUI)
    {
        GameObject jointObject = Instantiate(BridgeJointPrefab, CoordWorld(position), Quaternion.identity);
        jointObject.SetActive(true);
        BridgeJoint joint = jointObject.GetComponent<BridgeJoint>();
        joint.Init(position, grounded, isBuildingUI);
        // UI joints are listed too, and GetJointAt skips them.
        _joints.Add(joint);
        return joint;
    }

    BridgeLink _FindLink(Vector2 posFrom, Vector2 posTo)
    {
        foreach (BridgeLink link in _links)
        {
            if (link.IsBuildingUIElement || link.GetJoint(0) == null || link.GetJoint(1) == null)
            {
                continue;
            }
            Vector2 from = link.GetJoint(0).GetOriginalPos();
            Vector2 to = link.GetJoint(1).GetOriginalPos();
            if ((AreJointPositionsTheSame(from, posFrom) && AreJointPositionsTheSame(to, posTo)) ||
                (AreJointPositionsTheSame(from, posTo) && AreJointPositionsTheSame(to, posFrom)))
            {
                return link;
            }
        }
        return null;
    }

    /// <summary>
    /// Destroys a link and every joint that no link holds any more (anchors stay).
    /// </summary>
    void _DestroyLink(BridgeLink link)
    {
        // The joints are taken before the link lets them go, so they can still be checked
        // afterwards.
        BridgeJoint[] joints = { link.GetJoint(0), link.GetJoint(1) };
        link.DetachJoints();
        link.Destroy();

        foreach (BridgeJoint joint in joints)
        {
            // Anchors stay. Only a joint still in _joints is destroyed, so no joint is destroyed
            // twice.
            if (joint && !joint.Grounded && joint.linkCount == 0 && _joints.Remove(joint))
            {
                Destroy(joint.gameObject);
            }
        }
    }

    void _NotifyBridgeChanged()
    {
        if (BridgeChanged != null)
        {
            BridgeChanged();
        }
    }

    #endregion
}
