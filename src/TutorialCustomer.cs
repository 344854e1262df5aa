/*
 * A tutorial customer that states its need in a dialogue bubble when it starts. It accepts a held
 * FoodItem only when MealValidator approves it for the customer's dietary profile. On acceptance
 * it takes the item, reports itself destroyed, stops receiving clicks, records a happy customer
 * with the TutorialManager, and removes itself after three seconds. A rejected meal gets a
 * complaint naming the needs. Selection highlighting does nothing for this customer.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialCustomer : MonoBehaviour, IInteractable, ITooltip
{
    /// <summary>
    /// Hidden in the Inspector and expected to be set by whatever spawns the customer, because
    /// RecordHappyCustomer is called on it.
    /// </summary>
    [HideInInspector]
    public TutorialManager tutorialManager;

    private bool _announced = false;
    public DietaryProfile dietaryNeeds;
    
    [SerializeField]
    private GameObject dialogue;
    private DialogueManager _dialogueManager;

    private void Start()
    {
        Debug.Log($"TutorialCustomer says: I need {dietaryNeeds}");
        _announced = true;
        
        // The bubble is created one unit above the customer, turned 90 degrees about the Y axis,
        // and parented to it so it is destroyed together with the customer.
        _dialogueManager = Instantiate(dialogue, transform.position + Vector3.up, Quaternion.Euler(0f, 90f, 0f), gameObject.transform).GetComponent<DialogueManager>();
        _dialogueManager.Show(transform.position, new List<string> { $"I'm running off of three hours of sleep because the baby’s teeth are coming in. Something warm and soft to help the kid wind down after dinner would be a massive help."});
    }

    public void Interact(Player player, out bool wasDestroyed)
    {
        wasDestroyed = false;
        Item currentItemHeld = player.CurrentItemHeld();
        // An empty hand or a non-food item produces no response.
        if (currentItemHeld != null && currentItemHeld is FoodItem)
        {
            if (MealValidator.IsValidMeal(currentItemHeld as FoodItem, dietaryNeeds))
            {
                _dialogueManager.Show(transform.position, new List<string> { $"Thank you! This is perfect!" });
                
                Debug.Log("TutorialCustomer happy! Meal accepted.");
                player.TakeItem(currentItemHeld);
                // Reporting destruction makes Player drop its selection and tooltip for this
                // customer.
                wasDestroyed = true;
                // Disabling the collider stops raycasts from reaching the customer during the
                // three-second delay before removal.
                GetComponent<Collider>().enabled = false;
                Destroy(gameObject, 3f);
                tutorialManager.RecordHappyCustomer();
                
            }
            else
            {
                string message = $"This isn't what I asked for. I asked fpr {dietaryNeeds}.";
                _dialogueManager.Show(transform.position, new List<string> { message });
                Debug.Log(message);
            }
        }
    }

    public void ShowInfo()
    {
        
    }

    public void HideInfo()
    {
        
    }

    public string GetTooltip()
    {
        return $"Tutorial Customer\nNeeds: {dietaryNeeds}";
    }
}
