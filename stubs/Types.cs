// Stand-in of the Unity engine for running the scripts outside Unity: vectors, math, logging, attributes and
// the plain components (sprites, animator, audio, rigidbodies) that hold what the scripts set.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public struct Vector2
{
    public float x, y;

    public Vector2(float x, float y) => (this.x, this.y) = (x, y);

    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    public static float Distance(Vector2 a, Vector2 b) => ((Vector3)a - b).magnitude;
    public static Vector2 MoveTowards(Vector2 current, Vector2 target, float maxDistanceDelta) => Vector3.MoveTowards(current, target, maxDistanceDelta);
    public override string ToString() => $"({x:0.##}, {y:0.##})";
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z = 0) => (this.x, this.y, this.z) = (x, y, z);

    public static Vector3 zero => default;
    public float magnitude => MathF.Sqrt(x * x + y * y + z * z);

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

    public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
    {
        Vector3 way = target - current;
        float length = way.magnitude;
        return length <= maxDistanceDelta ? target : current + way * (maxDistanceDelta / length);
    }

    public override string ToString() => ((Vector2)this).ToString();
}

public static class Mathf
{
    public static float Abs(float f) => Math.Abs(f);
    public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
}

public static class Random
{
    private static readonly System.Random _random = new System.Random();

    public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)_random.NextDouble() * (maxInclusive - minInclusive);
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
}

public struct LayerMask
{
    public int value;

    public static implicit operator int(LayerMask mask) => mask.value;
    public static implicit operator LayerMask(int value) => new LayerMask { value = value };
}

public class SerializeField : Attribute
{
}

public class HideInInspector : Attribute
{
}

public class RequireComponent : Attribute
{
    internal Type type;

    public RequireComponent(Type requiredComponent) => type = requiredComponent;
}

public class RangeAttribute : Attribute
{
    public RangeAttribute(float min, float max) { }
}

public class CreateAssetMenuAttribute : Attribute
{
    public string fileName, menuName;
}

public class Sprite : Object
{
}

public class SpriteRenderer : Component
{
    public Sprite sprite;
    public bool flipX;
}

// Records what the scripts play and set, for the host to read; clips and their events are the host's.
public class Animator : Behaviour
{
    public string state;
    public readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

    public void Play(string stateName) => state = stateName;
    public void SetFloat(string name, float value) => parameters[name] = value;
    public void SetBool(string name, bool value) => parameters[name] = value;
}

public class AudioClip : Object
{
    public float length { get; private set; }

    public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
        new AudioClip { name = name, length = (float)lengthSamples / frequency };
}

public class AudioSource : Behaviour
{
    public AudioClip clip;
    public bool loop;
    public float volume, pitch, spatialBlend, minDistance, maxDistance, dopplerLevel;
    public int priority;

    public bool isPlaying { get; private set; }

    public void Play() => isPlaying = true;
    public void Stop() => isPlaying = false;
}

public class Rigidbody : Component
{
    public Vector3 linearVelocity;
}

public class Rigidbody2D : Component
{
    public Vector2 linearVelocity;
}
