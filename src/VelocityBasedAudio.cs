/*
 * Drives an AudioSource on this object from the speed of the parent's Rigidbody. Cumulative ramps
 * the volume up while speed is at least 1 and down otherwise, but never starts playback.
 * VelocityDependent scales the volume with speed and plays a random clip whenever the next-play
 * time has passed.
 */
using UnityEngine;

public class VelocityBasedAudio : MonoBehaviour 
{
	public RepeatingAudioStyle repeatStyle;
	public float bottomInterval = 4f; //min seconds between repeats
	public float topInterval = 2f; //max seconds between repeats
	public float minVolume = 0.2f;
	public float maxVolume = 1f;
	public float rateOfChange = 0.2f;

	public AudioClip[] audioClips;

	AudioSource audioSource;
	float _currentVolume;
	Rigidbody _rigidbody;
	int _currentSample;

	float[] _audioDelay;
	float _currentDelay;

	float _minVelocity;
	float _maxVelocity = 6f;

	void Start()
	{
		audioSource = GetComponent<AudioSource>();
		_currentVolume = minVolume;
		_rigidbody = transform.parent.GetComponent<Rigidbody>();
		_audioDelay = new float[audioClips.Length];

		// Delays step from bottomInterval by (topInterval - bottomInterval) / clip count; with the
		// defaults and two clips that step is (2 - 4) / 2 = -1, giving 4 and 3. Only entry 0 is
		// read, as the absolute time before which no clip plays. An empty audioClips makes
		// _audioDelay[0] throw.
		float interval = (topInterval - bottomInterval) / audioClips.Length;
		for (int i = 0; i < audioClips.Length; i++)
		{
			if (i == 0)
			{
				_audioDelay[i] = bottomInterval;
			}
            else
            {
				_audioDelay[i] = _audioDelay[i-1] + interval;
			}

		}
		_currentDelay = _audioDelay[0];
	}

	void Update()
	{
		float velocity = _rigidbody.velocity.magnitude;
		switch (repeatStyle)
		{
			case RepeatingAudioStyle.Cumulative:
				if (velocity < 1f)
				{
					// Volume moves by rateOfChange per second and is clamped to the range from
					// minVolume to maxVolume.
					_currentVolume -= rateOfChange * Time.deltaTime;
					if (_currentVolume < minVolume)
						_currentVolume = minVolume;
				}
				else
				{
					_currentVolume += rateOfChange * Time.deltaTime;
					if (_currentVolume > maxVolume)
						_currentVolume = maxVolume;
				}
				audioSource.volume = _currentVolume;
				break;
			case RepeatingAudioStyle.VelocityDependent:
				// _minVelocity is 0, so speedRatio is speed / 6, at most 1. At speed 3, speedRatio is
				// 0.5, giving _currentVolume 0.6 and a next gap of 3 s; faster movement means shorter
				// gaps.
				float speedRatio = Mathf.Clamp01(velocity / (_maxVelocity - _minVelocity));
				// At or below 0.25, both the volume and the next-play time keep their previous
				// values.
				if (velocity > 0.25)
				{
					_currentVolume = minVolume + speedRatio * (maxVolume - minVolume);
					audioSource.volume = _currentVolume;
					// _currentDelay holds an absolute Time.time, not a gap.
					if (Time.time > _currentDelay)
					{
						audioSource.clip = audioClips[Random.Range(0, audioClips.Length)];
						audioSource.Play();
						_currentDelay = Time.time + (bottomInterval + speedRatio * (topInterval - bottomInterval));
					}
				}
				break;
		}
	}
}
