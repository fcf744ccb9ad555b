/*
 * Reads the mouse each frame, but only while the bridge is being edited and no lock is held.
 * Screen positions become construction-plane coordinates by a raycast against the plane's
 * collider, and are then snapped to the plane's grid. A drag records a snapped start and end and
 * the raw press position. On release, a start equal to the end counts as a tap and removes a link
 * near the press; otherwise BridgeController builds links between the two points. Taking a lock or
 * leaving the edit state cancels the drag, deselects the joint and hides the preview.
 */
using UnityEngine;

/// <summary>
/// The pointer on the construction plane in the edit state: a press starts a link at the grid point (or the selected
/// joint) under the pointer, dragging shows the link, releasing builds it. A tap on a link removes it.
/// </summary>
[AddComponentMenu("TordeRel/Bridge/Input/GameInputController")]
public class GameInputController : MonoBehaviour
{
    public Camera viewCamera;

    [Tooltip("Radius around a joint, in centimeters on the screen, in which a long press selects it")]
    public float longPressSelectionRadius = 0.5f;

    [Tooltip("Radius around a tap, in plane units, in which a link is removed")]
    public float removeLinkRadius = 0.25f;

    private ConstructionPlane _constructionPlane;
    private JointSelector _jointSelector;
    private BridgeJoint _selectedJoint;
    private bool _isDragging;
    private Vector2 _dragStart;
    private Vector2 _dragEnd;
    private Vector2 _pressPosition;
    /// <summary>
    /// This is a count rather than a flag, so each LockInput needs its own UnlockInput; extra
    /// unlocks stop at zero.
    /// </summary>
    private int _inputLockCount;

    public bool isInputLocked
    {
        get { return _inputLockCount > 0; }
    }

    void Start()
    {
        if (viewCamera == null)
        {
            viewCamera = Camera.main;
        }
        _constructionPlane = FindObjectOfType(typeof(ConstructionPlane)) as ConstructionPlane;
        _jointSelector = FindObjectOfType(typeof(JointSelector)) as JointSelector;
    }

    public void LockInput()
    {
        _inputLockCount++;
        // A drag under way when the lock arrives is dropped at once, so its preview does not stay
        // on screen.
        _CancelDrag();
    }

    public void UnlockInput()
    {
        if (_inputLockCount > 0)
        {
            _inputLockCount--;
        }
    }

    public bool GetPlanePosition(Vector2 screenPosition, out Vector2 positionInPlane)
    {
        positionInPlane = Vector2.zero;
        if (_constructionPlane == null || viewCamera == null)
        {
            return false;
        }

        Collider planeCollider = _constructionPlane.GetCollider();
        RaycastHit hit;
        // The ray is tested only against the plane's own collider, so other colliders between the
        // camera and the plane do not block it.
        if (planeCollider == null || !planeCollider.Raycast(viewCamera.ScreenPointToRay(screenPosition), out hit, Mathf.Infinity))
        {
            return false;
        }
        positionInPlane = BridgeController.CoordPlane(hit.point);
        return true;
    }

    public bool IsJointInsideLongPressScreenSelectionRadius(Vector2 jointPosition, Vector2 positionInPlane)
    {
        // The selection radius is given on the screen: measure it on the plane at the screen's centre.
        float radiusInPixels = ScreenDimension.GetDotsPerCentimeter() * longPressSelectionRadius;
        Vector2 centre = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
        Vector2 centreInPlane;
        Vector2 offsetInPlane;
        if (!GetPlanePosition(centre, out centreInPlane) ||
            !GetPlanePosition(centre + new Vector2(radiusInPixels, 0.0f), out offsetInPlane))
        {
            return false;
        }
        // If either ray misses the plane the joint does not count. Example: at 40 dots per
        // centimetre and a radius of 0.5, the offset is 20 pixels; if that lands 0.4 plane units
        // from the centre, joints within 0.4 units of the press qualify.
        return (jointPosition - positionInPlane).magnitude <= (offsetInPlane - centreInPlane).magnitude;
    }

    void Update()
    {
        // This runs every frame while editing is blocked; _CancelDrag returns early when no drag
        // is active.
        if (isInputLocked || !_IsEditing())
        {
            _CancelDrag();
            return;
        }

        Vector2 screenPosition = Input.mousePosition;
        // A press starts a drag, holding the button updates it, and the first frame without the
        // button ends it. A press that _BeginDrag rejects leaves _isDragging false, so the other
        // two branches stay idle.
        if (Input.GetMouseButtonDown(0))
        {
            _BeginDrag(screenPosition);
        }
        else if (_isDragging && Input.GetMouseButton(0))
        {
            _UpdateDrag(screenPosition);
        }
        else if (_isDragging)
        {
            _EndDrag();
        }
    }

