/*
 * Runs a slot-machine arcade game: it builds columns of reward icons, scrolls them with
 * coroutines, picks an outcome and stops each column on the matching icon. Instantiate has to run
 * before StartGame, because it fills slotIconList and computes the layout limits that SpinSlot and
 * the column coroutines read. StartGame launches SpinSlot, which starts one SpinCollumn per
 * column, waits spinTime, then chooses a reward through the pity system or a weighted draw. It
 * replaces each spinning coroutine with StopSpinCollumn, and those coroutines count up the shared
 * columnFinish until SpinSlot can pay out and show the play button again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using System;
using System.Linq;

public class SlotSystem : GenericArcadeGame
{
    [Header("3 Reward Data Minimum, not using rewardDataList anymore")]
    public RewardData[] rewardDataList;
    public SlotReward[] slotRewardsList;

    public float spinTime = 2f;
    /// <summary>
    /// Cached and reused as the step delay by both column coroutines, so no new wait object is
    /// built on each frame step.
    /// </summary>
    WaitForSeconds waiter_0_025f = new WaitForSeconds(0.025f);

    [Header("Gameplay")]
    public float winningChance;

    [Header("UI")]
    public SlotPrizePanelScript prizePanelScript;
    public Transform[] slotIconColumnParent;
    public GameObject slotIconPrefab;
    SlotIcon[,] slotIconList;
    Coroutine gameCoroutine;
    List<Coroutine> columnCoroutine;
    float slotIconHeight;
    int addMoreSlot;
    int length;
    float columnHeight;
    float top;
    float middlePoint;
    float bottomLimit;
    float topLimit;
    /// <summary>
    /// Counts columns that have settled on their stop position; SpinSlot resets it to zero and
    /// polls it until it equals the column count.
    /// </summary>
    int columnFinish;

    protected override void OnEnable()
    {
        base.OnEnable();

        // A spin is not started from here; the ads button is hidden and the prize popup is closed
        // each time the machine is enabled.
        adsButton.SetActive(false);
        prizePanelScript.OpenPanel(false);
    }

    protected override void Instantiate()
    {
        //Kill if already spinning
        if (gameCoroutine != null)
            StopCoroutine(gameCoroutine);

        //Instantiate Slot Icon
        addMoreSlot = slotRewardsList.Length;
        // Each column holds 2N icons for N rewards, and the second half repeats the first half's
        // order, so the icon strip can wrap without a visible jump.
        length = slotRewardsList.Length + addMoreSlot;
        slotIconHeight = ((RectTransform)slotIconPrefab.transform).rect.height;
        columnHeight = length * slotIconHeight;

        slotIconList = new SlotIcon[slotIconColumnParent.Length, slotRewardsList.Length + addMoreSlot];
        for (int i = 0; i < slotIconColumnParent.Length; i++)
        {
            //Shuffle Array
            System.Random random = new System.Random();
            // The shared array is shuffled in place for every column, so each column gets its own
            // order, and slotIconList keeps the order each column received.
            random.Shuffle(slotRewardsList);

            //First show
            for (int j = 0; j < slotRewardsList.Length; j++)
            {
                SlotIcon slotItem = Instantiate(slotIconPrefab, slotIconColumnParent[i].position, slotIconColumnParent[i].rotation, slotIconColumnParent[i]).GetComponent<SlotIcon>();
                slotItem.AssignReward(slotRewardsList[j]);
                slotIconList[i, j] = slotItem;
            }

            //Spawn more slot for infinite spin
            for (int j = 0; j < addMoreSlot; j++)
            {
                SlotIcon slotItem = Instantiate(slotIconPrefab, slotIconColumnParent[i].position, slotIconColumnParent[i].rotation, slotIconColumnParent[i]).GetComponent<SlotIcon>();
                slotItem.AssignReward(slotRewardsList[j]);
                slotIconList[i, j + slotRewardsList.Length] = slotItem;
            }
        }

        top = columnHeight / 2f;
        middlePoint = columnHeight - ((RectTransform)slotIconColumnParent[0]).rect.height; //Panjang Collumn - Image HeaderSizeDelta.y
        // topLimit minus bottomLimit works out to N × slotIconHeight, one full cycle, so jumping
        // from bottomLimit to topLimit shows the same icons. For example, N=4 and height 100 give
        // -200 and 200, plus middlePoint/2.
        bottomLimit = -top + slotIconHeight * addMoreSlot / 2f + middlePoint / 2;
        topLimit = top - slotIconHeight * addMoreSlot / 2f + middlePoint / 2;

        //Instantiate PrizePanel Icon
        prizePanelScript.Instantiate(slotRewardsList);
    }

    protected override void StartGame()
    {
        //Deduct Ads Money
        base.StartGame();
        if (haveWatchAds)
        {
            haveWatchAds = false;
            // base.StartGame runs before this reset, so the zero price set by AfterWatchAds is
            // still the price in effect for this spin.
            spinPrice = casinoPricePC;
            SetCasinoPriceText(false);
        }

        if (gameCoroutine != null)
            StopCoroutine(gameCoroutine);

        columnCoroutine = new List<Coroutine>();
        gameCoroutine = StartCoroutine(SpinSlot());
        ShowSlotButton(false);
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

    IEnumerator SpinSlot()
    {
        for (int i = 0; i < slotIconColumnParent.Length; i++)
        {
            columnCoroutine.Add(StartCoroutine(SpinCollumn(i)));
        }

        //Play SFX Lever & Spin
        AudioManager.Instance.PlaySFX("slotLever");
        AudioManager.Instance.PlaySFX("slotSpin");

        //Wait until spin finished
        yield return new WaitForSeconds(spinTime);

        //Alocate Prize
        var choosenReward = new SlotReward();
        // -1 marks a losing spin, and the column stops and the payout both test for it.
        choosenReward.spawnRate = -1; //MANDATORY FOR CHECK THE CONDITION IN THE FUTURE

        //Pitty Guaranteed Free Spin
        if (pitySystem == null || !pitySystem.GetGuaranteed(slotRewardsList, out choosenReward))
        {
            if (UnityEngine.Random.Range(0, 100) < winningChance)
            {
                //Randomize winning slot based on spawn rate
                float totalSpawnRate = 0;
                foreach (SlotReward item in slotRewardsList)
                    totalSpawnRate += item.spawnRate;

                // Weighted pick: with rates 50, 30 and 20 and a roll of 65, the first item is
                // passed (65 > 50, leaving 15) and the second wins (15 ≤ 30).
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
        }

        //Record Pitty System
        if (pitySystem != null && choosenReward.spawnRate > 0)
        {
            pitySystem.GetReward(choosenReward.rewardType);
        }

        //Decide Reward for each Column
        float prevRewardIndex = -1;
        columnFinish = 0;
        for (int i = 0; i < slotIconColumnParent.Length; i++)
        {
            int rewardIndex = 0;

            //Set Reward
            if (choosenReward.spawnRate == -1)
            {
                rewardIndex = UnityEngine.Random.Range(0, slotRewardsList.Length);

                // On a loss, only the last column is compared with the one before it; bumping the
                // index to N still lands in the repeated second half, which shows the reward at
                // index 0.
                if (i == slotIconColumnParent.Length - 1 && slotIconList[i, rewardIndex].itemData == slotIconList[i - 1, (int)prevRewardIndex].itemData)
                    rewardIndex += 1;
            }
            else
            {
                for (int j = 0; j < slotRewardsList.Length; j++)
                {
                    // On a win, every column searches only its first N icons for the chosen
                    // reward.
                    if (slotIconList[i, j].itemData.Equals(choosenReward))
                    {
                        rewardIndex = j;
                        break;
                    }
                }
            }

            prevRewardIndex = rewardIndex;
            // Turns an icon index into the column offset that centres that icon. With N=4, height
            // 100 and index 0 it gives -350 (+middlePoint/2); that is below bottomLimit -200, so
            // one cycle (400) is added, giving 50.
            float stopPos = ((length / 2f) - 0.5f - (length - rewardIndex - 1)) * slotIconHeight + (middlePoint / 2);
            if (stopPos > topLimit)
                stopPos -= (slotIconHeight * slotRewardsList.Length);
            else if (stopPos < bottomLimit)
                stopPos += (slotIconHeight * slotRewardsList.Length);

            // The free-running spin has to be stopped first, or both coroutines would move the
            // same column.
            StopCoroutine(columnCoroutine[i]);
            columnCoroutine[i] = StartCoroutine(StopSpinCollumn(i, stopPos));
            // Staggers the stops 0.3 s apart, so the columns settle one after another.
            yield return new WaitForSeconds(0.3f);
        }

        while (columnFinish < slotIconColumnParent.Length)
            yield return null;

        //Get Reward
        if (choosenReward.spawnRate != -1)
        {
            if (choosenReward.rewardEnum == RewardEnum.Object)
            {
                Transform itemSpawnPos = spawnPoints.GetRandomSpawnPoint();
                GetReward(choosenReward, itemSpawnPos);
            }
            else
            {
                GetReward(choosenReward);
            }
        }
        else
        {
            AudioManager.Instance.PlaySFX("duck");
        }

        //Reset
        columnCoroutine.Clear();
        gameCoroutine = null;
        isPlaying = false;
        ShowSlotButton();
    }

    IEnumerator SpinCollumn(int slotNum)
    {
        while (true)
        {
            // Moves the column down 100 units every 0.025 s, until SpinSlot stops this coroutine.
            slotIconColumnParent[slotNum].transform.localPosition = new Vector3(0, slotIconColumnParent[slotNum].transform.localPosition.y - 100, 0);
            if (slotIconColumnParent[slotNum].transform.localPosition.y <= bottomLimit)
            {
                slotIconColumnParent[slotNum].transform.localPosition = new Vector3(0, topLimit, 0);
            }

            yield return waiter_0_025f;
        }
    }

    IEnumerator StopSpinCollumn(int slotNum, float stopPos)
    {
        // Slows to 10-unit steps while the column is at least 20 units above stopPos; if it is
        // already closer than that, or below it, the column snaps straight to stopPos.
        while (slotIconColumnParent[slotNum].transform.localPosition.y - stopPos >= 20)
        {
            slotIconColumnParent[slotNum].transform.localPosition = new Vector3(0, slotIconColumnParent[slotNum].transform.localPosition.y - 10, 0);
            if (slotIconColumnParent[slotNum].transform.localPosition.y <= bottomLimit)
            {
                slotIconColumnParent[slotNum].transform.localPosition = new Vector3(0, topLimit, 0);
            }

            yield return waiter_0_025f;
        }

        slotIconColumnParent[slotNum].transform.localPosition = new Vector3(0, stopPos, 0);
        columnFinish += 1;
        AudioManager.Instance.PlaySFX("slotStop");
    }
}
