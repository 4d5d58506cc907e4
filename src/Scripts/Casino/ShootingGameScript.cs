/*
 * Drives an arcade shooting game that is split into stages. Each stage runs repeated timed waves
 * that spawn targets at random times and positions. Update advances the stage when the score meets
 * the next stage's threshold, restarts a wave when its time runs out, and spawns at most one
 * queued target per frame. Targets report back through ScoreTarget, Damage and Despawn. Score and
 * health updates take effect only while isPlaying, and either can end the game. EndGame picks a
 * weighted reward from the score bracket, and ClaimPrize grants it, twice after an ad.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class ShootingGameScript : GenericArcadeGame
{
    [Header("UI")]
    public GameObject MenuPanel;
    public GameObject GameoverPanel;

    [Header("GameplayUI")]
    public TextMeshProUGUILanguage scoreText;
    public TextMeshProUGUILanguage scoreTargetText;
    public GameObject[] healthIcon;

    [Header("GameoverUI")]
    public TextMeshProUGUI finalScoreText;
    public SlotIcon prizeIcon;

    [Header("Gameplay")]
    public Transform bakso;
    public Transform targetParent;
    public int maxScore;
    public int maxHealth;
    public Transform[] spawnPos;

    [Header("(random between min/max spawnQuantity)lalat will spawn every wave")]
    public List<ShootingStage> stages;
    
    [Header("Reward")]
    public List<ShootingGameReward> gameRewards;

    [Header("Ads")]
    public GameObject willReceiveAdsBonus;

    int currStage;
    int currHealth;
    int currScore;
    List<ShootingTargetScript> targetScripts = new List<ShootingTargetScript>();
    /// <summary>
    /// Reset to 0 by each StartWave, and compared with both the stage's waveTime and the queued
    /// spawn times.
    /// </summary>
    public float waveTimer;

    /// <summary>
    /// Kept sorted by ascending timer so that only the first entry needs checking. It is replaced
    /// wholesale on each new wave, which drops any spawns that have not happened yet.
    /// </summary>
    List<TargetSpawnTime> targetSpawns = new List<TargetSpawnTime>();

    SlotReward currReward;

    protected override void Instantiate()
    {
        base.Instantiate();
        SetPanel(ShootingGamePanel.Menu);
        targetScripts = new List<ShootingTargetScript>();
        targetSpawns = new List<TargetSpawnTime>();
        currReward = new SlotReward();
        // A spawnRate of -1 marks "no reward", and ClaimPrize only grants a reward when spawnRate
        // is positive.
        currReward.spawnRate = -1;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    protected override void StartGame()
    {
        base.StartGame();
        Singleton<AudioManager>.Instance.PlaySFX("buttonClickPixel");
        UpdateHealth(maxHealth);
        UpdateScore(0);
        currStage = 0;
        SetPanel(ShootingGamePanel.Gameplay);
        StartWave();
    }

    protected override void Update()
    {
        base.Update();
        if(isPlaying)
        {
            waveTimer += Time.deltaTime;
            // Only the next stage's threshold is checked, so a large score jump advances at most
            // one stage per frame. Returning here skips spawning until the next frame.
            if(currStage + 1 < stages.Count)
            {
                if(currScore >= stages[currStage + 1].enterScoreReq)
                {
                    currStage++;
                    StartWave();
                    return;
                }
            }

            // Once waveTime elapses, a fresh wave starts even if spawns are still queued.
            if(waveTimer >= stages[currStage].waveTime)
            {
                StartWave();
            }
            else if(targetSpawns.Count > 0 && waveTimer >= targetSpawns[0].timer)
            {
                Spawn();
            }
        }
    }

    void StartWave()
    {
        waveTimer = 0;
        ShootingStage stage = stages[currStage];
        targetSpawns = new List<TargetSpawnTime>();

        // The integer Random.Range excludes its maximum, so the +1 makes maxSpawnQuantity
        // reachable.
        int spawnQuantity = UnityEngine.Random.Range(stage.minSpawnQuantity, stage.maxSpawnQuantity + 1);

        float totalChance = 0;
        foreach(LalatSpawn lalatSpawn in stage.LalatList)
        {
            totalChance += lalatSpawn.spawnChance;
        }

        for(int i = 0; i < spawnQuantity; i++)
        {
            // Weighted pick: the roll walks the list, subtracting each weight until it fits. For
            // example, with chances 3 and 1 (total 4), a roll of 3.5 exceeds 3, leaving 0.5, which
            // selects the second entry.
            float chance = UnityEngine.Random.Range(0, totalChance);
            foreach(LalatSpawn lalatSpawn in stage.LalatList)
            {
                if(chance <= lalatSpawn.spawnChance)
                {
                    TargetSpawnTime spawnTime = new TargetSpawnTime();
                    spawnTime.lalatPrefab = lalatSpawn.lalatPrefab;
                    spawnTime.timer = UnityEngine.Random.Range(0, stage.waveTime);
                    targetSpawns.Add(spawnTime);
                    break;
                }
                chance -= lalatSpawn.spawnChance;
            }
        }

        // Sorting lets Update and Spawn always take index 0 as the next target due.
        targetSpawns.Sort((TargetSpawnTime x, TargetSpawnTime y) => x.timer.CompareTo(y.timer));
        
    }

    void Spawn()
    {
        GameObject go = Instantiate(targetSpawns[0].lalatPrefab, targetParent);
        ShootingTargetScript script = go.GetComponent<ShootingTargetScript>();
        targetScripts.Add(script);
        // spawnPos must have at least 4 entries. The second index is the next one, wrapping 3 to
        // 0, so the target appears between two neighbouring spawn points.
        int randspawn = UnityEngine.Random.Range(0, 4);
        int randspawn2 = (randspawn < 3) ? randspawn + 1 : 0;

        float rand = 0;
        float rand2 = 0;
        
        //Random Beetween spawnpoint X element
        if(spawnPos[randspawn].position.x < spawnPos[randspawn2].position.x)
        {
            rand = UnityEngine.Random.Range(spawnPos[randspawn].position.x, spawnPos[randspawn2].position.x);
        }
        else
        {
            rand = UnityEngine.Random.Range(spawnPos[randspawn2].position.x, spawnPos[randspawn].position.x);
        }

        //Random Beetween spawnpoint Y element
        if(spawnPos[randspawn].position.y < spawnPos[randspawn2].position.y)
        {
            rand2 = UnityEngine.Random.Range(spawnPos[randspawn].position.y, spawnPos[randspawn2].position.y);
        }
        else
        {
            rand2 = UnityEngine.Random.Range(spawnPos[randspawn2].position.y, spawnPos[randspawn].position.y);
        }

        go.transform.position = new Vector3(rand, rand2, 0);
        if(script.targetEnum == ShootingTargetEnum.Fly)
        {
            // Flies head for the bakso position and are placed at sibling index 1 in the
            // hierarchy.
            script.Instantiate(this, bakso.position, stages[currStage].speedMultiplier);
            script.transform.SetSiblingIndex(1);
        }
        else
        {
            // Other targets head for the spawn point mirrored through the origin and are drawn
            // last, on top.
            script.Instantiate(this, new Vector3(-rand, -rand2, 0), stages[currStage].speedMultiplier);
            script.transform.SetAsLastSibling();
        }
        // The spawned entry is removed so the next due spawn moves to index 0.
        targetSpawns.Remove(targetSpawns[0]);
    }

    public void ScoreTarget(ShootingTargetScript target)
    {
        if(isPlaying)
        {
            UpdateScore(currScore + target.score);
        }
    }

    public void Despawn(ShootingTargetScript target)
    {
        targetScripts.Remove(target);
    }

    public void Damage(int hit = 1)
    {
        if(isPlaying)
        {
            UpdateHealth(currHealth - hit);
        }
    }

    void UpdateHealth(int newHealth)
    {
        if(isPlaying)
        {
            if(currHealth > newHealth)
            {
                Singleton<AudioManager>.Instance.PlaySFX("loseHeart");
            }
            currHealth = newHealth;
            // healthIcon needs at least maxHealth entries. Icons below currHealth are shown and
            // the rest are hidden.
            for(int i = 0; i < currHealth; i++)
            {
                healthIcon[i].gameObject.SetActive(true);
            }
            for(int i = currHealth; i < maxHealth; i++)
            {
                healthIcon[i].gameObject.SetActive(false);
            }
            if(currHealth <= 0)
            {
                EndGame();
            }
        }
    }

    void UpdateScore(int newScore)
    {
        if(isPlaying)
        {
            scoreText.SetStringText(newScore.ToString());
            currScore = newScore;
            // Reaching maxScore stores the score clamped to maxScore and ends the game as a win.
            if(currScore >= maxScore)
            {
                currScore = maxScore;
                EndGame();
            }
        }
    }

    protected override void EndGame()
    {
        if(currScore >= maxScore)
        {
            Singleton<AudioManager>.Instance.PlaySFX("winArcade");
        }
        else
        {
            Singleton<AudioManager>.Instance.PlaySFX("gameOverArcade");
        }
        base.EndGame();
        // DestroyTarget is used instead of Despawn because Despawn would remove items from
        // targetScripts while this loop is still iterating over it.
        foreach(ShootingTargetScript script in targetScripts)
        {
            script.DestroyTarget();
        }
        targetScripts.Clear();
        SetPanel(ShootingGamePanel.Gameover);
        finalScoreText.text = currScore.ToString();
        adsButton.SetActive(false);
        foreach(ShootingGameReward reward in gameRewards)
        {
            // Only the first bracket whose inclusive range contains the score is used. If none
            // matches, currReward keeps its current value.
            if(currScore >= reward.minScore && currScore <= reward.maxScore)
            {
                SlotReward chosenReward = new SlotReward();
                chosenReward.spawnRate = -1;
                float totalSpawnRate = 0;
                foreach(SlotReward slotReward in reward.rewards)
                {
                    totalSpawnRate += slotReward.spawnRate;
                }
                // The same weighted walk as StartWave is used. If the roll ends up past every
                // entry, chosenReward stays at the -1 sentinel.
                float rand = UnityEngine.Random.Range(0, totalSpawnRate);
                for(int j = 0; j < reward.rewards.Count; j++)
                {
                    SlotReward slotReward = reward.rewards[j];
                    if(rand <= slotReward.spawnRate)
                    {
                        chosenReward = slotReward;
                        break;
                    }
                    else
                    {
                        rand -= slotReward.spawnRate;
                    }
                }
                currReward = chosenReward;
                break;
            }
        }
        prizeIcon.AssignReward(currReward);  
    }

    public void ClaimPrize()
    {
        // Item rewards spawn at one random spawn point, and the ad bonus reuses that same point.
        // After granting, the reward is reset to the sentinel so it cannot be claimed twice.
        if(currReward.spawnRate > 0)
        {
            if(currReward.rewardEnum == RewardEnum.Item)
            {
                Transform tr = spawnPoints.GetRandomSpawnPoint();
                GetReward(currReward, tr);
                if(haveWatchAds)
                {
                    GetReward(currReward, tr);
                }
            }
            else
            {
                GetReward(currReward);
                if(haveWatchAds)
                {
                    GetReward(currReward);
                }
            }
            currReward = new SlotReward();
            currReward.spawnRate = -1;
        }
        haveWatchAds = false;
        willReceiveAdsBonus.SetActive(false);
        SetPanel(ShootingGamePanel.Menu);
    }

    void SetPanel(ShootingGamePanel panel)
    {
        switch(panel)
        {
            case ShootingGamePanel.Menu:
                MenuPanel.SetActive(true);
                GameoverPanel.SetActive(false);
                break;
            case ShootingGamePanel.Gameplay:
                MenuPanel.SetActive(false);
                GameoverPanel.SetActive(false);
                break;
            case ShootingGamePanel.Gameover:
                MenuPanel.SetActive(false);
                GameoverPanel.SetActive(true);
                break;
        }
    }

    protected override void WatchAds()
    {
        Singleton<AudioManager>.Instance.PlaySFX("buttonClickPixel");
        base.WatchAds();
    }

    protected override void AfterWatchAds()
    {
        base.AfterWatchAds();
        willReceiveAdsBonus.SetActive(true);
    }
}
