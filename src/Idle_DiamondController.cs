/*
 * Clickable diamond on a house: a click claims the house's diamonds, plays the claim animation and
 * hides the parent object 0.8 seconds later.
 */
using UnityEngine;

public class Idle_DiamondController : MonoBehaviour
{
    [SerializeField] private GameObject controller;
    private Idle_HouseController idle_HouseController;
    private Animator animator;

    void Awake()
    {
        idle_HouseController = controller.GetComponent<Idle_HouseController>();
        animator = GetComponent<Animator>();
    }

    private void OnMouseDown()
    {        
        GetDiamonds();
    }

    private void GetDiamonds()
    {
        idle_HouseController.ClaimDiamonds();
        animator.SetTrigger("claim");
        // The delay lets the claim animation play before the object is hidden.
        Invoke("SetUnactive", .8f);
    }

    private void SetUnactive()
    {
        gameObject.transform.parent.gameObject.SetActive(false);
    }
}
