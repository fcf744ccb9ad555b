/*
 * Horizontal slider whose track is width world units centered on this object's x, fixed in Awake.
 * Dragging with the left mouse button moves the handle along the track and sets value in 0..1.
 * PointableWidget supplies the hover test that starts a drag. After that, the drag follows
 * Input.GetMouseButton(0) until release, even if the pointer leaves the collider. valueChanged
 * fires every frame while dragging, while SetValue moves the handle without firing it.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(PointableWidget))]
[AddComponentMenu("TordeRel/GUI/Widgets/Slider")]
public class Slider : MonoBehaviour
{
    /// <summary>
    /// Payload of valueChanged: the slider value in 0..1.
    /// </summary>
    public class SliderEventArgs : EventArgs
    {
        public float value;
    }

    public Transform handle;

    private const float _gizmoWidth = 10f;

    public float width;

    private InputState _state;

    private PointableWidget _pointableWidget;

    private bool _isActive;

    private float _absoluteLeft;

    private float _absoluteRight;

    private float _absoluteLength;

    public event EventHandler<SliderEventArgs> valueChanged;

    public float value
    {
        get;
        private set;
    }

    private void OnDrawGizmosSelected()
    {
        var pos = transform.position;
        Gizmos.color = Color.magenta;
        Gizmos.DrawLine(new Vector3(_absoluteLeft, pos.y - _gizmoWidth, pos.z), new Vector3(_absoluteLeft, pos.y + _gizmoWidth, pos.z));
        Gizmos.DrawLine(new Vector3(_absoluteRight, pos.y - _gizmoWidth, pos.z), new Vector3(_absoluteRight, pos.y + _gizmoWidth, pos.z));
        Gizmos.DrawLine(new Vector3(_absoluteLeft, pos.y, pos.z), new Vector3(_absoluteRight, pos.y, pos.z));
    }

    private void Awake()
    {
        var currentPos = transform.position;
        // The track ends are computed once from the Awake-time position, so moving the slider
        // afterwards does not move them. For example, x 0 and width 200 give left -100, right 100
        // and length 200.
        _absoluteLeft = currentPos.x - (width * 0.5f);
        _absoluteRight = currentPos.x + (width * 0.5f);
        _absoluteLength = _absoluteRight - _absoluteLeft;

        _state = new InputState { isOver = false, isPressed = false };
        _pointableWidget = GetComponent<PointableWidget>();
        _isActive = false;

        ReferenceChecker.Check(gameObject, handle);

        // A BoxCollider is required; its x size is set to width so the hover area spans the track.
        var boxCollider = GetComponent<BoxCollider>();
        var size = boxCollider.size;
        size.x = width;
        boxCollider.size = size;
    }

    private void Update()
    {
        _state.isOver = _pointableWidget.isOver;
        _state.isPressed = Input.GetMouseButton(0);
        
        if (_state.isOver && _state.isPressed)
        {
            _isActive = true;
        }

        if (_isActive && !_state.isPressed)
        {
            _isActive = false;
        }

        if (_isActive)
        {
            // The cursor is mapped with Camera.main, not the PointableWidget's camera; for an
            // orthographic camera the ray origin's x and y are the world point under the cursor.
            var pos = _Touch2WorldCoords(Input.mousePosition);
            var clampedX = Mathf.Clamp(pos.x, _absoluteLeft, _absoluteRight);
            _SetSliderPosition(clampedX);
            _SetValueFromClampedPosition(clampedX);
            // Fires even when the value has not changed since the previous frame.
            _RaiseValueChangedEvent();
        }
    }

    private Vector2 _Touch2WorldCoords(Vector2 touchPos)
    {
        var ray = Camera.main.ScreenPointToRay(touchPos);
        return new Vector2(ray.origin.x, ray.origin.y);
    }

    private void _RaiseValueChangedEvent()
    {
        if (valueChanged != null)
        {
            valueChanged(this, new SliderEventArgs { value = value });
        }
    }

    public void SetValue(float value)
    {
        value = Mathf.Clamp01(value);
        this.value = value;
        // Inverse of _SetValueFromClampedPosition: 0.75 on a -100..100 track puts the handle at x
        // 50.
        _SetSliderPosition(_absoluteLeft + (value * _absoluteLength));
    }

    private void _SetValueFromClampedPosition(float clampedX)
    {
        var relativePos = clampedX - _absoluteLeft;
        // For example, a -100..100 track and a clamped x of 50 give (50 + 100) / 200 = 0.75.
        value = relativePos / _absoluteLength;
    }

    private void _SetSliderPosition(float clampedX)
    {
        var newHandlePos = handle.position;
        newHandlePos.x = clampedX;
        // Only x changes; the handle keeps its world y and z.
        handle.position = newHandlePos;
    }
}
