/*
 * Each frame, it picks the nearest InteractObject within that object's own interactDistance and
 * shows only that object's prompt. On an input press it calls Interact and plays the object's
 * interactAnimationName on the player. CanInteract and CantInteract toggle a gate that blocks
 * presses without affecting the prompt.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class InteractSystem : MonoBehaviour
{
    private Player _player;

    private InteractObject _curInteractObject;

    private bool _canInteract;

    private void Awake()
    {
        _player = GetComponent<Player>();
        _canInteract = true;
    }

    private void Update()
    {
        _curInteractObject = GetCurrentInteractObject();

        // Every prompt is hidden first and then only the current one is re-shown, so an object
        // that drops out of range loses its prompt on the next frame.
        foreach (InteractObject interactObject in FindObjectsOfType<InteractObject>())//Ui 
        {
            interactObject.Enable(false);
        }

        if(_curInteractObject)
        {
            _curInteractObject.Enable(true);
        }
    }

    private InteractObject GetCurrentInteractObject()
    {
        InteractObject curInteractObject = null;
        // 999 acts as the starting best distance. Since only objects within their interactDistance
        // reach the comparison, this cap never rules out a candidate unless that distance is at
        // least 999.
        float nearestDistance = 999;

        foreach (InteractObject interactObject in FindObjectsOfType<InteractObject>())
        {
            if (CanUseGameObject(interactObject))
            {
                float distance = Vector2.Distance(transform.position, interactObject.transform.position);
                // The strict comparison keeps the first object found when two are equally near.
                if (distance < nearestDistance)
                {
                    nearestDistance = distance;
                    curInteractObject = interactObject;
                }
            }
        }

        return curInteractObject;
    }
    private bool CanUseGameObject(InteractObject interactObject)
    {
        // Range is per object, so an object with interactDistance 5 qualifies at distance 4 while
        // one with 3 does not.
        if (Vector2.Distance(transform.position, interactObject.transform.position) <= interactObject.interactDistance)
        {
            return true;
        }

        return false;
    }

    public void OnInteract(InputAction.CallbackContext context)
    {
        // The object cached in the last Update is used, not one searched again at press time.
        if (!_curInteractObject || !_canInteract)
        {
            return;
        }

        if (context.started)
        {
            _curInteractObject.Interact();
            _player.animator.Play(_curInteractObject.interactAnimationName);
        }
    }

    #region Locking and Unlocking InteractSystem
    private void CanInteract()
    {
        _canInteract = true;
    }
    private void CantInteract()
    {
        _canInteract = false;
    }

    #endregion
}
