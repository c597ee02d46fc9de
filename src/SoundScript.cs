/*
 * Drives one spawned sound object: SetUpSound copies a Sound's settings onto an AudioSource,
 * randomizes them, plays it, and starts coroutines that follow the parent Rigidbody's speed and
 * destroy the object when the clip ends.
 */
using System.Collections;
using UnityEngine;

public class SoundScript : MonoBehaviour
{

    private AudioSource _audioSource;
    private Sound _sound;
    private bool _loop;

    public void SetUpSound(Sound sound, bool customTime = false, float time = 0)
    {
        _sound = sound;

        if (!gameObject.GetComponent<AudioSource>())
        {
            _audioSource = gameObject.AddComponent<AudioSource>();
        }
        else
        {
            _audioSource = gameObject.GetComponent<AudioSource>();
        }
        _audioSource.clip = sound.clip;
        _audioSource.loop = sound.defaultLoop;
        _audioSource.volume = sound.volume;
        _audioSource.pitch = sound.pitch;
        _audioSource.priority = sound.priority;
        _audioSource.spatialBlend = sound.twoDthreeD;
        _audioSource.minDistance = sound.minDistance;
        _audioSource.maxDistance = sound.maxDistance;
        _audioSource.dopplerLevel = 0;

        // Runs after the base values are set so the random factors scale them.
        RandomVolumeAndPitch();

        _audioSource.Stop();
        _audioSource.Play();
        if (sound.multiplyPitchWithSpeed)
        {
            StartCoroutine(PitchSpeedMultiplier(sound.moveSpeedPitchMultiplier));
        }
        if (!sound.defaultLoop || customTime)
        {
            // Duration uses the final pitch: a 2 s clip at pitch 0.5 lasts 4 s.
            StartCoroutine(SoundTimer(customTime ? time : sound.clip.length / Mathf.Abs(_audioSource.pitch)));
        }
    }

    private void RandomVolumeAndPitch()
    {
        if (_sound.maxRandomPitchMultiplayer != 1)
        {
            // Example: pitch 1 with a maximum of 1.2 gives a pitch between 1 and 1.2, kept inside
            // the AudioSource range of -3 to 3.
            _audioSource.pitch = Mathf.Clamp(_sound.pitch * Random.Range(1, _sound.maxRandomPitchMultiplayer), -3, 3);
        }
        if (_sound.maxRandomVolumeMultiplayer != 1)
        {
            _audioSource.volume = Mathf.Clamp(_sound.volume * Random.Range(1, _sound.maxRandomVolumeMultiplayer), 0, 1);
        }
    }

    private IEnumerator PitchSpeedMultiplier(float multiplier)
    {
        // Searches this object and its ancestors; without a Rigidbody the pitch stays fixed.
        Rigidbody rigidBody = GetComponentInParent<Rigidbody>();
        if (rigidBody == null)
        {
            yield break;
        }
        while (true)
        {
            yield return new WaitForSeconds(0);
            // Example: 2 m/s with multiplier 0.5 gives pitch 1.
            _audioSource.pitch = Mathf.Clamp(rigidBody.linearVelocity.magnitude * multiplier, -3, 3);
        }


    }

    private IEnumerator SoundTimer(float time)
    {
        while (true)
        {
            yield return new WaitForSeconds(time);
            // When not looping, the object is destroyed once the wait ends; otherwise volume and
            // pitch are re-randomized each cycle.
            if (!_loop)
            {
                OnSoundEndedUp();
                break;
            }
            RandomVolumeAndPitch();
        }
    }

    public void OnSoundEndedUp()
    {
        Destroy(gameObject);
    }
}
