/*
 * Abstract base for clickable widgets that turns the pointer state of the required
 * PointableWidget, and an optional key or input button, into press, enter and exit calls on the
 * nearest ancestor ButtonHandler and the OnPressed delegate. Awake picks the label and puts the
 * widget under manual updates; Start finds the handler, camera and collider and centers the label.
 * Each Update compares last frame's over/pressed pair with the current one and, per transition,
 * asks the subclass for an Up, Down, Over or Disabled look through SetVisualFeedback. Toggle
 * buttons keep their state in _isToggledOn, which also picks the look when isEnabled is set.
 */
using System.Diagnostics;
using TordeRel;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(PointableWidget))]
public abstract class Button : MonoBehaviour
{
	protected abstract void SetVisualFeedback(Feedback feedback);

    public bool manageLabel = true;
	public bool hasVisualFeedbackOnPress = true;

	public Camera viewCamera;

	private tk2dTextMesh _label;
	[SerializeField] private tk2dTextMesh explicitLabel;

	private bool _isEnabled = true;
    private bool hasBeenActiveForOneFrame = true;
	private ButtonHandler _buttonHandler;
	private PointableWidget _pointableWidget;

	/// <summary>
	/// Called after the ButtonHandler on every press, for listeners that are not handlers; null
	/// means no listener.
	/// </summary>
	public System.Action OnPressed;

	public Vector3 labelOffset;
	public bool isLabelCentered = true;

	public Color enabledLabelColor = Color.black;
	public Color disabledLabelColor = Color.grey;
	
	public bool isToggleButton;
	private bool _isToggledOn = false;

	public KeyCode key;
	public string inputAxisName;

	public bool isMouseOverEnabled = false;

	private InputState _inputState;

	/// <summary>
	/// When true, Start's handler search skips this object and begins at its parent.
	/// </summary>
	[SerializeField] private bool startButtonHandlerSearchAtParent = true;

	//instantClick makes the click trigger upon first touch with mousedown
	public bool instantClick = false;
	/// <summary>
	/// When true, a click fires as soon as the pointer is over and pressed, not on release over the
	/// button.
	/// </summary>
	private bool isInstantClickEnabled {
		get { return instantClick; }
		set {
			instantClick = value;
		}
	}

	public Transform animationParent;

	private class NameComparer : IComparer<Button>
	{
		int IComparer<Button>.Compare (Button a, Button b)
		{
			// Orders by GameObject name with string.CompareTo, which compares culture-sensitively.
			return a.name.CompareTo (b.name);
		}
	}

	protected enum Feedback
	{
		Up,
		Down,
		Over,
		Disabled,
	}

	public bool isEnabled
	{
		get 
		{ 
			return this._isEnabled; 
		}
		set 
		{ 
			// The setter reapplies label colour and look even when the value is unchanged, and
			// calls SetVisualFeedback directly so hasVisualFeedbackOnPress does not suppress it:
			// enabled shows Down if toggled on, else Up, and starts animationParent's animation;
			// disabled shows Disabled and stops it.
			this._isEnabled = value;
			this._SetLabelEnabled( this._isEnabled );
			// Hook for subclasses, called after the label colour is set and before the look
			// changes.
			OnEnabledChanged(this._isEnabled);
			if (this._isEnabled)
			{
                if(_isToggledOn)
                {
                    this.SetVisualFeedback( Feedback.Down );
                }
                else
                {
				    this.SetVisualFeedback( Feedback.Up );
                }
				StartAnimation();
			}
			else
			{
				this.SetVisualFeedback( Feedback.Disabled );
				StopAnimation();
			}
		}
	}

	protected virtual void OnEnabledChanged(bool isEnabled)
	{
	}

	void StartAnimation()
	{
		if(HasAnimationSet())
		{
			animationParent.GetComponent<Animation>().Play();
		}
	}
	
	void StopAnimation()
	{
		if(HasAnimationSet())
		{
			animationParent.GetComponent<Animation>().Stop();
		}
	}
	
