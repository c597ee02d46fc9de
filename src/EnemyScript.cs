/*
 * Patrols an enemy back and forth between its waypoints and scans ahead for the player. The patrol
 * coroutine walks horizontally to the current target, pauses, picks the next waypoint and restarts
 * itself. Meanwhile Update casts a ray in the facing direction every fifth frame. Once the ray
 * hits the player, the patrol stops, the "Spoted" animation plays and the player takes 10 damage,
 * and scanning ends for good.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyScript : MonoBehaviour
{
    [SerializeField] private List<Transform> wayPoints = new List<Transform>();

    [SerializeField] private float _visionDistance = 6;
    [SerializeField] private float _chillTime = 2;
   
    private Animator _animator;
    private SpriteRenderer _spriteRenderer;
    private Collider2D _collider;
    [SerializeField] private float speed;

    private Transform target; //Patrolling target
    private bool _spottedAPlayer;

    [SerializeField] private LayerMask _seeLayerMask;

    private void Awake()
    {
        _animator = GetComponent<Animator>();
        _spriteRenderer = GetComponent<SpriteRenderer>();
        _collider = GetComponent<Collider2D>();

        // The list must hold at least one waypoint, or indexing throws here.
        target = wayPoints[0];
        StartCoroutine(MoveCoro());
    }


    private void Update()
    {
        if(_spottedAPlayer)
        {
            return;
        }

        // Casting only on frames divisible by 5 thins the raycasts to one in five frames.
        if(Time.frameCount % 5 == 0)
        {
            LookingForPlayer();
        }
    }
    private IEnumerator MoveCoro()
    {
        _animator.SetFloat("x", 1);
        // The sprite faces the target for the whole leg, which also sets the direction
        // LookingForPlayer casts along.
        _spriteRenderer.flipX = target.position.x - transform.position.x < 0;

        // Only x is compared and moved, so the enemy keeps its own height whatever the waypoint's
        // y is.
        while (Mathf.Abs(transform.position.x - target.position.x) > 0.01)
        {
            transform.position = Vector3.MoveTowards(transform.position, new Vector3(target.position.x, transform.position.y), speed * Time.deltaTime);
            // A zero-second wait resumes the loop on a later frame, so the move advances once per
            // frame.
            yield return new WaitForSeconds(0);
        }

        _animator.SetFloat("x", 0);

        yield return new WaitForSeconds(_chillTime);
        target = GetNewWaypoint();
        // Each finished leg starts a fresh coroutine instead of looping, so StopAllCoroutines is
        // enough to end the patrol.
        StartCoroutine(MoveCoro());
    }
    private Transform GetNewWaypoint()
    {
        // IndexOf returns the first match, so a waypoint listed twice always jumps to the entry
        // after its first occurrence. After the last entry the patrol wraps to index 0, for
        // example 0, 1, 2, 0 with three waypoints.
        if(wayPoints.IndexOf(target) + 1 < wayPoints.Count)
        {
            return wayPoints[wayPoints.IndexOf(target) + 1];
        }
        else
        {
            return wayPoints[0];
        }
    }

    private void LookingForPlayer()
    {
        RaycastHit2D hit = Physics2D.Raycast(transform.position, new Vector2(_spriteRenderer.flipX ? -1 : 1, 0), _visionDistance, _seeLayerMask);
    
        if(hit && hit.transform.GetComponent<Player>())
        {
            Debug.Log("Player");
            // Stopping the coroutines halts the patrol mid-leg. _spottedAPlayer then makes Update
            // skip all further scans.
            StopAllCoroutines();
            _animator.Play("Spoted");
            _spottedAPlayer = true;
            SpottedAPlayer();
        }
    }

    private void SpottedAPlayer()
    {
        Player.Instance.healthScript.Damage(10f);
    }

    private void Disable()
    {
        _collider.enabled = false;
        // Only this component is destroyed; the GameObject and its other components stay, with the
        // collider switched off.
        Destroy(this);
    }
}
