/*
 * Drives a toggleable monitor. Interact flips isOn through TurnTV and then plays the clip TurnTV
 * just chose, so clips[0] sounds on power-on and clips[1] on power-off. While the monitor is on,
 * Update swaps the screen material's _BaseMap to a random wallpaper every imgChangeDur seconds
 * through one reused MaterialPropertyBlock.
 */
using UnityEngine;

public class MonitorScreenScript : InteractableRaycastBaseClass
{
    public AudioSource audioSource;
    public MeshRenderer mesh;
    public int screenMatIdx;

    [Header("Gameplay")]
    public float imgChangeDur;
    public Sprite offSprite;
    public Sprite[] wallpapers;
    public AudioClip[] clips;

    [Header("Runtime Variable")]
    public bool isOn;

    MaterialPropertyBlock propBlock;

    float timer;

    void Awake()
    {
        // Created in Awake so the block exists before Start calls TurnTV(false).
        propBlock = new MaterialPropertyBlock();
    }

    // Start is called before the first frame update
    void Start()
    {
        TurnTV(false);
    }

    // Update is called once per frame
    void Update()
    {
        // Cycling needs at least two wallpapers; with only one, the image set by TurnTV stays. The
        // random pick can repeat the image already shown.
        if(isOn && wallpapers != null && wallpapers.Length > 1)
        {
            timer += Time.deltaTime;
            if(timer >= imgChangeDur)
            {
                timer = 0;
                mesh.GetPropertyBlock(propBlock, screenMatIdx);
                propBlock.SetTexture("_BaseMap", wallpapers[Random.Range(0, wallpapers.Length)].texture);
                mesh.SetPropertyBlock(propBlock, screenMatIdx);
            }
        }
    }

    public override void Interact()
    {
        base.Interact();
        TurnTV(!isOn);
        audioSource.Play();
    }

    public void TurnTV(bool turnOn)
    {
        isOn = turnOn;

        if (turnOn)
        {
            audioSource.clip = clips[0];
            mesh.GetPropertyBlock(propBlock, screenMatIdx);
            propBlock.SetTexture("_BaseMap", wallpapers[Random.Range(0, wallpapers.Length)].texture);
            mesh.SetPropertyBlock(propBlock, screenMatIdx);
        }
        else
        {
            audioSource.clip = clips[1];
            mesh.GetPropertyBlock(propBlock, screenMatIdx);
            propBlock.SetTexture("_BaseMap", offSprite.texture);
            mesh.SetPropertyBlock(propBlock, screenMatIdx);
        }
    }
}