	bool HasAnimationSet()
	{
		// The checks short-circuit in order, so Start/StopAnimation do nothing unless
		// animationParent has an Animation with a default clip.
		return animationParent != null && animationParent.GetComponent<Animation>() != null && animationParent.GetComponent<Animation>().clip != null;
	}

	private void _SetLabelEnabled( bool isEnabled )
	{
		if ( this._label != null )
		{
			if( isEnabled )
			{
				_label.color = enabledLabelColor;
			}
			else
			{
				_label.color = disabledLabelColor;
			}
            _label.Commit();
		}
	}

	public string label
	{
		get
		{
			// With no label, as when manageLabel is false, reads give null and writes are ignored.
			if ( this._label == null )
			{
				return null;
			}
			
			return this._label.text;
		}
		set
		{
			if ( this._label == null )
			{
				return;
			}
			
			this._label.text = value;
            this._label.Commit();
		}
	}

    protected virtual void Awake()
	{
		this._inputState = new InputState { isOver = false, isPressed = false };

        //find any label in the children
        if(this.manageLabel)
        {
		    if ( this.explicitLabel == null )
		    {
			    this._label = this.GetComponentInChildren<tk2dTextMesh>();	
		    }
            else
            {
                this._label = this.explicitLabel;
            }
		}
		
		this._pointableWidget = this.GetComponent<PointableWidget>();
		// Manual mode lets Update run the widget's pointer check, at most once per frame.
		this._pointableWidget.isAutomaticallyUpdating = false;
	}

	protected virtual void Start()
	{
		this._buttonHandler = Button.FindButtonHandler ( this.transform, startButtonHandlerSearchAtParent );
		if ( this._buttonHandler == null )
		{
			UnityEngine.Debug.LogWarning( this.name + ":Button: No ButtonPressHandler found!");
		}

		if ( this.viewCamera == null )
		{
			this.viewCamera = PointableWidget.FindCamera( this.transform );
		}

        if(GetComponent<Collider>() == null)
        {
            // A new BoxCollider fits any renderer's bounds; depth is then forced to 0.2 so a flat
            // sprite gets a nonzero thickness. A collider is also needed by _HandleKeyPress, which
            // reads its enabled flag.
            var boxCollider = gameObject.AddComponent<BoxCollider>();
            var size = boxCollider.size;
            size.z = 0.2f;
            boxCollider.size = size;
        }

		if (this._label != null && this.isLabelCentered)
		{
			if ( _label.scale.x < 0f )
			{
				//workaround for scale problems when the button itself is scaled down and
				//the label is placed under it
				TextMeshUtility.CenterLabelWithScaleWorkaround( this.transform, _label, this.labelOffset );	
			}
			else
			{
				TextMeshUtility.CenterLabel( this.transform, _label, this.labelOffset );
			}
		}
		
		// _isEnabled starts true, so the animation starts here unless isEnabled was set false
		// earlier.
		if(this.isEnabled)
		{
			StartAnimation();
		}
	}

	private void _ToggleButton()
	{
		// Shows the look of the new state before flipping: on goes to Up, off goes to Down.
		if(_isToggledOn)
			_ConditionallySetVisualFeedback(Feedback.Up);
		else
			_ConditionallySetVisualFeedback(Feedback.Down);
		
		_isToggledOn = !_isToggledOn;
	}

	public bool IsToggledOn()
	{
		return _isToggledOn && isEnabled;
	}
	
	public void SetToggledOn(bool isToggledOn)
	{
		// Ignored while disabled, so a state requested then is lost.
		if(this.isEnabled)
		{
			_isToggledOn = isToggledOn;
			if(isToggledOn)
				_ConditionallySetVisualFeedback(Feedback.Down);
			else
				_ConditionallySetVisualFeedback(Feedback.Up);
		}
	}

