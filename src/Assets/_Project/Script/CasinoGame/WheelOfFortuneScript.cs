/*
 * Runs a wheel-of-fortune game. Instantiate builds one slice per entry in slotRewardsList, and
 * StartGame calls the base start and then launches SpinSlot. SpinSlot picks the prize first and
 * then spins the wheel until that prize sits under the arrow. The wheel turns in three phases,
 * each a SpinWheel coroutine that signals completion through the shared wheelSpinDone flag: full
 * speed, a slow-down, then slow speed with no end until SpinSlot stops it. gameCoroutine and
 * wheelCoroutine track the running coroutines so a new start can stop the old ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class WheelOfFortuneScript : GenericArcadeGame
{
    public SlotReward[] slotRewardsList;

    [Header("Time of Spinning before stopping at prize")]
    public float spinTime = 2f;
    public float slowSpinTime = 2f;

    [Header("Speed at begin and end before stopping at prize")]
    public float spinSpeed = 10f;
    public float spinSlow = 2f;
    public float arrowStopRange = 50f;


    [Header("UI")]
    public Transform mainWheel;
    public Transform wheelSliceParent;
    public GameObject wheelSlicePrefab;
    List<WheelSlice> wheelSliceList;
    public Transform arrowChoose;
    Coroutine gameCoroutine;
    Coroutine wheelCoroutine;
    bool wheelSpinDone;

    [Header("UI Slot Prize")]
    public SlotPrizePanelScript prizePanel;

    protected override void OnEnable()
    {
        base.OnEnable();
        adsButton.SetActive(false);
        prizePanel.OpenPanel(false);
    }

    protected override void Instantiate()
    {
        //Kill if already spinning
        if (gameCoroutine != null)
            StopCoroutine(gameCoroutine);

        wheelSliceList = new List<WheelSlice>();

        //Instantiate whhe slice
        for (int i = 0; i < slotRewardsList.Length; i++)
        {
            var item = Instantiate(wheelSlicePrefab, wheelSliceParent.position, wheelSliceParent.rotation, wheelSliceParent).GetComponent<WheelSlice>();
            item.InstantiateSlice(slotRewardsList[i], slotRewardsList.Length);
            // Slice i is turned to i*360/n degrees and its icon back by half a slice to centre it.
            // With 8 rewards, slice 3 sits at 135° and its icon holder at -22.5°.
            item.Rotate(i * 360f / slotRewardsList.Length, (180f / slotRewardsList.Length) * -1);
            wheelSliceList.Add(item);
        }

        //Instantiate PrizePanel Icon
        prizePanel.Instantiate(slotRewardsList);
    }

    protected override void StartGame()
    {
        //Deduct Ads Money
        base.StartGame();
        // After a watched ad the spin was free, so the price goes back to casinoPricePC for the
        // next spin.
        if (haveWatchAds)
        {
            haveWatchAds = false;
            spinPrice = casinoPricePC;
            SetCasinoPriceText(false);
        }

        if (gameCoroutine != null)
            StopCoroutine(gameCoroutine);

        if (wheelCoroutine != null)
            StopCoroutine(wheelCoroutine);

        gameCoroutine = StartCoroutine(SpinSlot());
        ShowSlotButton(false);
    }

    IEnumerator SpinSlot()
    {
        wheelSpinDone = false;
        wheelCoroutine = StartCoroutine(SpinWheel(spinTime, spinSpeed));

        //Play SFX Lever & Spin
        AudioManager.Instance.PlaySFX("slotLever");
        AudioManager.Instance.PlaySFX("slotSpin");

        //Alocate Prize
        var choosenReward = new SlotReward();
        // A spawnRate of -1 marks this placeholder, so the pity record below skips it; only a
        // reward with a positive rate gets recorded.
        choosenReward.spawnRate = -1; //MANDATORY FOR CHECK THE CONDITION IN THE FUTURE

        //Pitty Guaranteed Free Spin
        if (pitySystem == null || !pitySystem.GetGuaranteed(slotRewardsList, out choosenReward))
        {
            //Randomize winning slot based on spawn rate
            float totalSpawnRate = 0;
            foreach (SlotReward item in slotRewardsList)
                totalSpawnRate += item.spawnRate;

            // Weighted pick: each rate is subtracted until the roll fits. With rates 1 and 3 and a
            // roll of 2.5, the first entry fails and leaves 1.5, which the second entry takes.
            float random = UnityEngine.Random.Range(0, totalSpawnRate);
            foreach (SlotReward item in slotRewardsList)
            {
                if (random <= item.spawnRate)
                {
                    choosenReward = item;
                    break;
                }

                random -= item.spawnRate;
            }
        }

        //Record Pitty System
        if (pitySystem != null && choosenReward.spawnRate > 0)
        {
            pitySystem.GetReward(choosenReward.rewardType);
        }

        while (wheelSpinDone == false)
        {
            yield return null;
        }

        wheelSpinDone = false;
        // Slow-down phase: the speed eases linearly from spinSpeed to spinSlow over slowSpinTime.
        wheelCoroutine = StartCoroutine(SpinWheel(slowSpinTime, spinSlow, spinSpeed));

        while (wheelSpinDone == false)
        {
            yield return null;
        }

        // Endless slow spin; only the StopCoroutine below ends it, once the prize is under the
        // arrow.
        wheelCoroutine = StartCoroutine(SpinWheel(float.MaxValue, spinSlow));

        float random1 = UnityEngine.Random.Range(-arrowStopRange, arrowStopRange);
        float angleItem = 360f / wheelSliceList.Count;

        while (true)
        {
            SlotIcon itemInArrow = null;

            // Maps the wheel angle to the slice under the arrow. With 8 slices of 45° and z =
            // 100°, 100/45 truncates to 2, giving index 6. A z below 45° gives 8, which wraps to
            // 0.
            int numItem = wheelSliceList.Count - (int)(mainWheel.transform.localEulerAngles.z / angleItem);
            itemInArrow = wheelSliceList[(numItem == wheelSliceList.Count ? 0 : numItem)].slotIcon;
            if (itemInArrow.itemData.Equals(choosenReward))
            {
                float xPosChosse = arrowChoose.transform.position.x;
                float xPosItem = itemInArrow.transform.position.x;
                // Stops once the icon's x distance from the arrow, shifted by the random offset,
                // is within spinSlow*6. A spinSlow of 2 gives a 12-unit window.
                if (Mathf.Abs(xPosChosse - xPosItem - random1) <= spinSlow * 6)
                {
                    StopCoroutine(wheelCoroutine);
                    break;
                }
            }

            yield return null;
        }

        //Get Reward
        if (choosenReward.rewardEnum == RewardEnum.Object)
        {
            Transform itemSpawnPos = spawnPoints.GetRandomSpawnPoint();
            GetReward(choosenReward, itemSpawnPos);
        }
        else
        {
            GetReward(choosenReward);
        }

        //Reset
        wheelCoroutine = null;
        gameCoroutine = null;
        isPlaying = false;
        ShowSlotButton();
    }

    IEnumerator SpinWheel(float duration, float rotationSpeed, float rotationSpeedBefore = -1)
    {
        float timer = 0;
        WaitForSeconds waiter = new WaitForSeconds(0.025f);
        while (timer <= duration)
        {
            float speed = rotationSpeed;
            if (rotationSpeedBefore > 0)
            {
                // With rotationSpeedBefore 10, rotationSpeed 2 and duration 2, the halfway point
                // (timer 1) gives 2 + 8*0.5 = 6 degrees per step.
                speed = rotationSpeed + (rotationSpeedBefore - rotationSpeed) * (1 - timer / duration);
            }

            mainWheel.transform.Rotate(0, 0, speed);
            // The timer counts fixed 0.025 steps rather than measured time, and each step turns
            // the wheel once by speed degrees.
            timer += 0.025f;
            yield return waiter;
        }

        wheelSpinDone = true;
    }

    protected override void AfterWatchAds()
    {
        base.AfterWatchAds();

        spinPrice = 0;
        SetCasinoPriceText(true);
    }

    void ShowSlotButton(bool isShow = true)
    {
        playButton.SetActive(isShow);

        adsButton.SetActive(false);
    }
}
