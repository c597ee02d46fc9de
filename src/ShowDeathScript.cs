/*
 * Each frame, the menu is shown while the watched health is at or below zero and hidden otherwise.
 */
using UnityEngine;

public class ShowDeathScript : MonoBehaviour
{
    [SerializeField] private GameObject menu;
    [SerializeField] private Health health;

    private void Update()
    {
        if (health._health <= 0)
        {
            menu.SetActive(true);
        }
        else
        {
            menu.SetActive(false);
        }
    }
}