    bool _IsEditing()
    {
        return BridgeController.DoesInstanceExist() && !BridgeController.Instance.isSimulationRunning &&
               (!Ingame.DoesInstanceExist() || Ingame.Instance.currentState == Ingame.State.Edit);
    }

    void _BeginDrag(Vector2 screenPosition)
    {
        Vector2 positionInPlane;
        if (_IsPointerOverWidget() || !GetPlanePosition(screenPosition, out positionInPlane))
        {
            return;
        }

        _isDragging = true;
        _pressPosition = positionInPlane;
        _dragStart = _SnapToGrid(positionInPlane);
        if (_jointSelector != null && _jointSelector.TryToSelectJoint(screenPosition, out _selectedJoint))
        {
            // When a joint is picked, the link starts at that joint's exact position instead of
            // the snapped grid point.
            _dragStart = _selectedJoint.GetOriginalPos();
            _selectedJoint.Select();
        }
        else
        {
            _selectedJoint = null;
        }
        _dragEnd = _dragStart;
    }

    void _UpdateDrag(Vector2 screenPosition)
    {
        Vector2 positionInPlane;
        if (!GetPlanePosition(screenPosition, out positionInPlane))
        {
            // If the pointer is off the plane, the last end point and the preview are kept.
            return;
        }

        BridgeController bridgeController = BridgeController.Instance;
        _dragEnd = _SnapToGrid(positionInPlane);
        Vector2 drag = _dragEnd - _dragStart;
        // Only the preview is clamped; _dragEnd keeps the full length for BuildLinks. Example:
        // with a maximum of 2, a drag of (3, 4), length 5, is shown as (1.2, 1.6) before snapping.
        if (drag.magnitude > bridgeController.MaximumLinkLength)
        {
            // The link shown is the first of those the release builds.
            drag = drag.normalized * bridgeController.MaximumLinkLength;
        }
        bridgeController.ShowBuildingUI(_dragStart, _SnapToGrid(_dragStart + drag));
    }

    void _EndDrag()
    {
        BridgeController bridgeController = BridgeController.Instance;
        // Cancelling hides the preview and deselects the joint, but it leaves the drag points as
        // they are, so the code below can still use them.
        _CancelDrag();

        if (BridgeController.AreJointPositionsTheSame(_dragStart, _dragEnd))
        {
            // The unsnapped press position is used, so the link removed is the one near where the
            // pointer actually was, not near the grid point.
            if (bridgeController.RemoveLinkAt(_pressPosition, removeLinkRadius))
            {
                AudioController.Play("RemoveLink");
            }
        }
        else if (bridgeController.BuildLinks(_dragStart, _dragEnd) > 0)
        {
            AudioController.Play("BuildLink");
        }
        else
        {
            AudioController.Play("BuildError");
        }
    }

    void _CancelDrag()
    {
        if (!_isDragging)
        {
            return;
        }
        _isDragging = false;
        // Unity's bool conversion is also false for a joint that has been destroyed, so Deselect
        // is not called on one.
        if (_selectedJoint)
        {
            _selectedJoint.Deselect();
        }
        _selectedJoint = null;
        if (BridgeController.DoesInstanceExist())
        {
            BridgeController.Instance.HideBuildingUI();
        }
    }

    Vector2 _SnapToGrid(Vector2 positionInPlane)
    {
        float interval = _constructionPlane.GetRoundingInterval();
        // Example: with an interval of 0.5, (1.3, 2.74) becomes (1.5, 2.5), since 2.6 rounds to 3
        // and 5.48 rounds to 5.
        return new Vector2(Mathf.Round(positionInPlane.x / interval) * interval, Mathf.Round(positionInPlane.y / interval) * interval);
    }

    bool _IsPointerOverWidget()
    {
        foreach (PointableWidget widget in FindObjectsOfType(typeof(PointableWidget)))
        {
            // A widget not yet checked this frame is checked now, so the answer holds whatever
            // order the Update calls run in.
            if (!widget.WasAlreadyUpdatedThisFrame())
            {
                widget.CheckPointerOverWidget();
            }
            if (widget.isOver)
            {
                return true;
            }
        }
        return false;
    }
}
