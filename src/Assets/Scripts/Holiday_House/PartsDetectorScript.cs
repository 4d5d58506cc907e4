/*
 * Gathers the chairs and accessories inside a table's trigger and gives each gathered chair the
 * table's combined bonus. Accessory effects are stored in one EffectAndObject list per effect
 * type. For each effect type, the total is the table's own value plus the highest value from each
 * of four accessory object types, cached in the max fields. Accessory changes recompute these
 * totals and then push them to every chair, and a joining chair gets the current totals.
 * IsPartOfSet stops a chair or accessory from being claimed twice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;


/// <summary>
/// One effect value paired with the object that gave it and that object's type, so values can be
/// grouped by type for the totals and removed by source object.
/// </summary>
[Serializable]
public class EffectAndObject
{
    public float value;
    public GameObject obj;
    public EquipmentEffectObjectType objType;


    public EffectAndObject (GameObject obj, float value, EquipmentEffectObjectType type)
    {
        this.value = value;
        this.obj = obj;
        this.objType = type;
    }
}
public class PartsDetectorScript : MonoBehaviour
{
    /// <summary>
    /// An accessory with several effects appears in several of these lists under the same obj.
    /// </summary>
    List<EffectAndObject> waitingTimeBonuses = new List<EffectAndObject>();
    List<EffectAndObject> eatingTimeBonuses = new List<EffectAndObject>();
    List<EffectAndObject> ratingBonuses = new List<EffectAndObject>();
    List<ChairScript> chairs = new List<ChairScript>();
    float tableWaitingTimeBonus;
    float tableEatingTimeBonus;
    float tableRatingBonus;
    /// <summary>
    /// Cached totals that SetChairMaxBonus copies to chairs; UpdateAllMaxBonus must refresh them
    /// before the chairs are updated.
    /// </summary>
    float maxWaitingTimeBonus;
    float maxEatingTimeBonus;
    float maxRatingBonus;

    [Header("Canvas")]
    public GameObject[] chairAmountCanvas;
    public TextMeshProUGUI[] chairAmountText;

    private void Start()
    {
        // The table's own bonuses are read first because UpdateAllMaxBonus adds them in.
        GetSelfBonus();
        UpdateAllMaxBonus();
        UpdateChairAmountText();
    }

    /// <summary>
    /// Dapatin bonus dari diri sendiri dulu (table)
    /// </summary>
    void GetSelfBonus()
    {
        // Searches this object and its parents. If none is found, the table fields keep their
        // previous values; when several effects share a type, the last one wins.
        var equipmentEffect = GetComponentInParent<EquipmentEffectScript>();
        if (equipmentEffect != null)
        {
            foreach (var item in equipmentEffect.effects)
            {
                if (item.type == EffectType.WaitingTime)
                    tableWaitingTimeBonus = item.value;
                else if (item.type == EffectType.EatingTime)
                    tableEatingTimeBonus = item.value;
                else if (item.type == EffectType.Rating)
                    tableRatingBonus = item.value;
            }
        }
    }


    void SetChairMaxBonus(ChairScript chair)
    {
            // Overwrites rather than adds, so the chair holds this detector's current totals.
            chair.AdditionalWaitingTimeBonus = maxWaitingTimeBonus;
            chair.AdditionalEatingTimeBonus = maxEatingTimeBonus;
            chair.AdditionalRatingBonus = maxRatingBonus;
    }

    void UpdateAllChairBonuses()
    {
        foreach (var chair in chairs)
        {
            SetChairMaxBonus(chair);
        }
    }

    void UpdateAllMaxBonus()
    {
        UpdateMaxWaitingTimeBonus();
        UpdateMaxEatingTimeBonus();
        UpdateMaxRatingBonus();
    }

    void UpdateMaxWaitingTimeBonus()
    {
        if (waitingTimeBonuses.Count > 0)
        {
            // Only the highest value of each object type counts, so two accessories of one type
            // don't stack, and a type with no entries adds 0 through DefaultIfEmpty. Example:
            // TempatBumbu entries 2 and 5, one Koran at 3 and a table value of 1 give 1 + 5 + 0 +
            // 3 + 0 = 9. Entries of other object types stay in the list but add nothing.
            var bumbu = waitingTimeBonuses.Where(x => x.objType == EquipmentEffectObjectType.TempatBumbu).Select(x => x.value).DefaultIfEmpty(0).Max();
            var sendok = waitingTimeBonuses.Where(x => x.objType == EquipmentEffectObjectType.TempatSendok).Select(x => x.value).DefaultIfEmpty(0).Max();
            var koran = waitingTimeBonuses.Where(x => x.objType == EquipmentEffectObjectType.Koran).Select(x => x.value).DefaultIfEmpty(0).Max();
            var tissue = waitingTimeBonuses.Where(x => x.objType == EquipmentEffectObjectType.Tissue).Select(x => x.value).DefaultIfEmpty(0).Max();
            maxWaitingTimeBonus = tableWaitingTimeBonus + bumbu + sendok + koran + tissue;
        }
        else
            maxWaitingTimeBonus = tableWaitingTimeBonus;
         
    }

    void UpdateMaxEatingTimeBonus()
    {
        if (eatingTimeBonuses.Count > 0)
        {
            var bumbu = eatingTimeBonuses.Where(x => x.objType == EquipmentEffectObjectType.TempatBumbu).Select(x => x.value).DefaultIfEmpty(0).Max();
            var sendok = eatingTimeBonuses.Where(x => x.objType == EquipmentEffectObjectType.TempatSendok).Select(x => x.value).DefaultIfEmpty(0).Max();
            var koran = eatingTimeBonuses.Where(x => x.objType == EquipmentEffectObjectType.Koran).Select(x => x.value).DefaultIfEmpty(0).Max();
            var tissue = eatingTimeBonuses.Where(x => x.objType == EquipmentEffectObjectType.Tissue).Select(x => x.value).DefaultIfEmpty(0).Max();
            maxEatingTimeBonus = tableEatingTimeBonus + bumbu + sendok + koran + tissue;
        }
        else
            maxEatingTimeBonus = tableEatingTimeBonus;
    }

    void UpdateMaxRatingBonus()
    {
        if (ratingBonuses.Count > 0)
        {
            var bumbu = ratingBonuses.Where(x => x.objType == EquipmentEffectObjectType.TempatBumbu).Select(x => x.value).DefaultIfEmpty(0).Max();
            var sendok = ratingBonuses.Where(x => x.objType == EquipmentEffectObjectType.TempatSendok).Select(x => x.value).DefaultIfEmpty(0).Max();
            var koran = ratingBonuses.Where(x => x.objType == EquipmentEffectObjectType.Koran).Select(x => x.value).DefaultIfEmpty(0).Max();
            var tissue = ratingBonuses.Where(x => x.objType == EquipmentEffectObjectType.Tissue).Select(x => x.value).DefaultIfEmpty(0).Max();
            maxRatingBonus = tableRatingBonus + bumbu + sendok + koran + tissue;
        }
        else
            maxRatingBonus = tableRatingBonus;
    }

    void RemoveBonuses(GameObject obj)
    {
        // Matches by object, so every effect an accessory contributed is removed together.
        waitingTimeBonuses.RemoveAll(x => x.obj == obj);
        eatingTimeBonuses.RemoveAll(x => x.obj == obj);
        ratingBonuses.RemoveAll(x => x.obj == obj);
    }

    public void TablePickedUp()
    {
        // Drops every accessory bonus and releases every chair, leaving only the table's own bonus
        // in the totals and a count of 0 in the text.
        waitingTimeBonuses.Clear();
        eatingTimeBonuses.Clear();
        ratingBonuses.Clear();
        GetSelfBonus();
        UpdateAllMaxBonus();
        foreach (var chair in chairs)
        {
            chair.IsPartOfSet = false;
            chair.RemoveAllAdditionalBonus();
        }
        chairs.Clear();
        UpdateChairAmountText();
    }
    private void UpdateChairAmountText()
    {
        foreach (var item in chairAmountText)
        {
            item.text = chairs.Count.ToString();
        }
    }
    private void OnTriggerEnter(Collider other)
    {
        // Overlapping the PlaceableGroundHome layer hides the chair-count canvases; OnTriggerExit
        // shows them again when that overlap ends.
        if (other.gameObject.layer == LayerMask.NameToLayer("PlaceableGroundHome"))
        {
            foreach (var item in chairAmountCanvas)
            {
                item.SetActive(false);
            }
        }
        else
        {
            if (other.CompareTag("Chair"))
            {
                var chair = other.GetComponent<ChairScript>();
                if (chair != null)
                {
                    // A chair whose IsPartOfSet is already set is skipped, so it is counted by one
                    // detector only.
                    if (chair.IsPartOfSet)
                        return;
                    else
                    {
                        if (!chairs.Contains(chair))
                        {
                            chairs.Add(chair);
                            chair.IsPartOfSet = true;
                            // The new chair takes the totals as they stand. They are not
                            // recomputed, because chairs don't feed into them.
                            SetChairMaxBonus(chair);
                            UpdateChairAmountText();
                        }
                    }
                }
            }
            else if (!other.CompareTag("Table"))
            {
                // Anything other than a chair or a table that carries an EquipmentEffectScript
                // counts as an accessory.
                var equipment = other.GetComponent<EquipmentEffectScript>();
                if (equipment != null)
                {
                    // The flag is set before the effects are read, which claims the accessory for
                    // this detector.
                    if (equipment.IsPartOfSet)
                        return;
                    else
                        equipment.IsPartOfSet = true;

                    foreach (var item in equipment.effects)
                    {
                        if (item.type == EffectType.WaitingTime)
                            waitingTimeBonuses.Add(new EffectAndObject(equipment.gameObject, item.value, equipment.objectType));
                        else if (item.type == EffectType.EatingTime)
                            eatingTimeBonuses.Add(new EffectAndObject(equipment.gameObject, item.value, equipment.objectType));
                        else if (item.type == EffectType.Rating)
                            ratingBonuses.Add(new EffectAndObject(equipment.gameObject, item.value, equipment.objectType));
                    }

                    // Totals are recomputed before the chairs are updated, since chairs copy the
                    // cached fields.
                    UpdateAllMaxBonus();
                    UpdateAllChairBonuses();
                }
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("PlaceableGroundHome"))
        {
            foreach (var item in chairAmountCanvas)
            {
                item.SetActive(true);
            }
        }
        else
        {
            if (other.CompareTag("Chair"))
            {
                var chair = other.GetComponent<ChairScript>();
                if (chair != null)
                {
                    if (chairs.Contains(chair))
                    {
                        chairs.Remove(chair);
                        chair.IsPartOfSet = false;
                        // A leaving chair loses the bonuses this detector gave it.
                        chair.RemoveAllAdditionalBonus();
                        UpdateChairAmountText();
                    }
                }
            }
            else if (!other.CompareTag("Table"))
            {
                var equipment = other.GetComponent<EquipmentEffectScript>();
                // An accessory is released only if this detector holds at least one bonus entry
                // from it, so one claimed by another detector is left alone.
                if (equipment != null && waitingTimeBonuses.Concat(eatingTimeBonuses).Concat(ratingBonuses).Any(x => x.obj == equipment.gameObject))
                {
                    equipment.IsPartOfSet = false;

                    RemoveBonuses(equipment.gameObject);

                    UpdateAllMaxBonus();
                    UpdateAllChairBonuses();
                }
            }
        }
    }


    
}
