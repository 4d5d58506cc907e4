/*
 * Radio aura that tracks the customers inside its radius, telling each one when it enters or
 * leaves and telling them all when the aura pauses or ends. Starting is refused once the elapsed
 * time has reached duration, and a battery item handed to the radio winds the elapsed time back.
 * The object's tag is switched while the radio plays and switched back when it stops.
 */
using System.Collections.Generic;
using UnityEngine;

public class RadioItemAura : BaseItemAura
{
    [Header("Pop Up Text")]
    public string[] durationEmptyPopUpText = new string[]{"Duration empty!", "Durasi habis!"};
    public float customerBonusRating = 0;

    /// <summary>
    /// Kept so that pause and end can tell every customer still inside to leave.
    /// </summary>
    List<CustomerNPCScript> customersInRadius = new List<CustomerNPCScript>();

    protected override void OnObjectSelectionEntered(Collider other)
    {
        var npcScript = other.GetComponent<CustomerNPCScript>();
        if (npcScript != null)
        {
            npcScript.EnteredRadioRadius(this);

            // A repeated trigger enter still notifies the customer, but the customer is added to
            // the list only once.
            if (!customersInRadius.Contains(npcScript)) {
                customersInRadius.Add(npcScript);
            }
        }
    }

    protected override void OnObjectSelectionExited(Collider other)
    {
        var npcScript = other.GetComponent<CustomerNPCScript>();
        if (npcScript != null)
        {
            npcScript.ExitedRadioRadius(this);
            customersInRadius.Remove(npcScript);
        }
    }

    // ? Yang handle tagnya di dalem
    public override void ItemAuraStart(bool forceRestart = false, bool isStartedOnLoad = false)
    {
        // Starts only while time remains. A drained radio instead queues a popup, except while
        // loading.
        if (ItemDuration < duration)
        {
            base.ItemAuraStart(forceRestart, isStartedOnLoad);

            // The tag changes while the radio plays and goes back to "PickableInteractable" on
            // pause or end.
            gameObject.tag = "MiscPickables";

            // Clears the player's looked-at interaction name once the radio starts.
            GameManager.Instance.playerScript.ClearLookedAtInteractionName();
        }
        else
        {
            // show popup kalo masih kehabisan durasinya
            if (!isStartedOnLoad)
            {

                PopupTextData popupTextData = new PopupTextData(durationEmptyPopUpText, null, 1f);
                Singleton<PopupTextManager>.Instance.AddTextToQueue(popupTextData, "Left Popup Text", PopupTextManager.BackgroundTemplate.None);
            }
        }

    }

    // ? Yang handle tagnya di dalem
    public override void ItemAuraPause()
    {
        base.ItemAuraPause();

        gameObject.tag = "PickableInteractable";

        // No trigger exit fires when the collider is disabled, so customers are told to leave here
        // and the list is then emptied.
        foreach (var customer in customersInRadius)
        {
            customer.ExitedRadioRadius(this);
        }
        customersInRadius.Clear();
    }
    // ? Yang handle tagnya di dalem
    protected override void OnItemAuraEnded()
    {
        base.OnItemAuraEnded();

        gameObject.tag = "PickableInteractable";

        // Same release as on pause, so customers do not keep the radio's effect once it has run
        // out.
        foreach (var customer in customersInRadius)
        {
            customer.ExitedRadioRadius(this);
        }
        customersInRadius.Clear();
    }

    // ? Ini untuk ngurangin duration, atau ngisi batere.
    public void IsiBaterai(GameObject obj)
    {
        // Only objects flagged Batere that carry an ItemAuraDurationIncreaseScript count as
        // batteries.
        EntityEnumFlag componentObj = obj.GetComponent<EntityEnumFlag>();
        if (componentObj != null && componentObj.EntityEnum.HasFlag(EntityEnum.Batere))
        {
            ItemAuraDurationIncreaseScript itemObj = componentObj.GetComponent<ItemAuraDurationIncreaseScript>();
            if (itemObj != null)
            {
                // Winds the elapsed time back and clamps it at 0. For example, elapsed 4 with an
                // increase of 3 gives 1, and an increase of 6 gives −2, which is clamped to 0.
                ItemDuration -= itemObj.durationIncrease;
                if (ItemDuration < 0)
                {
                    ItemDuration = 0;
                }

                // Spawns the battery's particle at the radio's position and then makes the player
                // release the held object.
                itemObj.SpawnDestroyParticle(transform);
                GameManager.Instance?.playerScript.ReleaseHeldObj("");
            }
        }
    }
}
