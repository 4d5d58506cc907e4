/*
 * Runs a once-per-day interactable that may grant a weighted random reward. Start marks it usable
 * and subscribes to the day manager's day-start event, which makes it usable again each new day;
 * OnDestroy removes that subscription. Interact blocks reuse, rolls spawnChancePercent, picks an
 * entry from rewardsList by spawnRate weight and hands it to GetReward. GetReward plays a tier
 * sound, then either spawns a prefab or adds to GameManager.Money. A second use before the next
 * day start only queues a popup.
 */
using UnityEngine;

public class GenericInteractItemScript : InteractableRaycastBaseClass
{
    public AudioSource audioSource;
    public Transform spawnPosition;
    [Header("UI")]
    public string[] usedPopupText = new string[] { "You used this item, try again tomorrow", "Barang sudah digunakan, coba lagi besok hari" };

    [Header("Gameplay, not using rewardDataList anymore")]

    public float spawnChancePercent;

    public RewardData[] rewardDataList;

    public InteractItemReward[] rewardsList;

    [Header("Runtime Variable")]
    public bool isCollected;

    void Start()
    {
        EnableInteract(true);
        if (SceneInstance<GameManager>.Instance)
        {
            SceneInstance<GameManager>.Instance.dayNightManager.OnDayStartEvent.AddListener(EnableInteractOnDayStart);
        }
    }

    private void OnDestroy()
    {
        if (SceneInstance<GameManager>.Instance)
		{
            SceneInstance<GameManager>.Instance.dayNightManager.OnDayStartEvent.RemoveListener(EnableInteractOnDayStart);
        }
    }

    public void EnableInteract(bool isInteractable)
    {
        // isCollected is the inverse of the argument, so EnableInteract(true) makes the item
        // usable and EnableInteract(false) blocks rewards until the next day start.
        isCollected = !isInteractable;
    }

    void EnableInteractOnDayStart()
    {
        EnableInteract(true);
    }

    public override void Interact()
    {
        base.Interact();
        if (!isCollected)
        {
            EnableInteract(false);
            audioSource.Play();

            // spawnRate -1 marks no reward. It stays when the chance roll fails, and when
            // rewardsList is empty, since the total is then 0 and the loop never runs.
            InteractItemReward reward = new InteractItemReward
            {
                spawnRate = -1
            };

            // The int overload returns 0 to 99, so spawnChancePercent 25 passes for rolls 0 to 24,
            // a 25% chance; 0 never passes and 100 or more always does.
            if (Random.Range(0, 100) < spawnChancePercent)
            {
                float total = 0f;

                foreach (var item in rewardsList)
                {
                    total += item.spawnRate;
                }

                // Weighted pick with rates 10, 30 and 60: the total is 100, and a roll of 35 fails
                // 35 <= 10, drops to 25, and 25 <= 30 selects the second entry.
                float randomPoint = Random.Range(0, total);

                for (int i = 0; i < rewardsList.Length; i++)
                {
                    if (randomPoint <= rewardsList[i].spawnRate)
                    {
                        reward = rewardsList[i];
                        break;
                    }
                    else
                    {
                        randomPoint -= rewardsList[i].spawnRate;
                    }
                }
			}

            if (reward.spawnRate != -1)
            {
                if (reward.rewardEnum == RewardEnum.Prefab)
                {
                    GetReward(reward, spawnPosition);
                }
                else
                {
                    GetReward(reward);
                }
            }
        }
        else
        {
            PopupTextData buttonTextData = new PopupTextData(usedPopupText);
            Singleton<PopupTextManager>.Instance.AddTextToQueue(buttonTextData, "Left Popup Text", PopupTextManager.BackgroundTemplate.None);
        }
    }

    private void GetReward(InteractItemReward reward, Transform spawnPoint = null)
    {
        switch (reward.rewardType)
        {
            case RewardType.Low:
                Singleton<AudioManager>.Instance.PlaySFX("fart");
                break;
            case RewardType.Medium:
                Singleton<AudioManager>.Instance.PlaySFX("CasinoMedium");
                break;
            case RewardType.High:
                Singleton<AudioManager>.Instance.PlaySFX("Celebration");
                break;
            case RewardType.Epic:
                Singleton<AudioManager>.Instance.PlaySFX("basketcheer1");
                break;
            case RewardType.Legendary:
                Singleton<AudioManager>.Instance.PlaySFX("basketcheer3");
                break;
            default:
                Singleton<AudioManager>.Instance.PlaySFX("drama");
                break;
        }

        if (reward.rewardEnum == RewardEnum.Prefab)
		{
            if (spawnPoint == null)
			{
                // With no spawn point, the prefab is created as a child of a random pickup spawn
                // transform and then moved under pickableItemsParent. Assigning transform.parent
                // keeps its world position.
                GameObject pickableItem = Instantiate(reward.objectPrefab, SceneInstance<GameManager>.Instance.pickupSpawn.GetRandomSpawnPoint());
                pickableItem.transform.parent = SceneInstance<GameManager>.Instance.pickableItemsParent;
            }
            else
			{
                GameObject pickableItem = Instantiate(reward.objectPrefab, spawnPoint.position, spawnPoint.rotation);
                pickableItem.transform.parent = SceneInstance<GameManager>.Instance.pickableItemsParent;
            }
        }
        else if (reward.rewardEnum == RewardEnum.Lp)
        {
            // Lp rewards add currenctValue straight to Money; any other rewardEnum only plays the
            // tier sound.
            SceneInstance<GameManager>.Instance.Money += reward.currenctValue;
        }

    }
}
