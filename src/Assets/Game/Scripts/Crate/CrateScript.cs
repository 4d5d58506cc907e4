/*
 * Drives a supply crate from its drop to its opening. On Awake the crate drifts down under an
 * umbrella with gravity off. After timeUntilFall seconds, or on the first hit with anything not
 * tagged Crate, Falling closes the umbrella, turns gravity on and moves the crate to the Pickables
 * layer. Bomb opens the crate: it plays effects, clears the spawner's currentCrate link so
 * CrateSpawner can start its next countdown, grants one weighted random reward plus the fixed
 * rewards, and destroys the crate.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class CrateScript : MonoBehaviour
{

    public GameObject umbrella;
    public BoxCollider collider;
    public Rigidbody rb;
    public GameObject explosionEffect;

    public float speedOnUmbrella;
    /// <summary>
    /// Seconds before the umbrella closes on its own; Awake copies it into timer and FixedUpdate
    /// counts it down in physics steps.
    /// </summary>
    public float timeUntilFall;
    public CrateEnum crateType;
    [Tooltip("dropRates will be added and then divided")]
    public int dropRate;
    /// <summary>
    /// Weighted table for Bomb: each entry's spawnRate is its weight, and one entry is chosen per
    /// opening.
    /// </summary>
    public CrateContent[] contentList;

    [Header("Fixed reward, pasti dapet semua yg di list ini pas crate dibuka")]
    public CrateContent fixedRewardContent;

    [Header("Runtime Variable")]
    public CrateSpawner spawner;
    /// <summary>
    /// Once true, FixedUpdate stops counting and OnCollisionEnter ignores further hits, so Falling
    /// runs at most once.
    /// </summary>
    bool isFalling;
    float timer;

    [Header("Audio")]
    public AudioClip[] crateBrokenSounds;
    AudioSource sfx;
    private void Awake()
    {
        sfx = GetComponent<AudioSource>();
        timer = timeUntilFall;

        umbrella.SetActive(true);
        rb.freezeRotation = false;
        rb.useGravity = false;
        // With gravity off, this starting velocity is what carries the crate down while the
        // umbrella is open.
        rb.velocity = new Vector3(0, -speedOnUmbrella, 0);
    }

    void Start()
    {
    }
    private void FixedUpdate()
    {
        if(!isFalling)
        {
            timer -= Time.fixedDeltaTime;
            if(timer <= 0)
            {
                Falling();
            }
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Because the ifs are nested, only a hit on something not tagged Crate, while the crate is
        // still floating, ends the umbrella phase early; hits on objects tagged Crate are ignored.
        if(collision.collider.tag != "Crate")
        if(!isFalling)
        {
            Falling();
        }
           
    }

    void Falling()
    {
        isFalling = true;
        umbrella.SetActive(false);
        rb.useGravity = true;
        // Replaces the Default layer that CrateSpawner assigns at spawn.
        gameObject.layer = LayerMask.NameToLayer("Pickables");
    }

    public void Bomb()
    {
        Instantiate(explosionEffect, transform.position, explosionEffect.transform.rotation);
        // Needs at least one clip. Integer Random.Range excludes its upper bound, so any index
        // from 0 to Length-1 can be picked.
        sfx.clip = crateBrokenSounds[Random.Range(0,crateBrokenSounds.Length)];
        AudioSource.PlayClipAtPoint(sfx.clip, transform.position, sfx.volume);
        if (spawner != null)
        {
            // Clearing this link lets CrateSpawner.Update resume its spawn timer.
            spawner.currentCrate = null;
        }
        int totalDropRate = 0;
        foreach (var item in contentList)
        {
            totalDropRate += item.spawnRate;
        }
        // Weighted pick. With spawnRates 5, 3 and 2 the total is 10. A roll of 7 fails the first
        // entry (7 >= 5) and becomes 2, which is below 3, so the second entry wins.
        int rand = Random.Range(0, totalDropRate);
        for (int i = 0; i < contentList.Length; i++)
        {
            var content = contentList[i];
            if(rand < content.spawnRate)
            {
                // rand is reused here as an index into the chosen entry's rewardList, so every
                // reward in that list is equally likely. The entry needs at least one reward.
                rand = Random.Range(0, content.rewardList.Length);
                RewardEnum rewEnum = content.rewardList[rand].rewardEnum;
                switch (rewEnum)
                {
                    case RewardEnum.Item:
                        
                        if (content.rewardList[rand].objectPrefab)
                        {
                            // Spawned items are parented under the GameManager's
                            // pickableItemsParent. A reward with no prefab gives nothing and plays
                            // no sound.
                            Instantiate(content.rewardList[rand].objectPrefab, transform.position,Quaternion.identity).transform.parent = SceneInstance<GameManager>.Instance.pickableItemsParent;
                            Singleton<AudioManager>.Instance.PlaySFX("CasinoMedium");
                        }
                        break;
                    case RewardEnum.Lp:
                        SceneInstance<GameManager>.Instance.Money += content.rewardList[rand].value;
                        PopupTextData data = new PopupTextData(new string[] { "+ Lp" + TextFormat.CurrencyDigit(content.rewardList[rand].value), "+ Lp" + TextFormat.CurrencyDigit(content.rewardList[rand].value) }, null);
                        Singleton<PopupTextManager>.Instance.AddTextToQueue(data, "Left Popup Text", PopupTextManager.BackgroundTemplate.None);
                        Singleton<AudioManager>.Instance.PlaySFX("cash");
                        break;
                    case RewardEnum.Sp:
                        SceneInstance<GameManager>.Instance.SpecialToken += content.rewardList[rand].value;
                        PopupTextData data1 = new PopupTextData(new string[] { "+ Sp" + TextFormat.CurrencyDigit(content.rewardList[rand].value), "+ Sp" + TextFormat.CurrencyDigit(content.rewardList[rand].value) }, null);
                        Singleton<PopupTextManager>.Instance.AddTextToQueue(data1, "Left Popup Text", PopupTextManager.BackgroundTemplate.None);
                        Singleton<AudioManager>.Instance.PlaySFX("cash");
                        break;
                    case RewardEnum.Gold:
                        SceneInstance<GameManager>.Instance.Gold += content.rewardList[rand].value;
                        PopupTextData data2 = new PopupTextData(new string[] { "+ " + TextFormat.CurrencyDigit(content.rewardList[rand].value) + " Gold", "+ " + TextFormat.CurrencyDigit(content.rewardList[rand].value) + " Gold" }, null);
                        Singleton<PopupTextManager>.Instance.AddTextToQueue(data2, "Left Popup Text", PopupTextManager.BackgroundTemplate.None);
                        Singleton<AudioManager>.Instance.PlaySFX("cash");
                        break;
                }

                // The fixed rewards sit inside the matched branch, so they are granted only when a
                // weighted entry was chosen. If every spawnRate is 0, the total is 0, no entry
                // matches and neither kind of reward is given.
                foreach (var reward in fixedRewardContent.rewardList)
                {
                    if(reward.rewardEnum == RewardEnum.Item)
                    {
                        if (reward.objectPrefab)
                        {
                            Instantiate(reward.objectPrefab, transform.position, Quaternion.identity).transform.parent = SceneInstance<GameManager>.Instance.pickableItemsParent;
                            Singleton<AudioManager>.Instance.PlaySFX("CasinoMedium");
                        }
                    }
                    else if (reward.rewardEnum == RewardEnum.Lp)
                    {
                        SceneInstance<GameManager>.Instance.AddCurrencyBasedOnType(MoneyType.Normal, reward.value);

                        PopupTextData data = new PopupTextData(new string[] { "+ Lp" + TextFormat.CurrencyDigit(reward.value), "+ Lp" + TextFormat.CurrencyDigit(reward.value) }, null);
                        Singleton<PopupTextManager>.Instance.AddTextToQueue(data, "Left Popup Text", PopupTextManager.BackgroundTemplate.None);
                        Singleton<AudioManager>.Instance.PlaySFX("cash");
                    }
                    else if (reward.rewardEnum == RewardEnum.Sp)
                    {
                        SceneInstance<GameManager>.Instance.AddCurrencyBasedOnType(MoneyType.SpecialToken, reward.value);

                        PopupTextData data1 = new PopupTextData(new string[] { "+ Sp" + TextFormat.CurrencyDigit(reward.value), "+ Sp" + TextFormat.CurrencyDigit(reward.value) }, null);
                        Singleton<PopupTextManager>.Instance.AddTextToQueue(data1, "Left Popup Text", PopupTextManager.BackgroundTemplate.None);
                        Singleton<AudioManager>.Instance.PlaySFX("cash");
                    }
                    else if (reward.rewardEnum == RewardEnum.Gold)
                    {
                        SceneInstance<GameManager>.Instance.AddCurrencyBasedOnType(MoneyType.Gold,reward.value);

                        PopupTextData data2 = new PopupTextData(new string[] { "+ " + TextFormat.CurrencyDigit(reward.value) + " Gold", "+ " + TextFormat.CurrencyDigit(reward.value) + " Gold" }, null);
                        Singleton<PopupTextManager>.Instance.AddTextToQueue(data2, "Left Popup Text", PopupTextManager.BackgroundTemplate.None);
                        Singleton<AudioManager>.Instance.PlaySFX("cash");
                    }
                }

                    // Stops the scan at the first match, so only one weighted entry pays out.
                    break;
            }

            else
            {
                // Shifts the roll past this entry's weight, so the next entry is tested against
                // its own range.
                rand -= content.spawnRate;
            }
        }
        Destroy(gameObject);



    }
}
