/*
 * Base class for objects the player can interact with. On Awake it spawns an "InteractUi" prefab
 * from Resources as a child, writes the object's name into it and hides it. Enable shows or hides
 * that panel, and subclasses override Interact for the actual effect.
 */
using UnityEngine;
using TMPro;
public class InteractObject : MonoBehaviour
{
    public float interactDistance = 3;
    public string interactAnimationName = "Interact";
    [SerializeField] private string _interactObjectName;
    private InteractUiHandler _interactUiHandler;

    protected virtual void Awake()
    {
        //Ui
        _interactUiHandler = CreateInteractUI().GetComponent<InteractUiHandler>();
        _interactUiHandler.interactObjectNameText.text = _interactObjectName;
        // The panel starts hidden; InteractSystem shows it only for the nearest object in range.
        Enable(false);
    }

    public virtual void Interact()
    {

    }
    public virtual void Enable(bool enable)
    {
        _interactUiHandler._interactPanel.SetActive(enable);
    }


    protected virtual Transform CreateInteractUI()
    {
        Transform interactUi = Instantiate(Resources.Load<GameObject>("InteractUi")).transform;
        interactUi.SetParent(this.transform);
        // The zero local position puts the UI exactly on this object's origin.
        interactUi.localPosition = Vector3.zero;
        return interactUi;
    }

}
