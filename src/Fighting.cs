/*
 * Handles the player's melee attack from an input callback. Each press that starts while attacks
 * are allowed plays the "Attack" animation and casts a short horizontal ray in the sprite's facing
 * direction. The first object on the attack layers that has a Health component takes
 * _attackDamage. CantAttack, EndAttack and CanAttack toggle the _canAttack gate; EndAttack reopens
 * it after _attackCooldown.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class Fighting : MonoBehaviour
{
    private Player _player;

    [SerializeField] private float _maxAttackDistance = 2;
    [SerializeField] private float _attackDamage = 1;
    private float _attackCooldown;

    private bool _canAttack;

    [SerializeField] private LayerMask _attackLayerMask;
    private void Awake()
    {
        _player = GetComponent<Player>();

        _canAttack = true;
    }

    public void OnAttack(InputAction.CallbackContext context)
    {
        if(!_canAttack)
        {
            return;
        }

        // Only the started phase counts, so holding or releasing the button does not attack again.
        if(!context.started)
        {
            return;
        }

        _player.animator.Play("Attack");
        RaycastHit2D hit = Physics2D.Raycast(transform.position, new Vector2(_player.gfx.flipX ? -1 : 1, 0), _maxAttackDistance, _attackLayerMask);

        // The damage goes through the virtual Damage, so an EnemyHealth target can still reject a
        // hit from the front.
        if(hit && hit.transform.GetComponent<Health>())
        {
            print(hit.transform);
            hit.transform.GetComponent<Health>().Damage(_attackDamage);
        }
    }

    private void EndAttack()
    {
        Invoke("CanAttack", _attackCooldown);
    }

    private void CanAttack()
    {
        _canAttack = true;
    }
    private void CantAttack()
    {
        _canAttack= false;
    }
}