	protected virtual void Update()
	{
		// A disabled widget skips this whole frame, key presses included.
		if(!_pointableWidget.enabled)
			return;

		// Skips the check when the widget was already updated this frame, so it runs once per
		// frame.
		if(!this._pointableWidget.WasAlreadyUpdatedThisFrame())
		{
			this._pointableWidget.CheckPointerOverWidget();
		}

        if(hasBeenActiveForOneFrame)
        {
		    if ( this.isEnabled )
		    {
			    bool wasOver = this._inputState.isOver;
			    bool wasPressed = this._inputState.isPressed;
                int lastFingerId = this._inputState.fingerId;

                this._inputState.isOver = this._pointableWidget.isOver;
                this._inputState.fingerId = this._pointableWidget.fingerId;
                
                if(UnityExtensions.IsPlatformWithMouse() || PointableWidget.isMouse())
                {
                    // With a mouse, pressed means the left button is held and the press began over
                    // the widget.
                    this._inputState.isPressed = UnityEngine.Input.GetMouseButton ( 0 ) && this._pointableWidget.pointerWasOnWidgetAtStart;
                }
                else if(UnityExtensions.IsPlatformWithTouchPad())
                {
                    // On touch, pressed follows where the touch began, but turns false on the
                    // frame the tracked finger's touch ends.
                    this._inputState.isPressed = this._pointableWidget.pointerWasOnWidgetAtStart;
                    for ( int index = 0; index < Input.touchCount; ++index )
                    {
                        Touch touch = Input.touches[ index ];
                        if ( touch.fingerId == lastFingerId )
                        {
                            if ( touch.phase == TouchPhase.Ended )
                            {
                                _inputState.isPressed = false;
                            }
                            break;							
                        }
                    }
                }
                else
                {
                    UnityEngine.Debug.LogWarning("No valid input scheme");
                }

			    //S0
    		    if ( !wasOver && !wasPressed )
			    {
				    if ( !this._inputState.isOver && !this._inputState.isPressed )
				    {
					    //S0
				    }
				    else if ( !this._inputState.isOver && this._inputState.isPressed )
				    {
					    //S1
				    }
				    else if ( this._inputState.isOver && !this._inputState.isPressed )
				    {
					    //S2
                    	this._ConditionallySetMouseOver();
					    if(this._buttonHandler)
					    {
						    this._buttonHandler.OnButtonEntered( this );
					    }
				    }
				    else if ( this._inputState.isOver && this._inputState.isPressed )
				    {
					    //S3
					    OnIsOverAndIsPressed();
				    }
			    }
			    //S1
			    else if ( !wasOver && wasPressed )
			    {
				    if ( !this._inputState.isOver && !this._inputState.isPressed )
				    {
					    //S4
				    }
				    else if ( !this._inputState.isOver && this._inputState.isPressed )
				    {
					    //S5
				    }
				    else if ( this._inputState.isOver && !this._inputState.isPressed )
				    {
					    //S6
					    if(this._buttonHandler)
					    {
						    this._buttonHandler.OnButtonEntered( this );
					    }
				    }
				    else if ( this._inputState.isOver && this._inputState.isPressed )
				    {
					    //S7
					    OnIsOverAndIsPressed();
				    }
			    }	
			    //S2
			    else if ( wasOver && !wasPressed )
			    {
				    if ( !this._inputState.isOver && !this._inputState.isPressed )
				    {
					    //S8
					    OnButtonExited();
				    }
				    else if ( !this._inputState.isOver && this._inputState.isPressed )
				    {
					    //S9
					    OnButtonExited();
				    }
				    else if ( this._inputState.isOver && !this._inputState.isPressed )
				    {
					    //S10
					    //nothing to do
				    }
				    else if ( this._inputState.isOver && this._inputState.isPressed )
				    {
					    //S11
					    OnIsOverAndIsPressed();
				    }
			    }
			    //S3
			    else if ( wasOver && wasPressed )
			    {
				    if ( !this._inputState.isOver && !this._inputState.isPressed )
				    {
					    //S12
					    OnButtonExited();
				    }
				    else if ( !this._inputState.isOver && this._inputState.isPressed )
				    {
					    //S13
					    OnButtonExited();
				    }
				    else if ( this._inputState.isOver && !this._inputState.isPressed )
				    {
					    //S14
					    if(isToggleButton)
					    {
						    _ToggleButton();
					    }
					    else
					    {
						    this._ConditionallySetVisualFeedback( Feedback.Up );
					    }
					    if( !isInstantClickEnabled )
					    {
						    this._NotifyButtonPressed();
					    }
				    }
				    else if ( this._inputState.isOver && this._inputState.isPressed )
				    {
					    //S15
				    }
			    }

			    // Keys are checked every enabled frame, whatever the pointer state.
			    this._HandleKeyPress();
		    }	
        }

	    if(!hasBeenActiveForOneFrame)
	    {
		    hasBeenActiveForOneFrame = true;
	    }
	}

