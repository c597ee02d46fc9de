/*
 * Drives a melee boss that alternates between chasing the player and running through a list of
 * attack animations. Update does nothing while stunned or during the chill period after a full
 * attack sequence, and otherwise runs Move or Attack by state. EndAttack, CanAttack, OnStun and
 * OnUnstun flip the flags those methods read. EndAttack re-enables the collider and allows the
 * next attack after _attackCooldown.
 */
using System.Collections.Generic;
using UnityEngine;

public class Palo : MonoBehaviour
{
    [SerializeField] private float _minAttackDistance = 5;

    private Animator _animator;
    private SpriteRenderer _spriteRenderer;
    [SerializeField] private List<string> _attacksAnimations = new List<string>();

    private PaloState _paloState;
    [SerializeField] private float _moveSpeed;

    private Transform _player;

    private Collider2D _collider;

    [SerializeField] private float _chillingTime = 5;
    private float _curChillingTime;
    [SerializeField] private float _attackCooldown = 5;
    private int _curAttackAnimationIndex;

    private bool _attacking;
    private float _lastMovementDirection;


    private bool _stun;

    private void Awake()
    {
        _animator = GetComponent<Animator>();
        _spriteRenderer = GetComponent<SpriteRenderer>();
        _collider = GetComponent<Collider2D>();
    }

    private void Start()
    {
        _player = Player.Instance.transform;
        _curChillingTime = _chillingTime;
    }

    private void Update()
    {
        if (_stun)
        {
            return;
        }

        // The timer starts equal to _chillingTime so the boss acts on the first frame. Resetting
        // it to 0 after a sequence idles it for _chillingTime seconds.
        _curChillingTime += Time.deltaTime;

        if(_curChillingTime < _chillingTime)
        {
            _animator.SetFloat("x", 0);
            return;
        }

        switch (_paloState)
        {
            case PaloState.Moving:
                Move();
                break;
            case PaloState.Attacking:
                Attack();
                break;
        }
    }

    private void Move()
    {
        _animator.SetFloat("x", 1);
        transform.position = Vector3.MoveTowards(transform.position, new Vector3(this._player.transform.position.x, transform.position.y), _moveSpeed * Time.deltaTime);
        _spriteRenderer.flipX = _player.position.x - transform.position.x < 0;

        // Distance is horizontal only (see GetDistanceFromPlayer), so height differences never
        // stop an attack.
        if (GetDistanceFromPlayer() < _minAttackDistance) //Attack
        {
            _paloState = PaloState.Attacking;
        }
    }

    private void Attack()
    {
        _animator.SetFloat("x", 0);

        // While an attack is still in progress or cooling down, the boss stands still and waits
        // for CanAttack to clear the flag.
        if (_attacking)
        {
            return;
        }

        // The boss only returns to chasing between attacks, once the player has moved beyond
        // _minAttackDistance.
        if (GetDistanceFromPlayer() > _minAttackDistance) //Movement
        {
            _paloState = PaloState.Moving;
            return;
        }

        // The body collider is off until EndAttack switches it back on.
        _collider.enabled = false;

        _attacking = true;
        _spriteRenderer.flipX = _player.position.x - transform.position.x < 0;
        // Attacks play in list order; the index must be below the list count, so an empty list
        // throws here.
        _animator.Play(_attacksAnimations[_curAttackAnimationIndex]);

        _animator.SetBool("attacking", true);
        _curAttackAnimationIndex++;

        // After the last animation starts, the sequence resets. With three animations, indices 0,
        // 1 and 2 play, then the index reaches 3, returns to 0, and the boss goes back to chasing
        // after a full chill period.
        if (_curAttackAnimationIndex >= _attacksAnimations.Count)
        {
            _paloState = PaloState.Moving;
            _curChillingTime = 0;
            _curAttackAnimationIndex = 0;
            return;
        }
    }

    private float GetDistanceFromPlayer()
    {
        return Mathf.Abs(transform.position.x - _player.transform.position.x);
    }


    private void EndAttack()
    {
        _collider.enabled = true;
        _animator.SetBool("attacking", false);
        // _attacking stays true for _attackCooldown seconds more, so Attack keeps waiting until
        // CanAttack runs.
        Invoke("CanAttack", _attackCooldown);
        print(_attacking);
    }

    private void CanAttack()
    {
        _attacking= false;
    }

    #region Stunning
    private void OnStun()
    {
        _stun = true;
    }
    private void OnUnstun()
    {
        _stun= false;
    }
    #endregion
}
