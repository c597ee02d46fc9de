/*
 * Lets an enemy be hurt only from behind. A hit counts only when the player's sprite is flipped
 * the same way as the enemy's and the player stands on the side the enemy is turned away from.
 */
using UnityEngine;

public class EnemyHealth : Health
{
    private SpriteRenderer _spriteRenderer;
    protected override void Awake()
    {
        _spriteRenderer= GetComponent<SpriteRenderer>();
        base.Awake();
    }
    public override void Damage(float damage)
    {
        if(Player.Instance.gfx.flipX != _spriteRenderer.flipX)
        {
            return;
        }

        // A flipped enemy needs the player to its right (positive x difference); an unflipped one
        // needs the player to its left.
        if(_spriteRenderer.flipX)
        {
            if(Player.Instance.transform.position.x - transform.position.x < 0)
            {
                return;
            }
        }
        else
        {
            if(Player.Instance.transform.position.x - transform.position.x > 0)
            {
                return;
            }
        }

        base.Damage(damage);
    }
}
