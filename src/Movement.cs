using UnityEngine;
using UnityEngine.InputSystem;

public class Movement : MonoBehaviour
{
    private Player _player;
    private Rigidbody2D _rigidbody;

    [SerializeField] private float _speed = 5;
    private float _moveInput;

    private void Awake()
    {
        _player = GetComponent<Player>();
        _rigidbody = GetComponent<Rigidbody2D>();
    }

    private void Update()
    {
        _rigidbody.linearVelocity = new Vector2(_moveInput * _speed, _rigidbody.linearVelocity.y);
        _player.animator.SetFloat("x", Mathf.Abs(_moveInput));

        if(_moveInput != 0)
        {
            _player.gfx.flipX = _moveInput < 0;
        }
    }

    public void OnMove(InputAction.CallbackContext context)
    {
        _moveInput = context.ReadValue<Vector2>().x;
    }

    public void OnClimb(InputAction.CallbackContext context)
    {
        if(!context.started)
        {
            return;
        }

        float direction = context.ReadValue<float>();
        Transform nearestExit = null;
        float nearestDistance = 0;

        foreach (Stairs stairs in Stairs.curStairs)
        {
            foreach (Transform exit in stairs._exitPositions)
            {
                bool thatWay = (exit.position.y - transform.position.y) * direction > 0;
                float distance = Vector2.Distance(transform.position, exit.position);
                if (thatWay && (!nearestExit || distance < nearestDistance))
                {
                    nearestExit = exit;
                    nearestDistance = distance;
                }
            }
        }

        if(nearestExit)
        {
            transform.position = nearestExit.position;
        }
    }
}
