/*
 * Models one bridge member between two joints. Init stores the rest length, mass and joints,
 * registers with the bridge controller, picks a material, and sets up either the concrete pieces
 * or the per-vertex color data. Each physics step, PhysicsUpdate smooths the break factor (force
 * divided by break force); for track links it also pushes vehicle wheels and loads both joints.
 * Update runs only for links that need physics: it breaks the link once the smoothed factor passes
 * 1, otherwise re-fits the geometry, and then refreshes the stress coloring. Force and length
 * vector are cached per fixed time step. Joints read the force with opposite signs through
 * GetForce.
 */
using System;
using UnityEngine;

[AddComponentMenu("TordeRel/Bridge/Bridge/BridgeLink")]
public class BridgeLink : BridgeConstructionElement
{
    /// <summary>
    /// Set in Awake from the static counter, so each instance gets the next number, starting at 1.
    /// </summary>
    internal int _MyInstanceID;

    /// <summary>
    /// Set only by Break; once true, force, parabola and geometry updates treat the link as
    /// collapsed.
    /// </summary>
    private bool _isBroken = false;
    private bool _IsInit = false;
    protected BridgeLinkType _linkType;
    /// <summary>
    /// Rest length, taken from the joint distance in Init or UpdateLength. Mass, force, cost and
    /// cable sag are computed against it, and GetLength returns it once the link is broken.
    /// </summary>
    protected float _length;

    public bool IsTrack { get; private set; }

    public float Mass;

    /// <summary>
    /// Vector from joint 0 to joint 1, refreshed at most once per fixed time stamp by
    /// GetLengthVector.
    /// </summary>
    public Vector2 _currentLengthVector;

    /// <summary>
    /// Two smoothed break factors: the first decides breaking, the second drives the stress color.
    /// Each uses its own smoothing factor from the controller.
    /// </summary>
    private float _lastBreakFactor = 0.0f;
    private float _lastBreakFactorColor = 0.0f;

    internal GameObject _upperPart;
    internal GameObject _tunnelPart;
    internal GameObject _lowerPart;

    Material _upperPartInitialMaterial, _lowerPartInitialMaterial, _tunnelPartInitialMaterial;

    private Mesh _mesh;
    /// <summary>
    /// Last color written to the mesh; compared against new colors so the mesh is rewritten only on
    /// visible changes.
    /// </summary>
    private Color _currentVertexColor;
    private Color[] _vertexColors;
    /// <summary>
    /// Per-vertex values that cable links write into the blue channel of each vertex color.
    /// </summary>
    private float[] _meshLocalPos;
    /// <summary>
    /// X scale of the link transform after the last geometry update; starts at 1 in Awake.
    /// </summary>
    private float _geometryScaleX;
    private float _textureScaleU;
    /// <summary>
    /// Endpoints of the last main-transform update; moves under 0.01 on both ends skip the update.
    /// </summary>
    private Vector2 _lastGeometryUpdatePosFrom;
    private Vector2 _lastGeometryUpdatePosTo;
    private Vector2 _lastForce;
    private float _lastForceUpdateTime;
    private float _lastLengthVectorUpdateTime;
    private float _brokenAtTime;
    public bool isInvalid;
    private bool _isBatchable;
    private Material firstMaterial;
    /// <summary>
    /// Static, so the "Link with length 0" error is logged only once across all links.
    /// </summary>
    private static bool wasLinkWithLengthZeroErrorReported;
    /// <summary>
    /// Index 0 is the "from" joint and index 1 the "to" joint; DetachJoints sets both to null.
    /// </summary>
    protected BridgeJoint[] _joints = new BridgeJoint[2];
    public int MaterialTileCount = 1;
    public float MaterialTileWorldLength = 1.0f;
    /// <summary>
    /// -1 means not yet checked, 0 means a normal link, 1 means both joints are free-hanging track
    /// joints. Reset to -1 by Init and OnSimulationEnabled.
    /// </summary>
    private int isExploitLink = -1;

    private static int _GlobalLinkInstantiateCount = 0;

    public bool IsInit
    {
        get
        {
            return _IsInit;
        }
    }

    public BridgeLinkType LinkType
    {
        get
        {
            return _linkType;
        }
    }

    public override bool isBatchable
    {
        get
        {
            return _isBatchable;
        }
    }

    public bool RequiresPhysics
    {
        get
        {
            // Only concrete links skip physics; every other type returns true.
            switch(_linkType)
            {
                case BridgeLinkType.CONCRETE:
                    return false;
            }

            return true;
        }
    }

    public override float GetMass()
    {
        return Mass;
    }

    public Vector2 GetVelocity()
    {
        // Mean of both joint velocities; needs both joints still attached.
        return (_joints[0].GetVelocity() + _joints[1].GetVelocity()) * 0.5f;
    }

