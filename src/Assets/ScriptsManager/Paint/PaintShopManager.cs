/*
 * Scene-wide paint shop service: it holds the paint can prefab and spawn points racks use for
 * bought cans, and queues the no-money popup.
 */
using UnityEngine;

public class PaintShopManager : SceneInstance<PaintShopManager>
{
    public GameObject paintCanPrefab;
    public Transform[] boughtPaintCanSpawnPos;

    [Header("Pop Up")]
    public string[] TEXT_NO_MONEY = new string[] { "CLERK:\"OOPS, YOUR MONEY ISN'T ENOUGH\"", "PEGAWAI:\"ADUH, DUITMU KURANG CUKUP\"" };
    public NPCIconData iconData;

    /// <summary>
    /// Integer Random.Range excludes its maximum, so any index from 0 to Length-1 can return; at
    /// least one spawn point must be set.
    /// </summary>
    public Transform GetRandomSpawnPoint() => boughtPaintCanSpawnPos[Random.Range(0, boughtPaintCanSpawnPos.Length)];

    public void Initialize()
    {
    }

    public void PopUpNoMoney()
    {
        PopupTextData buttonTextData = new PopupTextData(TEXT_NO_MONEY, iconData.iconNPC);
        Singleton<PopupTextManager>.Instance.AddTextToQueue(buttonTextData, "", PopupTextManager.BackgroundTemplate.None);
    }
}
