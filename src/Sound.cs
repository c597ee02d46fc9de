/*
 * Serializable settings for one named clip, which SoundScript copies onto an AudioSource.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Sound
{
    public string name;
    public AudioClip clip;
    [Range(0f, 1f)]
    public float volume = 1f;
    [Range(-3f, 3f)]
    public float pitch = 1f;
    [Range(0, 256)]
    public int priority = 128;
    /// <summary>
    /// Becomes spatialBlend: 0 is fully 2D, 1 fully 3D.
    /// </summary>
    [Range(0f, 1f)]
    public float twoDthreeD = 0f;
    public bool defaultLoop;

    public bool multiplyPitchWithSpeed;
    public float minDistance = 1f;
    public float maxDistance = 500f;
    public float moveSpeedPitchMultiplier = 1f;
    /// <summary>
    /// Random factor drawn from 1 up to this value; 1 leaves volume unchanged.
    /// </summary>
    public float maxRandomVolumeMultiplayer = 1f;
    public float maxRandomPitchMultiplayer = 1f;
}
