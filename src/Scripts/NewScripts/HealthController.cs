/*
 * Tracks a numeric health value and turns damage into hit or death handling. ReduceHealth lowers
 * health only while damage is allowed and the object is alive, then fires OnHit or OnDead and
 * plays a random clip. For NPCs, Start gathers the colliders and rigidbodies under mesh and turns
 * the ragdoll off. Death turns it back on, pushes the body away from the player or camera, and
 * schedules a disappear effect followed by destruction through LeanTween. OnDestroy cancels those
 * pending calls.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Events;

public class HealthController : MonoBehaviour
{
    public float maxHealth = 100f;

    [SerializeField]
    float _health = 100f;
    public float Health
    {
        set
        {
            _health = value;
        }
        get
        {
            return _health;
        }
    }

    public bool canTakeDmg = true;
    public bool isDead = false;

    [Header("Death & Ragdoll")]
    public UnityEvent OnDead = new UnityEvent();
    public UnityEvent OnHit = new UnityEvent();
    public float DeathDelay = 4f;
    float delayParticleTweak = 0.1f;
    public AudioSource audio;
    public AudioClip[] takeDamageAudio;
    public AudioClip[] deadAudio;

    [Space]
    public bool isNPC = false;
    public Transform mesh;
    public Collider[] colliders;
    public Rigidbody[] rigidbody;
    public Rigidbody rb;
    public GameObject ragdollDisappearEffect;
    [HideInInspector] public float deadRagdollForce;

    void Start()
    {
        audio = GetComponent<AudioSource>();
        // GetComponentInChildren also checks this object itself, so rb is the first Rigidbody
        // found here or below; only it receives the death impulse.
        rb = GetComponentInChildren<Rigidbody>();

        if(isNPC) {
            colliders = mesh.GetComponentsInChildren<Collider>();
            rigidbody = mesh.GetComponentsInChildren<Rigidbody>();

            SetRagdoll(false);
        }
    }

    /// <summary>
    /// When state is false, every collected collider is disabled and every rigidbody is made
    /// kinematic, still and non-colliding, so the animated mesh is not disturbed. When state is
    /// true, the reverse applies and the impulse is added.
    /// </summary>
    void SetRagdoll(bool state) {
        for (int i = 0; i < colliders.Length; i++)
            colliders[i].enabled = state;

        for (int i = 0; i < rigidbody.Length; i++)
            rigidbody[i].isKinematic = !state;

        for (int i = 0; i < rigidbody.Length; i++)
            rigidbody[i].velocity = Vector3.zero;

        for (int i = 0; i < rigidbody.Length; i++)
            rigidbody[i].angularVelocity = Vector3.zero;

        for (int i = 0; i < rigidbody.Length; i++)
            rigidbody[i].detectCollisions = state;
        

        if (state == true)
        {
            if(SceneInstance<GameManager>.Instance != null) {
                // Both positions have y set to 0, so the push direction is horizontal and its
                // length before scaling is 1, whatever the height difference.
                Vector3 bPosWithOffset = new Vector3(transform.position.x, 0, transform.position.z);
                Vector3 playerPosWithOffset = new Vector3(SceneInstance<GameManager>.Instance.playerScript.transform.position.x, 0, SceneInstance<GameManager>.Instance.playerScript.transform.position.z);

                if(rb != null)
                    rb.AddForce((bPosWithOffset - playerPosWithOffset).normalized * deadRagdollForce, ForceMode.Impulse);
            } else {
                Vector3 camPos = Camera.main.transform.position;
                if(rb != null)
                    rb.AddForce((new Vector3(transform.position.x, 0, transform.position.z) - new Vector3(camPos.x, 0, camPos.z)).normalized * deadRagdollForce, ForceMode.Impulse);
            }
        }
    }

    public void ReduceHealth(float reduce)
    {
        if(canTakeDmg && !isDead) {
            Health -= reduce;

            // A hit that brings health to exactly 0 counts as death: 10 health minus 10 damage
            // gives 0, which kills.
            if(Health <= 0 && !isDead) {
                isDead = true;
                OnDead?.Invoke();

                if(isNPC) {
                    SetRagdoll(true);
                    // The object is only destroyed after death when isNPC is set; other objects
                    // stay in the scene.
                    DestroyDelay(DeathDelay);
                }
            } else {
                OnHit?.Invoke();
            }

            // The death branch has already set isDead, so a killing hit plays a deadAudio clip and
            // any other hit plays a takeDamageAudio clip.
            PlaySound(!isDead);
        }
    }

    public void IncreaseHealth(float increase)
    {
        Health += increase;
        // Raises health and caps it at maxHealth: 90 + 25 gives 115, which is clamped to 100.
        // isDead is not checked here.
        if(Health > maxHealth)
        {
            Health = maxHealth;
        }       
    }

    /// <summary>
    /// An empty clip array means the hit or death plays no sound.
    /// </summary>
    void PlaySound(bool takeDamage = true) {
        if(takeDamage) {
            if(takeDamageAudio.Length > 0) {
                audio.clip = takeDamageAudio[UnityEngine.Random.Range(0, takeDamageAudio.Length)];
                audio.Play();
            }
        } else {
            if(deadAudio.Length > 0) {
                audio.clip = deadAudio[UnityEngine.Random.Range(0, deadAudio.Length)];
                audio.Play();
            }
        }
    }

    /// <summary>
    /// With DeathDelay 4 and the 0.1 tweak, the effect spawns at 3.9 s and the object is destroyed
    /// at 4.0 s. The effect is placed at the first collected collider.
    /// </summary>
    void DestroyDelay(float delay = 5f)
    {
        LeanTween.delayedCall(gameObject, delay - delayParticleTweak, () => {
            if(ragdollDisappearEffect != null)
                Instantiate(ragdollDisappearEffect, colliders[0].transform.position, ragdollDisappearEffect.transform.rotation);

            LeanTween.delayedCall(gameObject, delayParticleTweak, () => {
                Destroy(gameObject);
            });
        });
    }

    /// <summary>
    /// Cancels the delayed calls tied to this object, so none of them run after the object is gone.
    /// </summary>
    void OnDestroy() {
        LeanTween.cancel(gameObject);
    }
}
