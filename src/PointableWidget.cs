/*
 * Tracks whether the mouse or a touch is over this object's collider by raycasting from a view
 * camera, either every frame or when a caller asks. Start picks a camera if none is assigned and
 * records a mouse-position baseline. CheckPointerOverWidget then refreshes isOver, fingerId and
 * pointerWasOnWidgetAtStart, which other components read. The static currentMousePos is shared by
 * every instance and is what isMouse and hasMouseMovedSinceStart compare against. On platforms not
 * reported as having a mouse, mouse input is therefore chosen only after the pointer moves or a
 * button is used.
 */
using System;
using UnityEngine;

[AddComponentMenu("TordeRel/GUI/Widgets/PointableWidget")]
public class PointableWidget : MonoBehaviour
{
    /// <summary>
    /// Baseline shared by all widgets; it is set by each Start and moved to the current mouse
    /// position whenever a touch is present.
    /// </summary>
    public static Vector3 currentMousePos = Vector3.zero;

    public bool isDebugLogging;

    public Camera viewCamera;

    public bool isAutomaticallyUpdating = true;

    /// <summary>
    /// -1 never equals Time.frameCount, so WasAlreadyUpdatedThisFrame stays false until the first
    /// check.
    /// </summary>
    private int _lastUpdatedFrameCount = -1;

    public bool isOver
    {
        get;
        private set;
    }

    /// <summary>
    /// Captured on the frame a press begins (mouse button 0 down, or a touch in Began phase) and
    /// kept until the next press, so a press that started on the widget can be told apart from one
    /// dragged onto it.
    /// </summary>
    public bool pointerWasOnWidgetAtStart
    {
        get;
        private set;
    }

    /// <summary>
    /// Stays -1 when no touch is over the widget and whenever the mouse path is used.
    /// </summary>
    public int fingerId
    {
        get;
        private set;
    }

    private void Start()
    {
        // Lookup order is the nearest ancestor's child named "Camera", then the object tagged
        // "GUICamera", then Camera.main; a camera assigned beforehand, e.g. by
        // Widget.InitializePointableWidgets, skips the search.
        if (viewCamera == null)
        {
            viewCamera = FindCamera(transform);
            if (viewCamera == null)
            {
                GameObject guicamera = null;
                // GameObject.FindWithTag throws when the tag is not defined in the project; the
                // exception is swallowed so the search falls through to Camera.main.
                try
                {
                    guicamera = GameObject.FindWithTag("GUICamera");
                }
                catch (Exception)
                {
                }

                if (guicamera != null)
                {
                    viewCamera = guicamera.GetComponent<Camera>();
                }

                if (viewCamera == null)
                {
                    viewCamera = Camera.main;
                }

                if (viewCamera == null)
                {
                    Debug.LogError("Camera.main == null");
                }
            }
        }

        currentMousePos = Input.mousePosition;
    }

    private void Update()
    {
        // With this off, a caller must call CheckPointerOverWidget itself and can use
        // WasAlreadyUpdatedThisFrame to avoid checking twice in one frame.
        if (isAutomaticallyUpdating)
        {
            CheckPointerOverWidget();
        }
    }

    public bool WasAlreadyUpdatedThisFrame()
    {
        return _lastUpdatedFrameCount == Time.frameCount;
    }

    public void CheckPointerOverWidget()
    {
        // Stamped before any early return, so even a call without a camera counts as this frame's
        // update.
        _lastUpdatedFrameCount = Time.frameCount;

        try
        {
            if (viewCamera == null)
            {
                return;
            }

            if (GetComponent<Collider>() != null)
            {
                // Reset on every call, so a canceled touch, no hit, or an unrecognized input
                // scheme all leave the widget reported as not over.
                isOver = false;
                fingerId = -1;

                if (UnityExtensions.IsPlatformWithMouse() || isMouse())
                {
                    isOver = RaycastCollider(Input.mousePosition);

                    if (Input.GetMouseButtonDown(0))
                    {
                        pointerWasOnWidgetAtStart = isOver;
                    }
                }
                else
                {
                    if (UnityExtensions.IsPlatformWithTouchPad())
                    {
                        var hasCanceledTouch = false;
                        // A single canceled touch skips the whole touch pass for this frame,
                        // leaving isOver false.
                        for (var i = 0; i < Input.touchCount; i++)
                        {
                            if (Input.touches[i].phase == TouchPhase.Canceled)
                            {
                                hasCanceledTouch = true;
                                break;
                            }
                        }

                        if (!hasCanceledTouch)
                        {
                            // isOver is overwritten for each touch until one hits; the loop stops
                            // at the first hitting touch and keeps its fingerId, so Began touches
                            // after it are not examined.
                            for (var i = 0; i < Input.touchCount; i++)
                            {
                                var touch = Input.touches[i];

                                isOver = RaycastCollider(touch.position);

                                if (touch.phase == TouchPhase.Began)
                                {
                                    pointerWasOnWidgetAtStart = isOver;
                                }

                                if (isOver)
                                {
                                    fingerId = Input.touches[i].fingerId;
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        Debug.LogWarning("No valid input scheme");
                    }
                }
            }
            else if (isDebugLogging)
            {
                Debug.LogWarning(name + ":PointableWidget: Has no collider.");
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Exception in CheckPointerOverWidget: " + e.Message);
        }
    }

    private bool RaycastCollider(Vector3 point)
    {
        var ray = viewCamera.ScreenPointToRay(point);
        RaycastHit rayHit;
        // A disabled collider counts as not hit; the ray has unlimited length.
        return GetComponent<Collider>().enabled && GetComponent<Collider>().Raycast(ray, out rayHit, Mathf.Infinity);
    }

    /// <summary>
    /// Walks upward starting at the parent, not at source itself, looking at each level for a
    /// direct child named "Camera" that has a Camera component; the nearest match wins, and null is
    /// returned if none exists.
    /// </summary>
    public static Camera FindCamera(Transform source)
    {
        Camera camera = null;
        for (var parent = source.parent; parent != null; parent = parent.parent)
        {
            var childCamera = parent.Find("Camera");
            if (childCamera != null)
            {
                camera = childCamera.GetComponent<Camera>();
            }

            if (camera != null)
            {
                break;
            }
        }

        return camera;
    }

    public static bool hasMouseMovedSinceStart()
    {
        var mousePos = Input.mousePosition;
        var mouseMovement = mousePos - currentMousePos;
        // Movement of more than 0.9 pixels on either axis counts. For example, baseline (100,100)
        // and current (101,100) give dx 1, so this returns true. The baseline is not updated here,
        // so the result stays true until a touch or a Start rebases it.
        if (Mathf.Abs(mouseMovement.x) > 0.9f || Mathf.Abs(mouseMovement.y) > 0.9f)
        {
            return true;
        }

        return false;
    }

    public static bool isMouse()
    {
        // Any touch selects touch input and rebases the shared mouse position, so later movement
        // is measured from here.
        if (Input.touchCount > 0)
        {
            currentMousePos = Input.mousePosition;
            return false;
        }

        if (PointableWidget.hasMouseMovedSinceStart())
		{
			return true;
		}
		
        // A left or right button that is held, or released this frame, also selects mouse input
        // even without movement.
        if (Input.GetMouseButton(0) || Input.GetMouseButton(1) || Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1))
		{
			return true;
		}
		
		return false;
    }
}
