/*
 * Deals 10 damage to the player whenever anything collides with the door.
 */
using UnityEngine;

public class FinalDoorScript : MonoBehaviour
{
    private void OnCollisionEnter2D(Collision2D collision)
    {
        Player.Instance.healthScript.Damage(10);
    }
}
