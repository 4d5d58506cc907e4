using UnityEngine;
using UnityEngine.UI;

public class NPCCanvasScript : MonoBehaviour
{
    Transform mainCam;
    // Start is called before the first frame update
    void Start()
    {
        if (SceneInstance<GameManager>.Instance != null)
        {
            mainCam = SceneInstance<GameManager>.Instance.playerScript.transform;
        }
        else
        {
            mainCam = Camera.main.transform;
        }
    }

    // Update is called once per frame
    void Update()
    {
        UpdateLookAtPlayer();
    }

    protected void UpdateLookAtPlayer()
    {
        transform.LookAt(2 * transform.position - mainCam.position);
    }
}
