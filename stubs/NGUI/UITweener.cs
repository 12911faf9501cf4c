// Stand-in for NGUI (the menu toolkit): a tween; factor runs 0..1 over duration in real time.
using UnityEngine;

public class UITweener : MonoBehaviour
{
	public float duration = 0.3f;
	public float factor;

	int _direction;
	float _lastTime;

	// Forward shows the object and runs to 1; reverse runs to 0, then hides it.
	public void Play(bool pForward)
	{
		if (pForward)
			gameObject.SetActiveRecursively(true);
		_direction = pForward ? 1 : -1;
		_lastTime = Time.realtimeSinceStartup;
	}

	void Update()
	{
		if (_direction == 0)
			return;
		float now = Time.realtimeSinceStartup;
		float step = duration > 0 ? (now - _lastTime) / duration : 1f;
		_lastTime = now;
		factor = Mathf.Clamp01(factor + _direction * step);
		if (factor != (_direction > 0 ? 1f : 0f))
			return;
		if (_direction < 0)
			gameObject.SetActiveRecursively(false);
		_direction = 0;
	}
}
