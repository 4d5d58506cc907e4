/*
 * Builds one pay panel per entry in karyawanScripts at Start, fills it from that entry's gajiData,
 * and wires its pay button to Gaji. Gaji either charges the configured currency and calls
 * PayKaryawan, or queues the NO_MONEY popup. A panel counts as locked until UnlockKaryawan clears
 * its flag and hides its lockedPanel. While SetAppOpen has set isAppOpened, Update rewrites each
 * unlocked panel's countdown from its karyawan's timerPay. LoadKaryawanTimer restores a timer by
 * karyawanID.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GajiSceneInstance : SceneInstance<GajiSceneInstance>
{
    public bool isAppOpened = false;
    public float durationIncrease = 300f;

    [Header("UI")]
    public UIGajiPanel gajiPanel;
    public Transform gajiParent;
    [Header("Karyawan References")]
    [ExposedObjectReference] public KaryawanScript[] karyawanScripts;

    [Header("Popup")]
    public string[] NO_MONEY = new string[] {"Not enough money", "Uang tidak cukup" };

    private UIGajiPanel[] allGajiPanel;
    public UIGajiPanel GetGajiPanel(KaryawanScript karyawan)
    {
        // Matches by reference against the karyawanScript assigned in Start and returns null when
        // no panel matches.
        return Array.Find(allGajiPanel, x => karyawan == x.karyawanScript);
    }

    void Start()
    {
        allGajiPanel = new UIGajiPanel[karyawanScripts.Length];
        for (int i = 0; i < karyawanScripts.Length; i++)
        {
            var uiPanel = Instantiate(gajiPanel, gajiParent);
            uiPanel.nameNPC.text = karyawanScripts[i].gajiData.nameNPC;
            uiPanel.imageNPC.sprite = karyawanScripts[i].gajiData.imageNPC;
            uiPanel.infoNPC.stringText = karyawanScripts[i].gajiData.infoNPC;
            // The price text uses the same two-entry layout as NO_MONEY.
            uiPanel.priceText.stringText = new string[] {TextFormat.CurrencyDigit(karyawanScripts[i].gajiData.moneyValue) + "/5 minutes" , TextFormat.CurrencyDigit(karyawanScripts[i].gajiData.moneyValue) + "/5 menit"};
            uiPanel.currencyImage.sprite = GameManager.Instance.GetCurrencyImage(karyawanScripts[i].gajiData.moneyType);

            // The lambda needs its own copy of the index. All closures share the loop variable i,
            // which ends at karyawanScripts.Length, so capturing i would index past the array on
            // every click.
            var index = i;
            uiPanel.payBtn.onClick.AddListener(() => Gaji(karyawanScripts[index]));
            uiPanel.karyawanScript = karyawanScripts[i];
            allGajiPanel[i] = uiPanel;
        }
    }

    public void SetAppOpen(bool state)
    {
        isAppOpened = state;
    }

    public void UnlockKaryawan(KaryawanScript karyawan)
    {
        var uigaji = GetGajiPanel(karyawan);
        uigaji.lockedPanel.SetActive(false);
        uigaji.isLocked = false;
    }

    public void Gaji(KaryawanScript karyawan)
    {
        // The check uses >=, so an exact balance pays. For example, a cost of 100 against a
        // balance of 100 is paid and leaves 0.
        if (GameManager.Instance.GetCurrencyBasedOnType(karyawan.gajiData.moneyType) >= karyawan.gajiData.moneyValue)
        {
            GameManager.Instance.ReduceCurrencyBasedOnType(karyawan.gajiData.moneyType , karyawan.gajiData.moneyValue);
            Singleton<AudioManager>.Instance.PlaySFX("cash");
            karyawan.PayKaryawan();
        }
        else
        {
            Singleton<AudioManager>.Instance.PlaySFX("duck");
            var popupTextData = new PopupTextData(NO_MONEY, null);
            Singleton<PopupTextManager>.Instance.AddTextToQueue(popupTextData, "Left Popup Text", PopupTextManager.BackgroundTemplate.None);
        }
    }

    public void LoadKaryawanTimer(string id, float timer)
    {
        // FirstOrDefault yields null for an unknown id, so a saved timer with no matching karyawan
        // is skipped.
        var karyawan = karyawanScripts.FirstOrDefault(x => x.karyawanID == id);
        if (karyawan != null)
        {
            karyawan.timerPay = timer;
        }
    }

    private void Update()
    {
        // Countdown text is only refreshed while the app is open.
        if (!isAppOpened) return;
        foreach (var uiPanel in allGajiPanel)
        {
            if (uiPanel.isLocked) continue;

            var time = TimeSpan.FromSeconds(uiPanel.karyawanScript.timerPay);
            // The day field appears only from one day up. For example, 90061 seconds shows
            // "01:01:01:01", and 3661 seconds shows "01:01:01".
            if (time.Days >= 1)
                uiPanel.timerPayText.text = time.Days.ToString("00") + ":" + time.Hours.ToString("00") + ":" + time.Minutes.ToString("00") + ":" + time.Seconds.ToString("00");
            else
                uiPanel.timerPayText.text = time.Hours.ToString("00") + ":" + time.Minutes.ToString("00") + ":" + time.Seconds.ToString("00");
        }
    }
}