    /// <summary>
    /// True without a controller; otherwise true only when the controller allows batching and the
    /// link is not concrete.
    /// </summary>
    private bool _GetIsBatchable()
    {
        if(!bridgeController)
        {
            return true;
        }

        if(bridgeController.batchableLinks && LinkType != BridgeLinkType.CONCRETE)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Order matters here. The batchable flag is set before _SetMaterial, which chooses the
    /// material by it. The joints are attached before the length vector and geometry read their
    /// positions. The vertex data is set up before _UpdateShaderParameters writes colors.
    /// </summary>
    public void Init(BridgeLinkType type, BridgeJoint jointFrom, BridgeJoint jointTo, BuildTrackMode trackMode, bool isBuildingUI)
    {
        IsBuildingUIElement = isBuildingUI;
        _linkType = type;
        _length = (jointFrom.GetCurrentPos() - jointTo.GetCurrentPos()).magnitude;
        // Mass grows linearly with rest length: a per-unit mass of 2 and a length of 3 give 6.
        Mass = bridgeController.GetMass(type) * _length;
        _isBatchable = _GetIsBatchable();

        if (jointFrom == null || jointTo == null) Debug.LogError("Null pointer joints");

        _joints[0] = jointFrom;
        _joints[1] = jointTo;

        jointFrom.AttachLink(this, 0);
        jointTo.AttachLink(this, 1);

        bridgeController.RegisterLink(this);

        IsTrack = (trackMode == BuildTrackMode.Track);
        _IsInit = true;
        // Forces the exploit check in _ComputeBreakFactor to run again for the new joints.
        isExploitLink = -1;

        _SetMaterial();

        // Seeds the cached length vector so GetLength is valid before the first physics step.
        _ComputeLengthVector();
        _UpdateGeometryTransform();

        if (_linkType == BridgeLinkType.CONCRETE)
        {
            _CreateConcreteParts();
        }

        if (isBatchable)
        {
            // MeshFilter.mesh returns a per-object mesh, so writing vertex colors here does not
            // affect other links sharing the asset.
            _mesh = GetComponent<MeshFilter>().mesh;

            BridgeLinkVertexData vertexData = bridgeController.GetLinkVertexData(LinkType, IsTrack, _mesh.vertices);

            _vertexColors = vertexData.color;
            _meshLocalPos = vertexData.localPos;

            // The 999 sentinel makes the first color comparison in _UpdateShaderParameters differ,
            // so the mesh colors get written at once.
            ResetVertexColor();
        }

        if(isBuildingUI)
        {
            bool canBuild = SingletonMonoBehaviour<LevelController>.Instance.CanBuildCurrentBuildingUI();
            // A building preview that cannot be built gets flagged and is drawn in the red invalid
            // color.
            isInvalid = !canBuild;
        }
        else
        {
            isInvalid = false;
        }

        _UpdateShaderParameters();

        // Intact links stay on the no-collision layer; Break turns collision on.
        EnableCollision(false);
    }

    public void ResetVertexColor()
    {
        // Sets every channel far outside the 0..1 range so the next _UpdateShaderParameters call
        // always rewrites the vertex colors.
        _currentVertexColor = new Color(999.0f, 999.0f, 999.0f, 999.0f);
    }

    /// <summary>
    /// Makes the current joint distance the new rest length; does nothing if either joint is
    /// missing.
    /// </summary>
    public void UpdateLength()
    {
        BridgeJoint jointFrom = _joints[0];
        BridgeJoint jointTo = _joints[1];

        if(jointFrom != null && jointTo != null)
        {
            _length = (jointFrom.GetCurrentPos() - jointTo.GetCurrentPos()).magnitude;
        }
    }

    public void OnSimulationEnabled()
    {
        isExploitLink = -1;
        ResetVertexColor();
    }

    public void OnSimulationDisabled()
    {
        ResetVertexColor();
    }

    /// <summary>
    /// Concrete links are drawn by their separate pieces and get no material here. Reading
    /// renderer.material after assigning it yields this renderer's own instance;
    /// _ScaleRenderObjUCoord then edits it, and _OnDestroy destroys it.
    /// </summary>
    void _SetMaterial()
    {
        if (LinkType == BridgeLinkType.CONCRETE) return;

        BridgeLinkMaterialSet materialSet = bridgeController.GetMaterialSet(LinkType, IsTrack);

        if(isBatchable)
        {
            firstMaterial = materialSet.VertexColor;
        }
        else
        {
            firstMaterial = materialSet.MaterialColor;
        }

        Renderer renderer = GetComponent<Renderer>();
        renderer.material = firstMaterial; // Material must be set before sharedMaterial can be retrieved.
        firstMaterial = renderer.material; // Copies the material from the prefab
    }

    /// <summary>
    /// Collision precision picks the "Link" or "Link_fast" layer; when collision is off or
    /// disabled, the link goes to "No_collision".
    /// </summary>
    public void EnableCollision(bool on)
    {
        if(on && bridgeController.linkCollisionPrecision != BridgeController.CollisionPrecision.disabled)
        {
            if(bridgeController.linkCollisionPrecision == BridgeController.CollisionPrecision.full)
            {
                gameObject.layer = LayerMask.NameToLayer("Link");
            }
            else
            {
                gameObject.layer = LayerMask.NameToLayer("Link_fast");
            }
        }
        else
        {
            gameObject.layer = LayerMask.NameToLayer("No_collision");
        }
    }

    protected override void Awake()
    {
        base.Awake();

        _GlobalLinkInstantiateCount++;

        _MyInstanceID = _GlobalLinkInstantiateCount;

        bridgeController = BridgeController.Instance;
        // Neutral scale until the first geometry update overwrites it.
        _geometryScaleX = 1.0f;
    }

    /// <summary>
    /// Only checks the controller; IsValid also requires Init to have run.
    /// </summary>
    public bool isValid
    {
        get
        {
            return bridgeController != null;
        }
    }

    /// <summary>
    /// Swapping materials would lose the piece's tiling, so the texture scale is copied over from
    /// the old material.
    /// </summary>
    protected void _SetHighlightedMaterialForConcretePart(GameObject go)
    {
        Vector2 originalTextureScale = go.GetComponent<Renderer>().material.mainTextureScale;
        go.GetComponent<Renderer>().material = Material_Highlighted;
        go.GetComponent<Renderer>().material.mainTextureScale = originalTextureScale;
    }

    /// <summary>
    /// Concrete links are highlighted through each existing child piece; other link types use the
    /// base behavior.
    /// </summary>
    override internal void _OnSelect()
    {
        if(_linkType == BridgeLinkType.CONCRETE)
        {
            if(_upperPart)
            {
                _SetHighlightedMaterialForConcretePart(_upperPart);
            }
            if(_lowerPart)
            {
                _SetHighlightedMaterialForConcretePart(_lowerPart);
            }
            if(_tunnelPart)
            {
                _SetHighlightedMaterialForConcretePart(_tunnelPart);
            }
        }
        else
        {
            base._OnSelect();
        }
    }

    /// <summary>
    /// Restores the materials captured in _InitConstructionElement; pieces that were never created
    /// are skipped.
    /// </summary>
    override internal void _OnDeselect()
    {
        if(_linkType == BridgeLinkType.CONCRETE)
        {
            if(_upperPart)
            {
                _upperPart.GetComponent<Renderer>().material = _upperPartInitialMaterial;
            }
            if(_lowerPart)
            {
                _lowerPart.GetComponent<Renderer>().material = _lowerPartInitialMaterial;
            }
            if (_tunnelPart)
            {
                _tunnelPart.GetComponent<Renderer>().material = _tunnelPartInitialMaterial;
            }
        }
        else
        {
            base._OnDeselect();
        }
    }

    /// <summary>
    /// Runs from Start. For concrete links it records each piece's shared material so _OnDeselect
    /// can restore it.
    /// </summary>
    override protected void _InitConstructionElement()
    {
        if(_linkType == BridgeLinkType.CONCRETE)
        {
            if (_upperPart)
            {
                _upperPartInitialMaterial = _upperPart.GetComponent<Renderer>().sharedMaterial;
            }
            if (_lowerPart)
            {
                _lowerPartInitialMaterial = _lowerPart.GetComponent<Renderer>().sharedMaterial;
            }
            if (_tunnelPart)
            {
                _tunnelPartInitialMaterial = _tunnelPart.GetComponent<Renderer>().sharedMaterial;
            }

            _InitConstructionElementFinished();
        }
        else
        {
            base._InitConstructionElement();
        }
    }

    /// <summary>
    /// Splits a concrete link into vertical pieces at posFrom.x, using original joint positions.
    /// Example from (0,-2) to (0,5): lower piece (0,-2)→(0,0), tunnel (0,0)→(0,3), upper piece
    /// (0,3)→(0,5). If posTo.y ≤ 0.01, only a lower piece spans the whole link. If posFrom.y ≥
    /// -0.01, there is no lower piece.
    /// </summary>
    void _CreateConcreteParts()
    {
        Vector2 posFrom = GetJoint(0).GetOriginalPos();
        Vector2 posTo = GetJoint(1).GetOriginalPos();

        if(posFrom.y < -0.01f)
        {
            _lowerPart = Instantiate(bridgeController.BridgeLinkPrefab_Concrete_Lower,
                BridgeController.CoordWorld(posFrom),
                Quaternion.identity);

            _SetConcreteCollider(_lowerPart);
        }
        if(posTo.y > 0.01f)
        {
            if(_lowerPart)
            {
                // When an upper part follows, the lower piece stops at y = 0.
                _UpdateGeometryTransform(_lowerPart.transform, posFrom, new Vector2(posFrom.x, 0), true);
                _lowerPart.transform.parent = _transform;
            }

            // The stack above the lower piece starts at posFrom.y, or at 0 if posFrom is below 0.
            Vector2 tunnelLowerPos = new Vector2(posFrom.x, Mathf.Max(posFrom.y, 0.0f));

            // Tunnel?
            if(posFrom.y <= 0.01f && posTo.y >= 3 - 0.01f)
            {
                _tunnelPart = Instantiate(bridgeController.BridgeLinkPrefab_Concrete_Tunnel,
                    BridgeController.CoordWorld(tunnelLowerPos),
                    Quaternion.identity);

                _SetConcreteCollider(_tunnelPart);
                _UpdateGeometryTransform(_tunnelPart.transform, tunnelLowerPos, new Vector2(posFrom.x, 3.0f), true);

                _tunnelPart.transform.parent = _transform;

                // Moves the start of the upper piece to the top of the tunnel.
                tunnelLowerPos.y += 3.0f;
            }

            // Example: from y=0 to y=3 gives a tunnel ending at 3; since 3 is not above 3.01, no
            // upper piece is made.
            if (posTo.y > 0.01f + tunnelLowerPos.y) // Else, tunnel is too high
            {
                _upperPart = Instantiate(bridgeController.BridgeLinkPrefab_Concrete_Upper,
                    BridgeController.CoordWorld(tunnelLowerPos),
                    Quaternion.identity);

                _SetConcreteCollider(_upperPart);
                _UpdateGeometryTransform(_upperPart.transform, tunnelLowerPos, posTo, true);

                _upperPart.transform.parent = _transform;
            }
        }
        else if(_lowerPart)
        {
            _UpdateGeometryTransform(_lowerPart.transform, posFrom, posTo, true);
            _lowerPart.transform.parent = _transform;
        }
    }

    /// <summary>
    /// Building-preview pieces keep their collider object but have it disabled.
    /// </summary>
    void _SetConcreteCollider(GameObject go)
    {
        if(IsBuildingUIElement && go.GetComponent<Collider>())
        {
            // Disable collider for ghost tool indicator
            go.GetComponent<Collider>().enabled = false;
        }
    }

    /// <summary>
    /// Saves original joint positions, not the simulated ones, and turns the IsTrack flag back into
    /// a BuildTrackMode.
    /// </summary>
    public BridgeLinkSaveData GetSaveData()
    {
        BridgeLinkSaveData saveData = new BridgeLinkSaveData
        {
            linkType = _linkType,
            posFrom = GetJoint(0).GetOriginalPos(),
            posTo = GetJoint(1).GetOriginalPos(),
            isTrack = IsTrack ? BuildTrackMode.Track : BuildTrackMode.NonTrack
        };

        return saveData;
    }
    
    /// <summary>
    /// _DoesOverlap only tests the first segment's endpoints against the second, so both orders are
    /// checked.
    /// </summary>
    public bool DoesOverlap(Vector2 posFrom, Vector2 posTo)
    {
        Vector2 linkPosFrom = GetJoint(0).GetOriginalPos();
        Vector2 linkPosTo = GetJoint(1).GetOriginalPos();

        return _DoesOverlap(linkPosFrom, linkPosTo, posFrom, posTo) || _DoesOverlap(posFrom, posTo, linkPosFrom, linkPosTo);
    }

    /// <summary>
    /// Sharing both endpoints means the two segments are the same, so it counts as overlap.
    /// Otherwise only near-parallel segments are tested: the angle is folded into 0..90, so 170°
    /// counts as 10°. An endpoint shared with the other segment is not tested.
    /// </summary>
    static bool _DoesOverlap(Vector2 linkPosFrom, Vector2 linkPosTo, Vector2 posFrom, Vector2 posTo)
    {
        // Check if it is an expansion
        bool connectsFrom = posFrom == linkPosFrom || posTo == linkPosFrom;
        bool connectsTo = posFrom == linkPosTo || posTo == linkPosTo;
        if(connectsFrom && connectsTo)
        {
            return true; // expand
        }

        // Check if link intersects new from or to joint

        Vector2 linkNormalVector = linkPosTo - linkPosFrom;
        Vector2 newNormalVector = posTo - posFrom;

        float angle = Vector2.Angle(linkNormalVector, newNormalVector);
        angle = Mathf.Min(angle, 180-angle);

        if (angle < BridgeController.Instance.MinOverlappingLinkAngle)
        {
            if (!connectsFrom && _IsPositionNearLink(linkPosFrom, posFrom, posTo)) return true;
            if (!connectsTo && _IsPositionNearLink(linkPosTo, posFrom, posTo)) return true;
        }
        return false;
    }

    /// <summary>
    /// Maps pos into segment space: column 0 is the segment, column 1 its perpendicular of equal
    /// length, and posFrom is the origin. x runs 0..1 along the segment, and |y| times the length
    /// is the distance. Example: segment (0,0)→(4,0), pos (2,0.5) gives x=0.5, y=-0.125, distance
    /// 0.5.
    /// </summary>
    static bool _IsPositionNearLink(Vector2 pos, Vector2 posFrom, Vector2 posTo)
    {
        // Transform link in unit matrix/link length
        Matrix4x4 unitTransform = Matrix4x4.identity;
        Vector2 normal = posTo - posFrom;
        unitTransform.SetColumn(0, normal);
        unitTransform.SetColumn(1, new Vector2(normal.y, -normal.x));
        unitTransform.SetColumn(3, posFrom);
        unitTransform[3, 3] = 1.0f;

        Matrix4x4 invTransform = unitTransform.inverse;

        Vector2 posTransformed = invTransform.MultiplyPoint3x4(pos);
        if(posTransformed.x < 0.0f || posTransformed.x > 1.0f)
        {
            return false;
        }

        float distToLink = Mathf.Abs(posTransformed.y) * normal.magnitude;

        return distToLink < BridgeController.Instance.MinOverlappingLinkJointDistance;
    }

    void Start()
    {
        _InitConstructionElement();
    }

    /// <summary>
    /// Concrete links need no per-frame work. Breaking and geometry updates also require Init and
    /// both joints.
    /// </summary>
    void Update()
    {
        if (!RequiresPhysics)
        {
            return;
        }

        if(IsBroken())
        {
            // Once broken, the link's own rigidbody moves it, so its speed is capped here.
            BridgeController.LimitVelocity(_rigidbody);
        }

        if(IsInit && _joints[0] != null && _joints[1] != null) // Joints are not short-lived since they are destroyed by their UI Element or when the bridge is destroyed
        {
            // Check for overstress
            if(GetBreakFactor() > 1.0f)
            {
                Break();
            }
            else
            {
                _UpdateGeometryTransform();
            }
        }

        _UpdateShaderParameters();
    }

    /// <summary>
    /// World-space frame at joint 0 with unit axes. The cross product of (x,y,0) with (0,0,1) is
    /// (y,-x,0), the same perpendicular as in _GetLocalUnitMatrix.
    /// </summary>
    Matrix4x4 _GetLocalWorldUnitMatrix()
    {
        Matrix4x4 localToWorldMat = Matrix4x4.identity;
        Vector3 dir = BridgeController.CoordWorld(GetLengthVector());
        dir.Normalize();

        localToWorldMat.SetColumn(0, dir);
        localToWorldMat.SetColumn(1, Vector3.Cross(dir, new Vector3(0.0f, 0.0f, 1.0f)));
        localToWorldMat.SetColumn(2, new Vector3(0.0f, 0.0f, 1.0f));
        localToWorldMat.SetColumn(3, BridgeController.CoordWorld(GetJoint(0).GetCurrentPos()));
        localToWorldMat[3, 3] = 1.0f;

        return localToWorldMat;
    }

    /// <summary>
    /// The same frame in 2D link coordinates, used to turn points into along/across distances.
    /// </summary>
    Matrix4x4 _GetLocalUnitMatrix()
    {
        Matrix4x4 localToWorldMat = Matrix4x4.identity;
        Vector2 dir = GetLengthVector();
        dir.Normalize();

        localToWorldMat.SetColumn(0, dir);
        localToWorldMat.SetColumn(1, new Vector2(dir.y, -dir.x));
        localToWorldMat.SetColumn(3, GetJoint(0).GetCurrentPos());
        localToWorldMat[3, 3] = 1.0f;

        return localToWorldMat;
    }

    /// <summary>
    /// Returns x as the distance along the link from joint 0 and y as the signed perpendicular
    /// distance, both in link units because the axes are normalized.
    /// </summary>
    Vector2 TransformToLocalCoords(Vector2 v)
    {
        Matrix4x4 worldToLocalMat = _GetLocalUnitMatrix().inverse;

        return worldToLocalMat.MultiplyPoint3x4(v);
    }

    /// <summary>
    /// Refreshes the smoothed break factors. A broken link gets gravity and may be removed from the
    /// pool. An intact track link applies contact forces between vehicle wheels and the link.
    /// </summary>
    public void PhysicsUpdate()
    {
        _UpdateLastBreakFactor();

        // Collapsed
        if (IsBroken())
        {
            Vector2 gravity = bridgeController.GetGravityAcceleration();

            // The real gravity depends on the link mass and not just the joint mass
            Vector2 gravityForce = gravity * Mass;
            _rigidbody.AddForce(BridgeController.CoordWorld(gravityForce));

            // Clean up after a while
            if(Time.fixedTime - _brokenAtTime > 2.5f)
            {
                if(bridgeController.linkCollisionPrecision == BridgeController.CollisionPrecision.disabled)
                {
                    ObjectPoolController.Destroy(gameObject);
                    return;
                }
            }
        }

        if (IsTrack && !IsBroken())
        {
            // Calculate transform matrices
            Matrix4x4 localToWorldMat = _GetLocalWorldUnitMatrix();
            Matrix4x4 worldToLocalMat = localToWorldMat.inverse;

            // Wheels are looked up by tag on every call; tagged objects without a VehicleWheel are
            // skipped.
            GameObject[] wheelObjs = GameObject.FindGameObjectsWithTag("VehicleWheel");
            float linkLength = GetLength();
            Vector2 normal = localToWorldMat.GetColumn(1);
            int numWheels = 0;
            Vector2 linkVelocity = GetVelocity();
            foreach (GameObject wheelObj in wheelObjs)
            {
                numWheels++;
                VehicleWheel wheel = wheelObj.GetComponent<VehicleWheel>();
                if (wheel == null)
                {
                    continue;
                }

                Vector3 localWheelCoord = worldToLocalMat.MultiplyPoint3x4(wheelObj.transform.position);
                // After halving, x is compared with the link length in link units; the same factor
                // 2 appears in the geometry x scale.
                localWheelCoord /= 2.0f; // Normalize

                // Only wheels whose projection falls within the link span, from joint 0 to
                // GetLength, are handled.
                if(localWheelCoord.x >= 0.0f && localWheelCoord.x <= linkLength)
                {
                    // Wheel contact

                    float effectForce = wheel.GetForce(Mathf.Abs(localWheelCoord.y));

                    if (effectForce > 0.0f)
                    {
                        Vector2 velocityDiff = (Vector2)wheelObj.GetComponent<Rigidbody>().velocity - linkVelocity;
                        float dotV = Vector2.Dot(velocityDiff, normal); // Velocity in normal direction (wheel - link)
                        Vector3 normalSuspensionForce = normal * dotV;

                        // Damps the wheel's velocity relative to the link along the normal, scaled
                        // by the controller's suspension friction.
                        normalSuspensionForce *= -bridgeController.wheelSuspensionFriction;

                        wheel.HasGroundContact = true;

                        // Normalize force direction
                        effectForce *= Mathf.Sign(localWheelCoord.y);
                        Vector3 forceAcrossTruckDirection = localToWorldMat.GetColumn(1) * effectForce * 2.0f; // Vector across the truck!
                        float wheelMassPortion = wheel.GetWheelMassPortion();
                        Vector3 totalForce = (forceAcrossTruckDirection + normalSuspensionForce) * wheelMassPortion;
                        wheel.GetComponent<Rigidbody>().AddForce(totalForce);

                        // Force against anchor points of link
                        float portionRight = localWheelCoord.x / linkLength;
                        Vector3 anchorForce = forceAcrossTruckDirection * (-wheel.GetVehicleGameMassPerWheel());
                        Vector3 anchor0 = anchorForce * portionRight;
                        Vector3 anchor1 = anchorForce * (1.0f - portionRight);

                        GetJoint(0).AddForce_world(anchor1);
                        GetJoint(1).AddForce_world(anchor0);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Refits the main transform to the current joint positions. Only non-concrete links are
    /// scaled. The resulting x scale is kept for the cable shader parameters.
    /// </summary>
    protected void _UpdateGeometryTransform()
    {
        Vector2 posFrom = GetJoint(0).GetCurrentPos();
        Vector2 posTo = GetJoint(1).GetCurrentPos();

        _UpdateGeometryTransform(_transform, posFrom, posTo, LinkType != BridgeLinkType.CONCRETE);

        _geometryScaleX = _transform.localScale.x;
    }

    /// <summary>
    /// Always records scaleU for the batched color encoding. Non-batched renderers write it into
    /// each material, using the stored firstMaterial instance for slot 0.
    /// </summary>
    protected void _ScaleRenderObjUCoord(Renderer renderObj, float scaleU)
    {
        _textureScaleU = scaleU;

        if (isBatchable)
        {
            return;
        }

        Material[] materials = renderObj.materials;
        for (int i = 0; i < materials.Length; i++)
        {
            Material mat = materials[i];
            if (i == 0 && firstMaterial)
            {
                _ScaleMaterialUCoord(firstMaterial, scaleU);
            }
            else
            {
                _ScaleMaterialUCoord(mat, scaleU);
            }
        }
    }

    protected void _ScaleMaterialUCoord(Material material, float scaleU)
    {
        Vector2 scale = material.mainTextureScale;
        scale.x = scaleU;
        material.mainTextureScale = scale;
    }

    /// <summary>
    /// The main transform skips moves under 0.01 on both ends, while concrete pieces always update.
    /// Lengths above 2 are rounded for texture tiling only: 3.4 becomes 3, giving scaleU 3 with
    /// tile length 1 and count 1. The x scale uses the unrounded length times 2.
    /// </summary>
    protected void _UpdateGeometryTransform(Transform geometryObj, Vector2 from, Vector2 to, bool setScale)
    { 
        float epsilon = 0.01f;
        bool isLink = geometryObj == _transform; // Not a concrete fragment
        if (isLink)
        {
            if (Vector2.Distance(from, _lastGeometryUpdatePosFrom) < epsilon &&
                Vector2.Distance(to, _lastGeometryUpdatePosTo) < epsilon)
            {
                return;
            }
        }
        _lastGeometryUpdatePosFrom = from;
        _lastGeometryUpdatePosTo = to;

        Vector2 normalVector = to - from;
        float length = normalVector.magnitude;

        if (length > 2) // linkAtlas: there seems to be a problem with rounding (indentity in canvas)
        {
            length = Mathf.Round(length);
        }

        float scaleU = length / (MaterialTileWorldLength * MaterialTileCount);
        _ScaleRenderObjUCoord(geometryObj.gameObject.GetComponent<Renderer>(), scaleU);

        Vector3 coord = BridgeController.CoordWorld(from);
        // Keeps the object's existing depth; only x and y come from the link position.
        coord.z = geometryObj.localPosition.z;
        geometryObj.localPosition = coord;
        if (setScale)
        {
            geometryObj.localScale = new Vector3(normalVector.magnitude * 2.0f, geometryObj.localScale.y, geometryObj.localScale.z);
        }

        float angle = Mathf.Atan2(normalVector.y, normalVector.x);
        // The rotation comes from the direction angle, applied negated around z.
        geometryObj.localRotation = Quaternion.Euler(0.0f, 0.0f, Mathf.Rad2Deg * -angle);
    }

    public bool IsBroken()
    {
        return _isBroken;
    }

    /// <summary>
    /// Color priority is stress (when shown and intact), then red for invalid previews, then fully
    /// transparent. Batched links encode the color and shader inputs in vertex colors. Non-batched
    /// links set material properties instead.
    /// </summary>
    void _UpdateShaderParameters()
    {
        Color stressColor;

        bool isShowStress = bridgeController && bridgeController.GetShowStress();
        if (isShowStress && !IsBroken())
        {
            stressColor = _GetStressColor();
            if(stressColor.a == 0.0f)
            {
                // While stress is shown, alpha is never exactly 0.
                stressColor.a = 1.0f / 255.0f;
            }
        }
        else if (isInvalid)
        {
            stressColor = new Color(0.8f, 0, 0, 1);
        }
        else
        {
            stressColor = new Color(0, 0, 0, 0);
        }

        if (isBatchable)
        {
            if (LinkType == BridgeLinkType.CABLE)
            {
                // Green carries twice the sag radius divided by 10.
                stressColor.g = _ComputeParabolaStrength() * 2.0f / 10.0f;
                stressColor.b = _geometryScaleX / 50.0f; // We have no UV coordinate we can encode scaleX into. So we encode scaleX into the geometry scale vector
            }
            else
            {
                stressColor.b = _textureScaleU / 10.0f; // We have no UV coordinate we can encode scaleU into, so we use the blue channel. Since scaleU is discretized in 1/10, we normalize by 10.
            }

            bool vertexColorNeedsUpdate = false;
            // The mesh is rewritten only when alpha changes by more than 0.05, or, for cables,
            // when green changes by at least 1/256.
            if (Mathf.Abs(_currentVertexColor.a - stressColor.a) > 0.05f)
            {
                vertexColorNeedsUpdate = true;
            }
            else if (LinkType == BridgeLinkType.CABLE && Mathf.Abs(_currentVertexColor.g - stressColor.g) >= 1.0f / 256.0f) // How many shades of color can a typical monitor display? I will use 256 for now
            {
                vertexColorNeedsUpdate = true;
            }

            if (vertexColorNeedsUpdate)
            {
                _currentVertexColor = stressColor;
                for (int i = 0; i < _mesh.vertices.Length; i++)
                {
                    _vertexColors[i] = stressColor;
                    if (LinkType == BridgeLinkType.CABLE)
                    {
                        // Cable vertices replace blue with their stored value from _meshLocalPos.
                        _vertexColors[i].b = _meshLocalPos[i]; // encode LocalPos.x in blue channel
                    }
                }
                _mesh.colors = _vertexColors;
            }
        }

        if (isBatchable)
        {
            return;
        }

        Material mat = gameObject.GetComponent<Renderer>().material;
        if (mat)
        {
            mat.SetColor("_LerpColor", stressColor);
            mat.SetFloat("_LerpFactor", stressColor.a);
            if (LinkType == BridgeLinkType.CABLE)
            {
                // Encode parameters for bending shader
                mat.SetFloat("_ScaleX", _geometryScaleX);
                // The shader gets twice the sag radius; the batched path encodes the same value in
                // green.
                mat.SetFloat("_ParabolaRadius", _ComputeParabolaStrength() * 2.0f);
            }
        }
        else
        {
            Debug.LogError("Link Prefab has no material");
        }
    }

    /// <summary>
    /// Sag only exists while the game is simulating and the link is intact. It is half of the
    /// shortening: rest 5 and current 4.6 give 0.2. A stretched link gives 0.
    /// </summary>
    float _ComputeParabolaStrength()
    {
        if (IsBroken() || SingletonMonoBehaviour<Ingame>.Instance.currentState != Ingame.State.Simulate)
        {
            return 0.0f;
        }
        float l0 = _length;
        float l1 = GetLength();
        float diff = l0 - l1;

        if (diff > 0.0f)
        {
            return diff * 0.5f; // 2*r = diff  <=>  r = diff * 0.5f
        }
        else
        {
            return 0.0f;
        }
    }

    /// <summary>
    /// Returns the object to the pool, then unregisters it and destroys its material instance.
    /// </summary>
    public void Destroy()
    {
        ObjectPoolController.Destroy(gameObject);
        _OnDestroy();
    }

    public bool IsValid()
    {
        return bridgeController != null && _IsInit;
    }

    /// <summary>
    /// Clearing the controller makes isValid and IsValid false and skips unregistering on a second
    /// call.
    /// </summary>
    protected void _OnDestroy()
    {
        if (bridgeController != null)
        {
            bridgeController.UnregisterLink(this);
        }
        bridgeController = null;

        // Destroy material
        if (firstMaterial)
        {
            UnityEngine.Object.Destroy(firstMaterial);
        }
    }

    void OnDestroy()
    {
        _OnDestroy();
    }

    /// <summary>
    /// The velocity is read from the joints before DetachJoints clears them. The random spin around
    /// z grows with length squared: length 2 gives a range of ±8. The break time starts the 2.5 s
    /// cleanup timer in PhysicsUpdate.
    /// </summary>
    public void Break()
    {
        AudioController.Play("LinkBreak", _transform);

        // Release joints
        if (RequiresPhysics)
        {
            EnableRigidbody(true);
        }
        _rigidbody.velocity = BridgeController.CoordWorld((GetJoint(0).GetVelocity() + GetJoint(1).GetVelocity()) * 0.5f);

        DetachJoints();
        EnableCollision(true);

        // This could be better using length dependent parameters as in the publication
        float torqueX = 0.2f;
        float torqueZ = 2.0f * _length * _length;
        _rigidbody.AddTorque(new Vector3(UnityEngine.Random.Range(-torqueX, torqueX), UnityEngine.Random.Range(-torqueX, torqueX), UnityEngine.Random.Range(-torqueZ, torqueZ)), ForceMode.Impulse);

        _isBroken = true;
        _brokenAtTime = Time.fixedTime;

        // Notify
        bridgeController._NotifyBridgeLinkBroken();
    }

    /// <summary>
    /// Each joint is told to drop this link before its slot is cleared; missing joints are skipped.
    /// </summary>
    public void DetachJoints()
    {
        for (int i = 0; i < 2; i++)
        {
            BridgeJoint joint = _joints[i];
            if (joint)
            {
                joint.DetachLink(this);
            }
            _joints[i] = null;
        }
    }

    public BridgeJoint GetJoint(int index)
    {
        return _joints[index];
    }

    public Vector2 GetJointPosition(int index)
    {
        return _joints[index].GetCurrentPos();
    }

    /// <summary>
    /// Recomputes at most once per fixed time stamp; later calls in the same step return the cached
    /// vector.
    /// </summary>
    public Vector2 GetLengthVector()
    {
        if(_lastLengthVectorUpdateTime != Time.fixedTime)
        {
            _ComputeLengthVector();
        }

        return _currentLengthVector;
    }

    void _ComputeLengthVector()
    {
        _currentLengthVector = GetJointPosition(1) - GetJointPosition(0);
        _lastLengthVectorUpdateTime = Time.fixedTime;
    }
    
    /// <summary>
    /// Reads the cached vector without refreshing it, so it can lag by one step. A broken link
    /// returns its rest length.
    /// </summary>
    public float GetLength()
    {
        if(IsBroken())
        {
            return _length;
        }
        return _currentLengthVector.magnitude;
    }

    /// <summary>
    /// The force is computed once per fixed step. Joint 0 gets the negated vector and joint 1 the
    /// vector as computed. Any other joint logs an error and gets zero.
    /// </summary>
    public Vector2 GetForce(BridgeJoint joint)
    {
        if (_lastForceUpdateTime < Time.fixedTime)
        {
            _lastForce = _ComputeForce();
            _lastForceUpdateTime = Time.fixedTime;
        }

        int i = _GetJointIndex(joint);
        if(i < 0)
        {
            Debug.LogError("invalid joint in GetForce");
            return new Vector2(0.0f, 0.0f);
        }

        return (i == 0 ? -_lastForce : _lastForce);

    }

    /// <summary>
    /// Scales the unit vector from joint 0 to joint 1 by the controller's force for the rest and
    /// current lengths. A broken or zero-length link gives zero force.
    /// </summary>
    Vector2 _ComputeForce()
    {
        if(IsBroken())
        {
            return new Vector2(0.0f, 0.0f);
        }
        Vector2 lengthVec = GetLengthVector();
        float lengthVecMag = lengthVec.magnitude;
        if (lengthVecMag == 0.0f)
        {
            if (_linkType != BridgeLinkType.CABLE && !wasLinkWithLengthZeroErrorReported)
            {
                Debug.LogError("Link with length 0");
                wasLinkWithLengthZeroErrorReported = true;
            }
            return Vector2.zero;
        }

        float computedForce = bridgeController.ComputeLinkForce(_linkType, _length, lengthVecMag);

        Vector2 force = (lengthVec / lengthVecMag) * computedForce;

        return force;
    }

    int _GetJointIndex(BridgeJoint joint)
    {
        if(joint == _joints[0])
        {
            return 0;
        }

        if(joint == _joints[1])
        {
            return 1;
        }

        return -1;
    }

    public float GetBreakFactor()
    {
        return _lastBreakFactor;
    }

    /// <summary>
    /// The first call only classifies the link; the 0.7 reduction applies from the next call on.
    /// Example: force 700 with break force 1000 gives 0.7, and 1.0 for a marked link. Joint 0's
    /// force is used since both ends have the same magnitude.
    /// </summary>
    float _ComputeBreakFactor()
    {
        BridgeJoint joint = GetJoint(0);
        if(joint == null)
        {
            return 0.0f;
        }
        float breakFactor = 1.0f;

        if (isExploitLink == -1)
        {
            // Try to find out wether this is an exploit link and mark for further updates to avoid high computational effort
            isExploitLink = 0;

            BridgeJoint joint1 = GetJoint(1);
            if (joint1 != null && joint.isFreeHangingTrackJoint() && joint1.isFreeHangingTrackJoint())
            {
                isExploitLink = 1;
            }
        }
        else if(isExploitLink == 1)
        {
            // To prevent this exploit we let links between 2 free hanging track joints break earlier, so that a "hanging" bridge can't stay alive
            breakFactor = 0.7f;
        }

        return GetForce(joint).magnitude / (bridgeController.GetBreakForce(_linkType) * breakFactor);
    }

    Color _ComputeStressColor(float breakFactor)
    {
        // The hue saturates at factor 1, but alpha comes from the controller curve at the
        // unsmoothed-clamped factor, so it can differ above 1.
        float stressClamped = Mathf.Min(breakFactor, 1.0f);
        Color min = bridgeController.stressColorMin;
        Color max = bridgeController.stressColorMax;
        Color col = Color.Lerp(min, max, stressClamped);
        col.a = Mathf.Clamp01(bridgeController.stressColorAlpha.Evaluate(breakFactor));

        return col;
    }

    void _UpdateLastBreakFactor()
    {
        if (bridgeController.isSimulationRunning)
        {
            float newFactor = _ComputeBreakFactor();
            float smoothFactor = BridgeController.Instance.LinkForceSmoothFactor;
            float smoothFactorColor = BridgeController.Instance.LinkForceSmoothFactorColor;
            // Exponential smoothing: with smoothing 3, a previous 0 and new values of 1 give 0.25,
            // then 0.4375. When the simulation is not running, both values reset to 0.
            _lastBreakFactor = (_lastBreakFactor * smoothFactor + newFactor) / (smoothFactor + 1.0f);
            _lastBreakFactorColor = (_lastBreakFactorColor * smoothFactorColor + newFactor) / (smoothFactorColor + 1.0f);
        }
        else
        {
            _lastBreakFactor = 0.0f;
            _lastBreakFactorColor = 0.0f;
        }
    }

    Color _GetStressColor()
    {
        return _ComputeStressColor(_lastBreakFactorColor);
    }

    internal int GetCosts()
    {
        float costsPerMeter = 0;
        switch (LinkType)
        {
            case BridgeLinkType.WOOD:
                costsPerMeter = bridgeController.Wood_Costs; break;
            case BridgeLinkType.STEEL:
                costsPerMeter = bridgeController.Steel_Costs; break;
            case BridgeLinkType.CABLE:
                costsPerMeter = bridgeController.Cable_Costs; break;
            case BridgeLinkType.CONCRETE:
                costsPerMeter = bridgeController.Concrete_Costs; break;
        }

        // The +1 assures that not rounded 0.0 becomes 0.X
        int costs = Mathf.RoundToInt(costsPerMeter * (_length + 1)) / 50 * 50;
        return costs;
    }

    public bool IsPositionBlocked(Vector2 pos, float radius)
    {
        Vector2 localCoord = TransformToLocalCoords(pos);
        float tolerance = 0.01f;
        // The position is blocked if it lies along the link within a 0.01 margin and within radius
        // plus 0.01 of its axis.
        if(localCoord.x >= -tolerance && localCoord.x < GetLength() + tolerance && Mathf.Abs(localCoord.y) <= radius + tolerance)
        {
            return true;
        }
        return false;
    }

    private void OnCollisionEnter()
    {
        BridgeController.Instance.PlayCollisionSound(this, "LinkCollision");
    }

    /// <summary>
    /// Compares current joint positions with the saved endpoints in either order, using the
    /// controller's position tolerance.
    /// </summary>
    internal bool Approximates(BridgeLinkSaveData linkSaveData)
    {
        Vector2 jointPos0 = GetJoint(0).GetCurrentPos();
        Vector2 jointPos1 = GetJoint(1).GetCurrentPos();
        Vector2 linkPos0 = linkSaveData.posFrom;
        Vector2 linkPos1 = linkSaveData.posTo;

        if ((BridgeController.AreJointPositionsTheSame(jointPos0, linkPos0) &&
            BridgeController.AreJointPositionsTheSame(jointPos1, linkPos1))
            ||
            (BridgeController.AreJointPositionsTheSame(jointPos0, linkPos1) &&
            BridgeController.AreJointPositionsTheSame(jointPos1, linkPos0))
            )
        {
            return true;
        }

        return false;
    }
}
