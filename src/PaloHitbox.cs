/*
 * Applies _damage to a Player whose collider enters this trigger.
 */
using UnityEngine;

public class PaloHitbox : MonoBehaviour
{
    [SerializeField] private float _damage = 1;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        Player player = collision.GetComponent<Player>();

        if(player)
        {
            player.healthScript.Damage(_damage);
        }
    }
}
