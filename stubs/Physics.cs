// Stand-in of the Unity engine for running the scripts outside Unity: 2D physics of plain boxes, with rays,
// bodies moved by their velocity and blocked by solid boxes, and contact messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Collider2D : Behaviour
{
    public bool isTrigger;
}

public class BoxCollider2D : Collider2D
{
    public Vector2 size = new Vector2(1, 1), offset;

    // min x, min y, max x, max y
    internal float[] Box(int axis = 0, float shift = 0)
    {
        Vector3 center = transform.position + offset + new Vector3(axis == 0 ? shift : 0, axis == 1 ? shift : 0);
        float halfWidth = Math.Abs(size.x * transform.localScale.x) / 2, halfHeight = Math.Abs(size.y * transform.localScale.y) / 2;
        return new[] { center.x - halfWidth, center.y - halfHeight, center.x + halfWidth, center.y + halfHeight };
    }
}

public class Collision2D
{
    public Collider2D collider;
}

public struct RaycastHit2D
{
    public Collider2D collider;
    public float distance;

    public Transform transform => collider ? collider.transform : null;

    public static implicit operator bool(RaycastHit2D hit) => hit.collider;
}

public static class Physics2D
{
    private const float Epsilon = 0.0001f;
    private static HashSet<(BoxCollider2D, BoxCollider2D)> _contacts = new HashSet<(BoxCollider2D, BoxCollider2D)>();

    private static BoxCollider2D[] Live() => Object.FindObjectsOfType<BoxCollider2D>().Where(c => c.enabled).ToArray();

    public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
    {
        RaycastHit2D hit = new RaycastHit2D { distance = float.MaxValue };
        foreach (BoxCollider2D collider in Live().Where(c => (layerMask & 1 << c.gameObject.layer) != 0))
        {
            float[] box = collider.Box(), start = { origin.x, origin.y }, step = { direction.x, direction.y };
            float near = 0, far = distance;
            for (int axis = 0; axis < 2; axis++)
            {
                float enter = (box[axis] - start[axis]) / step[axis], leave = (box[axis + 2] - start[axis]) / step[axis];
                bool inside = box[axis] <= start[axis] && start[axis] <= box[axis + 2];
                near = step[axis] == 0 ? (inside ? near : float.MaxValue) : Math.Max(near, Math.Min(enter, leave));
                far = step[axis] == 0 ? far : Math.Min(far, Math.Max(enter, leave));
            }
            if (near <= far && near < hit.distance)
            {
                hit = new RaycastHit2D { collider = collider, distance = near };
            }
        }
        return hit;
    }

    internal static void Step(bool move)
    {
        BoxCollider2D[] live = Live();
        HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();
        foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
        {
            BoxCollider2D own = body.GetComponent<BoxCollider2D>();
            own = own && own.enabled ? own : null;
            if (move)
            {
                body.transform.position += new Vector3(Sweep(own, live, 0, body.linearVelocity.x * Time.deltaTime), 0);
                body.transform.position += new Vector3(0, Sweep(own, live, 1, body.linearVelocity.y * Time.deltaTime));
            }
            float[] box = own?.Box();
            foreach (BoxCollider2D other in live.Where(c => own && c.gameObject != own.gameObject && !touching.Contains((c, own)) && Overlap(box, c.Box(), Epsilon)))
            {
                touching.Add((own, other));
            }
        }
        HashSet<(BoxCollider2D, BoxCollider2D)> before = _contacts;
        _contacts = touching;
        before.Except(touching).ToList().ForEach(pair => Notify(pair.Item1, pair.Item2, "Exit"));
        touching.Except(before).ToList().ForEach(pair => Notify(pair.Item1, pair.Item2, "Enter"));
    }

    // How far a solid box moves along the axis before it meets a solid box that it does not overlap yet.
    private static float Sweep(BoxCollider2D own, BoxCollider2D[] live, int axis, float delta)
    {
        float[] box = own?.Box(), moved = own?.Box(axis, delta);
        foreach (BoxCollider2D other in live.Where(c => own && !own.isTrigger && !c.isTrigger && c.gameObject != own.gameObject))
        {
            float[] blocker = other.Box();
            if (!Overlap(box, blocker, -Epsilon) && Overlap(moved, blocker, -Epsilon))
            {
                delta = delta > 0 ? Math.Min(delta, blocker[axis] - box[axis + 2]) : Math.Max(delta, blocker[axis + 2] - box[axis]);
            }
        }
        return delta;
    }

    private static bool Overlap(float[] a, float[] b, float margin) =>
        a[0] < b[2] + margin && b[0] < a[2] + margin && a[1] < b[3] + margin && b[1] < a[3] + margin;

    private static void Notify(Collider2D a, Collider2D b, string phase)
    {
        bool trigger = a.isTrigger || b.isTrigger;
        foreach (var (self, other) in new[] { (a, b), (b, a) })
        {
            self.gameObject.Broadcast(trigger ? $"OnTrigger{phase}2D" : $"OnCollision{phase}2D", trigger ? other : new Collision2D { collider = other });
        }
    }
}
