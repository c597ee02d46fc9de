/*
 * Switches a door between blocking and passable by toggling its collider and sprite together;
 * opening always applies, while closing is skipped for doors marked to stay open.
 */
using UnityEngine;

public class DoorScript : MonoBehaviour
{
    [SerializeField] private Sprite closedSprite;
    [SerializeField] private Sprite openedSprite;
    [SerializeField] private bool stayOpened;
    [SerializeField] private bool interactable = true;

    private SpriteRenderer spriteRenderer;
    private Collider2D colliderComponent;
    private bool opened;

    private void Start()
    {
        // The components are fetched in Start, so OpenDoor or CloseDoor must not run before this
        // object has started.
        spriteRenderer = GetComponent<SpriteRenderer>();
        colliderComponent = GetComponent<Collider2D>();
    }

    public void OpenDoor()
    {
        colliderComponent.enabled = false;
        spriteRenderer.sprite = openedSprite;
        opened = true;
    }

    public void CloseDoor()
    {
        // This makes an opened door permanent.
        if (stayOpened)
        {
            return;
        }
        colliderComponent.enabled = true;
        spriteRenderer.sprite = closedSprite;
        opened = false;
    }
}
