/*
 * An interactable that switches to its activated sprite and opens both its single assigned door
 * and every door in its list.
 */
using System.Collections.Generic;
using UnityEngine;

public class LeverScript : InteractObject
{
    [SerializeField] private DoorScript doors;
    [SerializeField] private Sprite activatedSprite;
    [SerializeField] private List<DoorScript> doorsList = new List<DoorScript>();

    public override void Interact()
    {
        base.Interact();
        OpenDoors();
    }

    private void OpenDoors()
    {
        GetComponent<SpriteRenderer>().sprite = activatedSprite;
        doors.OpenDoor();
        // With an empty list, only the single door opens.
        if(doorsList.Count > 0)
        {
            foreach (DoorScript door in doorsList)
            {
                door.OpenDoor();
            }
        }
    }
}
