/*
 * When a collider with a HealthController enters the aura, it hooks DecreaseDuration to that
 * collider's OnDead and reduces its health by its full Health. Starting and pausing swap the
 * object's tag, and when the aura ends it spawns a particle and destroys itself.
 */
using UnityEngine;

public class ObatLalatItemAura : BaseItemAura
{
    public GameObject particleOnItemAuraEnded;

    protected override void OnObjectSelectionEntered(Collider other)
    {
        if (!other.TryGetComponent(out HealthController lalat)) return;
        // The listener is added before the damage, so a death raised inside ReduceHealth would
        // reach DecreaseDuration.
        lalat.OnDead?.AddListener(DecreaseDuration);
        lalat.ReduceHealth(lalat.Health);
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
