/*
 * Singleton base for tooltips. A widget reports an enter with its tip and the timer restarts; once
 * the timer triggers, OnTrigger runs once with that tip. Exit resets only if it comes from the tip
 * currently held, so a late exit from a previous widget does not cancel a newer one.
 */
using UnityEngine;

[AddComponentMenu("TordeRel/GUI/Widgets/Tooltip")]
public abstract class Tooltip<TIP>
    : SingletonMonoBehaviour<Tooltip<TIP>>
{
    public float triggerTime;

    private Timer _timer;

    private TIP _tip;

    public abstract void OnTrigger(TIP tip);

    public abstract void OnReset();

    public abstract void OnEnter();

    public abstract void OnExit();

    protected override void Awake()
    {
        base.Awake();

        // triggerTime is read once here, after the singleton base's Awake, so later changes do not
        // reach the timer.
        _timer = new Timer(triggerTime);
    }

    public Timer GetTimer()
    {
        return _timer;
    }

    public void NotifyMouseEnter(TIP tip)
    {
        _tip = tip;
        _timer.Reset();
        _timer.Start();
    }

    public void NotifyMouseExit(TIP tip)
    {
        if (_tip.Equals(tip))
        {
            Reset();
        }
    }

    public void Reset()
    {
        _tip = default(TIP);
        _timer.Stop();
        _timer.Reset();

        OnReset();
    }

    protected virtual void Update()
    {
        _timer.Update(Time.deltaTime);
        if (_timer.IsTriggered())
        {
            // The timer is stopped before OnTrigger, so it fires once per enter.
            _timer.Reset();
            _timer.Stop();
            OnTrigger(_tip);
        }
    }
}
