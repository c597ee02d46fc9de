/*
 * Tracks hit points for a character and drives its animator. Damage subtracts from _health and
 * plays "Damage". Once health reaches zero or below, it plays "Death" through the overridable
 * Death instead.
 */
using UnityEngine;

public class Health : MonoBehaviour
{
    protected Animator _animator;

    [SerializeField] protected float _startHealth;
    public float _health;

    protected virtual void Awake()
    {
        _animator= GetComponent<Animator>();
        _health= _startHealth;
    }

    public virtual void Damage(float damage) {
        
        _health -= damage;
        print("health");

        // Exactly zero counts as dead. With 1 health and 1 damage the result is 0, so Death runs
        // and "Damage" is skipped.
        if (_health <= 0)
        {
            Death();
            return;
        }

        _animator.Play("Damage");
    }

    protected virtual void Death()
    {
        _animator.Play("Death");
    }
}
