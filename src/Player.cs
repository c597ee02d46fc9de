/*
 * Caches the player's own components on wake-up and publishes this player through a static
 * reference that other scripts can read.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(Movement))]
public class Player : MonoBehaviour
{
    public static Player Instance;
    public SpriteRenderer gfx;
    [HideInInspector] public Collider2D collider;
    [HideInInspector] public Movement movementScript;
    [HideInInspector] public Animator animator;
    [HideInInspector] public Health healthScript;

    private void Awake()
    {
        // This is assigned in Awake, so it stays unset until a player has woken, and if several
        // players wake, the last one wins.
        Instance = this;
        movementScript = GetComponent<Movement>();
        collider = GetComponent<Collider2D>();
        animator = GetComponent<Animator>();
        healthScript = GetComponent<Health>();
    }

    public void ReplayMenu()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
}
