/*
 * Picks its handling by tag when a collider enters the aura. Hantu is reduced by its full Health
 * with DecreaseDuration hooked to OnDead, Tuyul gets DecreaseDuration then Hit, and PocongPickable
 * gets DecreaseDuration then DestroyPocong. Other tags, or a matching tag without the expected
 * component, are ignored. Starting sets the tag to MiscPickables and clears the player's looked-at
 * name, and pausing restores PickableInteractable. When the aura ends it spawns a particle and
 * destroys itself.
 */
using UnityEngine;

public class PengusirHantuTuyulItemAura : BaseItemAura
{
    public GameObject particleOnItemAuraEnded;

    protected override void OnObjectSelectionEntered(Collider other)
    {
        if (other.CompareTag("Hantu"))
        {
            if (!other.TryGetComponent(out HealthController hantu)) return;
            hantu.OnDead?.AddListener(DecreaseDuration);
            hantu.ReduceHealth(hantu.Health);
        }
        else if (other.CompareTag("Tuyul"))
        {
            if (!other.TryGetComponent(out NPCTuyulScript tuyul)) return;
            DecreaseDuration();
            tuyul.Hit();
        }
        else if (other.CompareTag("PocongPickable"))
        {
            if (!other.TryGetComponent(out PocongPickableScript pocong)) return;
            DecreaseDuration();
            pocong.DestroyPocong();
        }
    }

    protected override void OnObjectSelectionExited(Collider other)
    {

    }

    public override void ItemAuraStart(bool forceRestart = false, bool isStartedOnLoad = false)
    {
        base.ItemAuraStart(forceRestart, isStartedOnLoad);

        gameObject.tag = "MiscPickables";

        GameManager.Instance.playerScript.ClearLookedAtInteractionName();
    }

    public override void ItemAuraPause()
    {
        base.ItemAuraPause();

        gameObject.tag = "PickableInteractable";
    }
    protected override void OnItemAuraEnded()
    {
        base.OnItemAuraEnded();

        Instantiate(particleOnItemAuraEnded, transform.position, particleOnItemAuraEnded.transform.rotation);
        Destroy(gameObject);
    }
}
