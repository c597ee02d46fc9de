/*
 * An interactable that runs the base interaction, then opens its one assigned door.
 */
using UnityEngine;

public class KeyScript : InteractObject
{
    [SerializeField] private DoorScript doors;

    public override void Interact()
    {
        base.Interact();
        Debug.Log("Interact");
        OpenDoors();
    }

    private void OpenDoors()
    {
        doors.OpenDoor();
    }
}
