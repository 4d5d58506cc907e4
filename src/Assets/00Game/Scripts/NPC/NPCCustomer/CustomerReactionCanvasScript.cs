/*
 * A world-space reaction popup turns to face the player, or the main camera, every frame. It shows
 * one of three things: a payment amount with a currency prefix and an abbreviated number, a rating
 * icon picked by the spawner's thresholds, or an angry marker.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CustomerReactionCanvasScript : MonoBehaviour
{
    Transform mainCam;
    public GameObject angryReaction;
    public GameObject bayarReaction;
    public GameObject ratingReaction;
    public Image moneyIcon;
    public TextMeshProUGUI bayarText;
    public GameObject[] ratingIcons;
    public float activeDuration;

    // Start is called before the first frame update
    void Start()
    {
        if (SceneInstance<GameManager>.Instance != null)
        {
            mainCam = SceneInstance<GameManager>.Instance.playerScript.transform;
        }
        else
        {
            mainCam = Camera.main.transform;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // The look point mirrors the viewer through this object, at 2p − c, so the canvas's
        // forward axis points away from the viewer, which is how a world-space UI faces it.
        transform.LookAt(2 * transform.position - mainCam.position);
    }

    public void SetBayar(float jumlah, MoneyType type)
    {
        bayarReaction.SetActive(true);
        moneyIcon.sprite = SceneInstance<GameManager>.Instance.GetCurrencyImage(type);
        // Gold gets no prefix. A type not listed here leaves the previous text in place.
        if (type == MoneyType.Money)
        {
            bayarText.text = "Lp" + ConvertNumber(jumlah);
        }
        else if (type == MoneyType.SpecialToken)
        {
            bayarText.text = "Sp" + ConvertNumber(jumlah);
        }
        else if (type == MoneyType.Gold)
        {
            bayarText.text = ConvertNumber(jumlah);
        }
        else if (type == MoneyType.Gem)
        {
            bayarText.text = "Gem " + ConvertNumber(jumlah);
        }
    }

    public void SetRating(float rating)
    {
        ratingReaction.SetActive(true);
        // All icons are hidden first so that only one stays visible.
        foreach (GameObject item in ratingIcons)
        {
            item.SetActive(false);
        }
        //bad
        if (rating < 0)
        {
            ratingIcons[0].SetActive(true);
        }
        else if (rating >= SceneInstance<GameManager>.Instance.npcSpawner.custRatingGreatThreshold)
        {
            ratingIcons[3].SetActive(true);
        }
        else if (rating >= SceneInstance<GameManager>.Instance.npcSpawner.custRatingGoodThreshold)
        {
            ratingIcons[2].SetActive(true);
        }
        else if (rating >= 0)
        {
            ratingIcons[1].SetActive(true);
        }
    }

    public void SetAngry(bool isAngry)
    {
        angryReaction.SetActive(isAngry);
    }

    string ConvertNumber(float num)
    {
        string result = "";
        // The number is rounded to two decimals and formatted with the current culture. For
        // example, 1,234,567 becomes "1.23M", 1500 becomes "1.5K", and 999 stays "999".
        if (num >= 1000000)
        {
            result = System.Math.Round(num / 1000000, 2).ToString() + "M";
        }
        else if (num >= 1000)
        {
            result = System.Math.Round(num / 1000, 2).ToString() + "K";
        }
        else
        {
            result = num.ToString();
        }
        return result;
    }
}
