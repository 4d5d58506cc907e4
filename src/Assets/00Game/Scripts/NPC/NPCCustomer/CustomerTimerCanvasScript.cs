/*
 * Drives a customer's overhead canvas through two phases: a wait phase with a number, menu image
 * and fill timer, then an eat phase with its own fill timer. ActivateWaitTimer and
 * ActivateEatTimer switch which phase object is visible, and the Set*Timer methods only write fill
 * amounts, so callers supply a 0 to 1 fraction. An optional beverage panel opens or closes with an
 * animation. ActivateBonusPanel shows an arrow for each positive bonus, tints it from threshold
 * tables and closes the panel after bonusPanelDuration through a LeanTween delayed call tied to
 * this object.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CustomerTimerCanvasScript : MonoBehaviour
{
    public GameObject waitTimerReaction;

    public TextMeshProUGUI custNumberText;
    public Image timerWaitImage;
    public Image menuImage;

    [Space]
    public GameObject eatTimerReaction;
    public Image timerEatImage;
    public Image menuEatImage;

    [Space]
    public AnimationOpenClose beveragePanel;
    public Image beverageImage;

    [Space]
    public AnimationOpenClose bonusPanel;
    public GameObject eatTimeBonusObj;
    public Image eatTimeBonusArrow;
    public GameObject waitTimeBonusObj;
    public Image waitTimeBonusArrow;
    public GameObject ratingBonusObj;
    public Image ratingBonusArrow;
    public float bonusPanelDuration;

    [Header("Urutan dari threshold kecil ke besar")]
    public BonusColorThreshold[] eatTimeBonusColors;
    public BonusColorThreshold[] waitTimeBonusColors;
    public BonusColorThreshold[] ratingBonusColors;

    public void ActivateWaitTimer(Sprite menuSprite)
    {
        waitTimerReaction.SetActive(true);
        eatTimerReaction.SetActive(false);
        menuImage.sprite = menuSprite;
        // The eat-phase menu image is set here as well, so ActivateEatTimer shows the same dish
        // without taking a sprite.
        menuEatImage.sprite = menuSprite;
    }

    public void SetBeveragePanel(bool active, Sprite beverageSprite = null)
    {
        if (active)
        {
            beveragePanel.gameObject.SetActive(true);
            beveragePanel.ButtonAnimationOpen();
        }
        else
        {
            beveragePanel.ButtonAnimationClose();
        }

        // A null sprite keeps the previous beverage image, so closing without a sprite leaves it
        // unchanged.
        if (beverageSprite)
        {
            beverageImage.sprite = beverageSprite;
        }
    }

    public void SetCustNum(int custNum)
    {
        custNumberText.text = "#" + custNum;
    }

    public void SetWaitTimer(float fill)
    {
        timerWaitImage.fillAmount = fill;
    }

    public void ActivateEatTimer()
    {
        waitTimerReaction.SetActive(false);
        eatTimerReaction.SetActive(true);
        // Hides the bonus panel at once instead of animating it closed.
        bonusPanel.gameObject.SetActive(false);
    }

    public void SetEatTimer(float fill)
    {
        timerEatImage.fillAmount = fill;
    }

    public void ActivateBonusPanel(float eatTimeBonus, float waitTimeBonus, float ratingBonus)
    {
        // When all three bonuses are zero there is nothing to show, so the panel is not opened and
        // no close is scheduled.
        if (eatTimeBonus == 0 && waitTimeBonus == 0 && ratingBonus == 0)
        {
            return;
        }
        // Every arrow starts hidden, and below only a bonus above zero turns its arrow back on.
        eatTimeBonusObj.SetActive(false);
        waitTimeBonusObj.SetActive(false);
        ratingBonusObj.SetActive(false);
        bonusPanel.ButtonAnimationOpen();
        if (eatTimeBonus > 0)
        {
            eatTimeBonusObj.SetActive(true);
            // Tables are read in ascending threshold order. The colour of the last threshold met
            // wins, and the loop stops at the first threshold not met. With thresholds 0.1, 0.5
            // and 1 and a bonus of 0.6, the arrow takes the 0.5 colour. A bonus below the first
            // threshold keeps the arrow's previous colour.
            foreach (var col in eatTimeBonusColors)
            {
                if (eatTimeBonus >= col.thresholdValue)
                {
                    eatTimeBonusArrow.color = col.color;
                }
                else
                {
                    break;
                }
            }
        }
        if (waitTimeBonus > 0)
        {
            waitTimeBonusObj.SetActive(true);
            foreach (var col in waitTimeBonusColors)
            {
                if (waitTimeBonus >= col.thresholdValue)
                {
                    waitTimeBonusArrow.color = col.color;
                }
                else
                {
                    break;
                }
            }
        }
        if (ratingBonus > 0)
        {
            ratingBonusObj.SetActive(true);
            foreach (var col in ratingBonusColors)
            {
                if (ratingBonus >= col.thresholdValue)
                {
                    ratingBonusArrow.color = col.color;
                }
                else
                {
                    break;
                }
            }
        }
        // The delay is keyed to this gameObject, so the cancels in OnDisable and OnDestroy drop a
        // pending close.
        LeanTween.delayedCall(gameObject, bonusPanelDuration, () =>
        {
            bonusPanel.ButtonAnimationClose();
        });
    }

    private void OnDisable()
    {
        LeanTween.cancel(gameObject);
    }

    private void OnDestroy()
    {
        LeanTween.cancel(gameObject);
    }
}

[System.Serializable]
public class BonusColorThreshold
{
    public float thresholdValue;
    public Color color;
}
