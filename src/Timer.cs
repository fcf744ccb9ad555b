/** Counts time while started; triggered once the trigger time has passed. */
public class Timer
{
	private readonly float _triggerTime;

	private float _elapsedTime;

	private bool _isRunning;

	public Timer(float triggerTime)
	{
		_triggerTime = triggerTime;
	}

	public void Reset()
	{
		_elapsedTime = 0f;
	}

	public void Start()
	{
		_isRunning = true;
	}

	public void Stop()
	{
		_isRunning = false;
	}

	public void Update(float deltaTime)
	{
		if (_isRunning)
		{
			_elapsedTime += deltaTime;
		}
	}

	public bool IsTriggered()
	{
		return _isRunning && _elapsedTime >= _triggerTime;
	}
}
