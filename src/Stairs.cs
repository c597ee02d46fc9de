/*
 * Keeps a static list of the stairs whose trigger the player currently overlaps, adding on entry
 * and removing on exit.
 */
using System.Collections.Generic;
using UnityEngine;

public class Stairs : MonoBehaviour
{
    /// <summary>
    /// This list is shared by every instance, and the Contains checks keep each stairs in it at
    /// most once.
    /// </summary>
    public static List<Stairs> curStairs = new List<Stairs>();

    public List<Transform> _exitPositions;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.GetComponent<Player>() && !curStairs.Contains(this))
        {
            curStairs.Add(this);
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.GetComponent<Player>() && curStairs.Contains(this))
        {
            curStairs.Remove(this);
        }
    }
}
