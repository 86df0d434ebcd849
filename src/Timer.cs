using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Repeats a callback every timeMS milliseconds until it has fired count times; each tick is a new
/// coroutine started by the previous one.
/// </summary>
public class Timer : MonoBehaviour
{
	private int counter = 0;
	private bool _pause = false;
	private int _pending = 0;
	private int count;
	private int timeMS;
	public delegate void Func(Timer target);
	public Func timerHendler;
	
	public void newTimer(int _count, int _timeMS)
	{
		counter = 0;
		count = _count;
		timeMS = _timeMS;
	}
	
	public void start()
	{
		if (counter < count) StartCoroutine (Tick (count, timeMS));
	}
	
	public void stop()
	{
		// Setting counter to 1 with _pause makes the pending tick step it back to 0, so start()
		// begins a full run again; with no tick pending the counter goes back to 0 at once.
		counter = _pending > 0 ? 1 : 0;
		_pause = _pending > 0;
	}
	
	private IEnumerator Tick(int count, int timeMS)
	{
		counter++;
		_pending++;
		yield return new WaitForSeconds(timeMS / 1000f);
		_pending--;
		if (!_pause)
		{
			timerHendler.Invoke(this);
			if (counter < count) StartCoroutine (Tick (count, timeMS));
		}
		else 
		{
			// A paused tick gives back its count, so start() resumes with the same number of
			// remaining ticks.
			counter--;
			_pause = false;
		}
	}
	
	public void pause()
	{
		_pause = _pending > 0;
	}
}
