/*
 * Turns PointableWidget.isOver into enter and exit notifications for the Tooltip singleton,
 * passing this widget's tip on each change.
 */
using UnityEngine;

[RequireComponent(typeof(PointableWidget))]
[AddComponentMenu("TordeRel/GUI/Widgets/TooltipWidget")]
public class TooltipWidget<TIP, TOOLTIP> : MonoBehaviour  where TOOLTIP : Tooltip<TIP>
{
    private PointableWidget _pointableWidget;

    private bool _isOver;

    public TIP tip;

    private TOOLTIP _handler;

    protected virtual void Awake()
    {
        _pointableWidget = GetComponent<PointableWidget>();
        _isOver = false;
        // The singleton is stored as Tooltip<TIP>, so it is cast to the concrete TOOLTIP type.
        _handler = (TOOLTIP) SingletonMonoBehaviour<Tooltip<TIP>>.Instance;
        if ((Object) _handler == null)
        {
            Debug.LogError("Tooltip instance not found!");
        }
    }

    private void Update()
    {
        if (!_isOver && _pointableWidget.isOver)
        {
            _handler.NotifyMouseEnter(tip);
        }

        if (_isOver && !_pointableWidget.isOver)
        {
            _handler.NotifyMouseExit(tip);
        }

        // Remembering the last value makes each transition notify exactly once.
        _isOver = _pointableWidget.isOver;
    }
}
