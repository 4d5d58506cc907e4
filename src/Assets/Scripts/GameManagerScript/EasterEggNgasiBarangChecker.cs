/*
 * Links a skill ID to a give-item interaction. After game initialization, an already unlocked
 * skill disables the interaction and shows the reward objects, and a locked one hides them.
 * ItemGiven unlocks the skill and applies the same unlocked state.
 */
using UnityEngine;
using UnityEngine.Events;

public class EasterEggNgasiBarangChecker : MonoBehaviour
{
    public string skillID;
    public GenericGiveItemScript giveItem;
    public GameObject[] objectsToActivate;

    bool isUnlocked;
    void Start()
    {
        GameManager.WaitUntilInitialize(Initialize);
    }
    void Initialize()
    {
        isUnlocked = SceneInstance<StatsSceneInstance>.Instance.IsSkillUnlocked(skillID);

        giveItem.isInteractable = !isUnlocked;

        foreach (var item in objectsToActivate)
        {
            item.SetActive(isUnlocked);
        }
    }

    public void ItemGiven()
    {
        Singleton<AudioManager>.Instance.PlaySFX("drama2");
        SceneInstance<StatsSceneInstance>.Instance.AddSkill(skillID);
        foreach (var item in objectsToActivate)
        {
            item.SetActive(true);
        }

        giveItem.isInteractable = false;
        // Empties the player's hand after the handover. The null-conditional skips this when no
        // GameManager instance exists.
        SceneInstance<GameManager>.Instance?.playerScript.ReleaseHeldObj("");
    }
}
