using UnityEngine;

// https://discussions.unity.com/t/keep-aspect-ratio-no-stretching-or-squashing/27668/2

[RequireComponent(typeof(Camera))]
public class CameraCrop : MonoBehaviour
{
    Camera _camera;
    
    // crop for 16:9 aspect ratio
    public Vector2 targetAspect = new Vector2(16, 9);
    
    void Start()
    {
        _camera = GetComponent<Camera>();
        UpdateCrop();
    }
    
    public void UpdateCrop()
    {
        // Compare the aspect ratios
        float windowAspect = (float)Screen.width / (float)Screen.height;
        float scaleHeight = windowAspect / (targetAspect.x / targetAspect.y);

        if (Mathf.Approximately(windowAspect, (targetAspect.x / targetAspect.y)))
        {
            // we're in the right aspect, cool
            _camera.rect = new Rect(0, 0, 1, 1);
        }
        // if scaled height is less than current height, add letterbox
        else if (windowAspect < (targetAspect.x / targetAspect.y))
        {
            float letterBoxHeight = (1.0f - scaleHeight) / 2.0f;
        
            _camera.rect = new Rect(0.0f, letterBoxHeight, 1.0f, scaleHeight);
        }
    }
    
}
