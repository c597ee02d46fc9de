/*
 * A plate that fires onPressEvent when a collider touches it and onDepressEvent when the last
 * collider leaves, swapping its sprite to match.
 */
using UnityEngine;
using UnityEngine.Events;

public class PressureButton : MonoBehaviour
{
    [SerializeField] private UnityEvent onPressEvent;
    [SerializeField] private UnityEvent onDepressEvent;
    [SerializeField] private Sprite activeSprite;
    [SerializeField] private Sprite unactiveSprite;

    /// <summary>
    /// This flag means each event fires only on a real change, so a second contact while pressed,
    /// or an exit while already released, does nothing.
    /// </summary>
    private bool pressed;
    private int contacts;

    private void OnCollisionEnter2D(Collision2D collision)
    {
        contacts++;
        PressButton();
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        if (--contacts == 0)
        {
            UnpressButton();
        }
    }

    private void PressButton()
    {
        if (pressed)
        {
            return;
        }
        // Listeners run before the flag and sprite change.
        onPressEvent.Invoke();
        pressed = true;
        GetComponent<SpriteRenderer>().sprite = activeSprite;
    }

    private void UnpressButton()
    {
        if (!pressed)
        {
            return;
        }
        onDepressEvent.Invoke();
        pressed = false;
        GetComponent<SpriteRenderer>().sprite = unactiveSprite;
    }
}
