/*
 * Runs on a spawned pocong pickup. On start it plays a random spawn clip and hooks the pickable's
 * throw-destroy event, so that each thrown-and-destroyed pocong asks the game manager's pocong
 * system to spawn another. Picking it up or destroying it removes it from the gerobak's spawned
 * list, and entering a PocongDestroyArea trigger destroys it.
 */
using UnityEngine;

public class PocongPickableScript : MonoBehaviour
{
    private PickablesScript pickable;
    private AudioSource sfx;
    public AudioClip[] spawnSounds;


    // Start is called before the first frame update
    void Start()
    {
        pickable = GetComponent<PickablesScript>();
        pickable.onThrowDestroy.AddListener(() => {
            SceneInstance<GameManager>.Instance.pocongSystemManager.SpawnPocong();
        });

        sfx = GetComponent<AudioSource>();
        // The int overload of Random.Range excludes its upper bound, so any clip in spawnSounds
        // can be picked.
        sfx.clip = spawnSounds[Random.Range(0, spawnSounds.Length)];
        sfx.Play();
    }

    public void PickedUp()
    {
        SceneInstance<GameManager>.Instance.gerobak.RemovePocongSpawned(this.gameObject);  
    }

    public void DestroyPocong()
    {
        pickable.SpawnDestroyParticle(false);
        SceneInstance<GameManager>.Instance.gerobak.RemovePocongSpawned(this.gameObject);
        Destroy(this.gameObject);

    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("PocongDestroyArea"))
        {
            DestroyPocong();
        }
    }
}
