/*
 * Shows the trending news panel. On each trending change it picks a random TrendingData that
 * differs from the last one shown. It fills the menu name into %X% and the multiplier into %Y% for
 * each language, and swaps in the menu's bowl image. Every change after the first also plays a
 * notification sound and queues a popup.
 */
using UnityEngine;

public class UIMenuTrending : MonoBehaviour
{
    public TextMeshProUGUILanguage namaJurnalis;
    public TextMeshProUGUILanguage namaJudul;
    public TextMeshProUGUILanguage description;
    public UnityEngine.UI.Image imageBakso;

    [Header("Trending Datas")]
    public TrendingData[] trendingDatas;

    /// <summary>
    /// Two language variants of the "news updated" popup message.
    /// </summary>
    string[] _textPopup = new string[2]
    {
        "New news updated",
        "Berita telah diperbarui",
    };

    int index = 0;
    bool isFirstTime = true;

    public void ChangeTrending(string[] name, float mpy, Sprite imgSprite)
    {
        int i;

        // Rerolls until the pick differs from the previous index, unless only one template exists.
        // Since index starts at 0, the first call also avoids entry 0 when there are several.
        do
        {
            i = UnityEngine.Random.Range(0, trendingDatas.Length);
        } while (index == i && trendingDatas.Length > 1);

        var data = trendingDatas[i];
        namaJurnalis.stringText = data.namaJurnalis;

        string[] tmpJudulNews = new string[namaJudul.stringText.Length];
        // Language arrays are matched by index. For each language y, the template's headline y
        // gets name[y] and is then upper-cased.
        for(int y=0; y < namaJudul.stringText.Length; y++)
        {
            tmpJudulNews[y] = data.namaJudul[y].Replace("%X%", name[y]);
            tmpJudulNews[y] = tmpJudulNews[y].ToUpper();
        }
        namaJudul.stringText = tmpJudulNews;

        string[] tmpDescNews = new string[description.stringText.Length];
        for (int y = 0; y < description.stringText.Length; y++)
        {
            tmpDescNews[y] = data.description[y].Replace("%X%", name[y]);
            // %Y% gets the multiplier's default ToString, for example 1.5 becomes "1.5".
            tmpDescNews[y] = tmpDescNews[y].Replace("%Y%", mpy.ToString());
        }
        description.stringText = tmpDescNews;

        index = i;
        imageBakso.sprite = imgSprite;

        // The first change, made at startup, updates the text silently. Only later changes notify
        // the player.
        if(isFirstTime)
        {
            isFirstTime = false;
            return;
        }

        Singleton<AudioManager>.Instance.PlaySFX("Notification");
        PopupTextData tmp = new(_textPopup);
        PopupTextManager.Instance.AddTextToQueue(tmp, PopupTextManager.LEFT_POP_UP, PopupTextManager.BackgroundTemplate.None);
    }
}
