/*
 * Gives each bridge piece a selection highlight, which swaps the renderer's material, and a
 * rigidbody that stays kinematic until a subclass enables it. A selection may come before the
 * element is initialised: Select only stores the flag, and _InitConstructionElementFinished
 * applies the highlight once the original material has been captured. Awake turns off Unity's
 * gravity on the rigidbody and starts with the rigidbody disabled.
 */
using UnityEngine;

/// <summary>
/// Base of the elements a bridge is made of (links and joints): selection highlight, initialisation and the rigidbody switch.
/// </summary>
public abstract class BridgeConstructionElement : MonoBehaviour
{
    public Material Material_Highlighted;

    protected BridgeController bridgeController;
    protected Transform _transform;
    protected Rigidbody _rigidbody;

    /// <summary>
    /// Captured in _InitConstructionElement and put back by _OnDeselect; until then it is null, so
    /// the deselect path must not run before initialisation.
    /// </summary>
    private Material _initialMaterial;
    private bool _isSelected;
    private bool _isRigidbodyEnabled;

    public bool IsBuildingUIElement { get; set; }

    public bool isConstructionElementInitialized { get; private set; }

    public virtual bool isBatchable
    {
        get { return false; }
    }

    public abstract float GetMass();

    protected virtual void Awake()
    {
        _transform = transform;
        _rigidbody = GetComponent<Rigidbody>();
        if (_rigidbody)
        {
            // The bridge applies its own gravity (BridgeController.GetGravityAcceleration).
            _rigidbody.useGravity = false;
        }
        bridgeController = BridgeController.Instance;
        EnableRigidbody(false);
    }

    public bool isRigidbodyEnabled
    {
        get { return _isRigidbodyEnabled; }
    }

    public void Select()
    {
        // The flag is kept even before initialisation, so _InitConstructionElementFinished can
        // still show the highlight.
        _isSelected = true;
        if (isConstructionElementInitialized)
        {
            _OnSelect();
        }
    }

    public void Deselect()
    {
        // Only undo a highlight that was actually applied; before initialisation _OnDeselect would
        // assign the still-null original material.
        if (_isSelected && isConstructionElementInitialized)
        {
            _OnDeselect();
        }
        _isSelected = false;
    }

    internal virtual void _OnSelect()
    {
        Renderer elementRenderer = GetComponent<Renderer>();
        if (elementRenderer && Material_Highlighted)
        {
            elementRenderer.material = Material_Highlighted;
        }
    }

    internal virtual void _OnDeselect()
    {
        Renderer elementRenderer = GetComponent<Renderer>();
        if (elementRenderer)
        {
            elementRenderer.material = _initialMaterial;
        }
    }

    protected virtual void _InitConstructionElement()
    {
        Renderer elementRenderer = GetComponent<Renderer>();
        if (elementRenderer)
        {
            // sharedMaterial is read rather than material, so capturing it does not create a
            // per-renderer copy.
            _initialMaterial = elementRenderer.sharedMaterial;
        }
        _InitConstructionElementFinished();
    }

    protected void _InitConstructionElementFinished()
    {
        // Marks the element ready, then applies any selection requested before this point.
        isConstructionElementInitialized = true;
        if (_isSelected)
        {
            _OnSelect();
        }
    }

    /// <summary>
    /// A disabled rigidbody is kinematic: the physics step leaves it where the bridge puts it.
    /// </summary>
    protected void EnableRigidbody(bool enable)
    {
        _isRigidbodyEnabled = enable;
        if (_rigidbody)
        {
            _rigidbody.isKinematic = !enable;
            if (!enable)
            {
                // The velocity is cleared so that a later enable starts the element from rest.
                _rigidbody.velocity = Vector3.zero;
            }
        }
    }
}