	private void OnButtonExited()
	{
		// Toggle buttons keep their look on exit so the on state stays visible.
		if(!isToggleButton)
		{
			_ConditionallySetVisualFeedback( Feedback.Up );
		}

		if(this._buttonHandler)
		{
			this._buttonHandler.OnButtonExited( this );
		}
	}

	void OnIsOverAndIsPressed()
	{
        if(!isToggleButton)
        {
    		this._ConditionallySetVisualFeedback( Feedback.Down );
        }

		// S3, S7 and S11 all come here, so with instant click a press that slides back onto the
		// button also fires.
		if(isInstantClickEnabled)
		{
			_NotifyButtonPressed();
		}
		else if(this._buttonHandler)
		{
			this._buttonHandler.OnButtonEntered( this );
		}
	}
	
	private void _ConditionallySetMouseOver()
	{
		if (this.isMouseOverEnabled)
			this._ConditionallySetVisualFeedback( Feedback.Over );
	}

	public void XboxOneHandleKeyPress()
	{
		// Checks only _isEnabled, not the collider or key bindings used by _HandleKeyPress.
		if(!_isEnabled)
			return;
		
		if(isToggleButton)
		{
			_ToggleButton();
		}

        this._NotifyButtonPressed();
	}

	private void _HandleKeyPress()
	{
		// Unity's overloaded equality makes a destroyed component compare equal to null.
		if( this == null)
			return;
		
		if( GetComponent<Collider>().enabled )
		{
			// KeyCode.None or an empty axis name turns that input off; both Get...Down calls are
			// true only on the frame of the press.
			if ( ( this.key != KeyCode.None && Input.GetKeyDown( this.key ) ) ||
				( this.inputAxisName.Length > 0 && Input.GetButtonDown( this.inputAxisName ) ) )
			{
				if(isToggleButton)
				{
					_ToggleButton();
				}

                this._NotifyButtonPressed();
			}
		}
	}

	private void _NotifyButtonPressed()
	{
		if(this._buttonHandler)
		{
			this._buttonHandler.OnButtonPressed( this );
		}
		if( OnPressed != null )
		{
			OnPressed();
		}
	}

	private void _ConditionallySetVisualFeedback( Feedback feedback )
	{
		// Gates every pointer, toggle and SetToggledOn look; the isEnabled setter bypasses it.
		if ( this.hasVisualFeedbackOnPress )
		{
			this.SetVisualFeedback( feedback );
		}
	}

	public static void SortButtonsAlphabetically( Button[] buttons )
	{
		IComparer<Button> comparer = new Button.NameComparer();
		System.Array.Sort ( buttons, comparer );
	}
	
	public static ButtonHandler FindButtonHandler( Transform source, bool startSearchAtParent )
	{
		ButtonHandler buttonPressHandler = null;
		
		// With startSearchAtParent false the source itself is checked first; returns the closest
		// handler up the chain, or null at the root. Example: source under A under B, handler on B
		// only, gives B's.
		Transform parent = source;
		if(startSearchAtParent)
		{
			parent = source.parent;
		}
		while ( parent != null )
		{
			buttonPressHandler = parent.GetComponent<ButtonHandler> ();
			if ( buttonPressHandler != null )
			{
				break;
			}
			parent = parent.parent;
		}
		
		return buttonPressHandler;
	}
}
