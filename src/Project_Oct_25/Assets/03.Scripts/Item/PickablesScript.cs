/*
 * Marks an object the player can carry: it stores its in-hand pose, the buildable and shop item it
 * stands for, and the layers of itself and its direct children for InventoryScript to restore.
 * While it overlaps a collider tagged GameManager.AREA_NAME that has an EntityEnumFlag, a timer
 * runs. The object is destroyed with a particle effect after the recycle or trash duration, or at
 * once in an instant-destroy area; in a recycle area its shop item is recycled first. Thrown can
 * schedule its own destruction after a delay.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class PickablesScript : MonoBehaviour
{
    [ExposedObjectReference]
    public BuildSystem.BuildItem itemToPlace;
    [ExposedObjectReference]
    public ShopItemObject Shopitem;
    
    public Vector3 positionOnCam;
    public Vector3 rotationOnCam;
    
    private bool isInTrashArea;
    private float timer;
    public GameObject trashedEffect;
    
    public bool notDestroyable;
    public UnityEvent onThrowDestroy;
    
    [Header("Kalo gak mau destroy masukin -1")]
    public float destroyOnThrowDelay = -1;
    
    private bool _isPartOfSet;
    
    public bool IsPartOfSet
    {
        get => _isPartOfSet;
        set => _isPartOfSet = value;
    }
    
    private List<int> _objLayers = new List<int>();
    
    public List<int> ObjLayers
    {
        get => _objLayers;
        set => _objLayers = value;
    }
    
    [Header("Event")]
    public UnityEvent onItemPickedUp;
    
    private EntityEnumFlag otherEntityEnumFlag;
    private EntityEnumFlag selfEntityEnumFlag;
    
    private void Awake()
    {
        // The root layer is recorded first, then each direct child's layer in transform order, and
        // InventoryScript indexes the list in that same order.
        ObjLayers.Add(gameObject.layer);
        foreach (Transform child in transform)
        {
            ObjLayers.Add(child.gameObject.layer);
        }
        selfEntityEnumFlag = GetComponent<EntityEnumFlag>();
    }
    private void Update()
    {
        // Both flags are needed: Stay sets isInTrashArea, and Enter supplies the area's
        // EntityEnumFlag, which is null when the area has none.
        if (isInTrashArea && otherEntityEnumFlag)
        {
            // The timer only resets on exit; with a sellDuration of 3, the object is recycled in
            // the first frame the timer reaches 3.
            timer += Time.deltaTime;
            if (otherEntityEnumFlag.EntityEnum == EntityEnum.RecycleArea)
            {
                if (timer >= SceneInstance<RecycleSceneInstance>.Instance.sellDuration)
                {
                    SceneInstance<RecycleSceneInstance>.Instance.RecycleItem(Shopitem);
                    SpawnDestroyParticle(true);
                    Destroy(gameObject);
                    return;
                }
            }
            else if (otherEntityEnumFlag.EntityEnum == EntityEnum.TrashArea)
            {
                if (timer >= SceneInstance<RecycleSceneInstance>.Instance.becomeTrashDuration)
                {
                    SpawnDestroyParticle(true);
                    Destroy(gameObject);
                    return;
                }
            }
            else if (otherEntityEnumFlag.EntityEnum == EntityEnum.InstantDestroyArea)
            {
                // Instant areas ignore the timer and destroy the object in the first frame both
                // flags are set.
                SpawnDestroyParticle(true);
                Destroy(gameObject);
            }
        }
    }
    
    // only set itemPickedUp on item that require unique properties when being held
    // like the FoodObject.cs, that set the layer to "HeldItem" so that its colliders
    // won't just send the player flying around.
    // also this script inherits MonoBehaviour cus that other script that needs unique properties doesnt use this script
    public virtual void OnItemPickedUp()
    {
        onItemPickedUp?.Invoke();
    }
    
    public void Thrown()
    {
        if (destroyOnThrowDelay != -1f)
        {
            // The delayed call is tied to this gameObject through LeanTween.
            LeanTween.delayedCall(gameObject, destroyOnThrowDelay, () => {
                SpawnDestroyParticle();
                onThrowDestroy?.Invoke();
                Destroy(gameObject);
            });
        }
    }

    public void SpawnDestroyParticle(bool onGround = false)
    {
        if (trashedEffect != null)
        {
            // onGround places the effect at height 0.1 instead of at the object's own height.
            Instantiate(trashedEffect, new Vector3(transform.position.x, onGround ? 0.1f :transform.position.y, transform.position.z), trashedEffect.transform.rotation);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!notDestroyable)
        {
            // notDestroyable blocks all three trigger handlers, so the object never enters the
            // area state.
            if (other.CompareTag(GameManager.AREA_NAME))
            {
                otherEntityEnumFlag = other.GetComponent<EntityEnumFlag>();    
            }
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if (!notDestroyable)
        {
            if (other.CompareTag(GameManager.AREA_NAME))
                isInTrashArea = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (!notDestroyable)
        {
            if (other.CompareTag(GameManager.AREA_NAME))
            {
                // Leaving an area clears the flag, the area reference and the timer, so
                // re-entering starts counting from zero.
                isInTrashArea = false;
                otherEntityEnumFlag = null;
                timer = 0;
            }
        }
    }
}
