/*
 * A bomb that, once interacted with, shows its fire effect and waits timeToExplode seconds. It
 * then spawns the explosion effect and calls Bomb on up to crateDestroyedLimit CrateScript objects
 * found on the Pickables layer within explosionRadius, then destroys itself. Interact starts the
 * countdown coroutine, which also moves the bomb off the Pickables layer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class BombScript : InteractableRaycastBaseClass
{
    public bool isActive;
    public float timeToExplode;
    public float explosionRadius;
    public GameObject explosionEffect;
    public GameObject fireEffect;
    /// <summary>
    /// Default 3: the crate loop stops once this many crates were bombed; the check runs after
    /// Bomb, so with 0 or less one crate is still hit if any is in range.
    /// </summary>
    public int crateDestroyedLimit = 3;

    [Header("Runtime Variable")]
    public List<GameObject> crates;

    private Coroutine coroutine;

    // Start is called before the first frame update
    void Start()
    {
        crates = new List<GameObject>();
        gameObject.layer = LayerMask.NameToLayer("Pickables");
        fireEffect.SetActive(false);
    }

    public override void Interact()
    {
        base.Interact();
        coroutine = StartCoroutine(BombTicking());
    }

    IEnumerator BombTicking()
    {
        isActive = true;
        // Leaving Pickables keeps the bomb's own collider out of the Pickables-only OverlapSphere
        // in Explotion.
        gameObject.layer = LayerMask.NameToLayer("Default");
        fireEffect.SetActive(true);

        yield return new WaitForSeconds(timeToExplode);
        Explotion();
    }

    void Explotion()
    {
        Instantiate(explosionEffect, transform.position, explosionEffect.transform.rotation);

        // Only Pickables colliders are returned; with the limit at 3 and five crates in range,
        // only the first three in the returned order get Bomb.
        var cols = Physics.OverlapSphere(transform.position, explosionRadius, LayerMask.GetMask(new string[] { "Pickables" }));

        int crateDestroyCount = 0;

        foreach (var col in cols)
        {
            var crate = col.gameObject.GetComponent<CrateScript>();
            if(crate != null)
			{
                crate.Bomb();
                crateDestroyCount++;

                if(crateDestroyCount >= crateDestroyedLimit)
				{
                    break;
				}
            }
        }

        Destroy(this.gameObject);
    }
}
