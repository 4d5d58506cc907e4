/*
 * Keeps up to eight carried objects in handItems and mirrors them on hotbar buttons, with the
 * selected slot in white and each item shown by its build picture or a fallback sprite. NextItem
 * and PrevItem only compute a wrapped index; SwitchItem commits it, repaints the backgrounds and
 * returns the stored object. Picking up moves the object and its direct children to the
 * NonCollision layer, notifies the chair, table or crate script and makes every rigidbody
 * kinematic. Restoring rewrites the layers from the list PickablesScript captured in Awake, one
 * physics step later. LoadWarnetObjectsInHand rebuilds every slot from an array of loaded objects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InventoryScript : MonoBehaviour
{
    [Header("UI")]
    public GameObject hotbar;
    public HotbarButtonScript[] hotbarButtons;
    public Sprite itemWithoutImageSprite;
    
    [SerializeField]
    Color _colorHotBarInactive;
    
    int _maxUsableSlots;

    public int MaxUsableSlots
    {
        get => _maxUsableSlots;
        // Clamps to handItems.Length, then shows buttons below the limit and hides the rest;
        // setting 10 gives 8, and setting 5 shows buttons 0–4 and hides 5–7. hotbarButtons needs
        // at least handItems.Length entries.
        set
        {
            _maxUsableSlots = value;
            if (_maxUsableSlots > handItems.Length)
                _maxUsableSlots = handItems.Length;
            
            for (int i = 0; i < handItems.Length; i++)
                hotbarButtons[i].gameObject.SetActive(i < MaxUsableSlots);
        }
    }

    /// <summary>
    /// One entry per slot; a null entry is an empty slot.
    /// </summary>
    public GameObject[] handItems = new GameObject[8];

    int _currSelectedItemIdx;
    public int CurrSelectedItemIdx
    {
        get => _currSelectedItemIdx;
        set => _currSelectedItemIdx = value;
    }
    
    void Awake()
    {
        // Runs before Start, so the hotbar is already limited to five slots when the first
        // highlight is drawn.
        MaxUsableSlots = 5;
    }
    
    void Start()
    {
        // The selected index still has its default of 0 here, so the first button is highlighted.
        SetHotbarBG();
    }

    public int NextItem()
    {
        // Returns the index only and leaves the selection unchanged; with 5 usable slots and slot
        // 4 selected, 5 reaches the limit and wraps to 0.
        int nextInt = CurrSelectedItemIdx + 1;
        if (nextInt >= MaxUsableSlots)
            nextInt = 0;

        return nextInt;
    }

    public int PrevItem()
    {
        // From slot 0, -1 wraps to MaxUsableSlots - 1, which is 4 with five usable slots.
        int prevInt = CurrSelectedItemIdx - 1;
        if (prevInt < 0)
            prevInt = MaxUsableSlots - 1;

        return prevInt;
    }

    public GameObject SwitchItem(int idx)
    {
        // The index is not range-checked, so it must be valid for both hotbarButtons and
        // handItems; an empty slot returns null.
        CurrSelectedItemIdx = idx;
        SetHotbarBG();
        return handItems[CurrSelectedItemIdx];
    }

    // called after the player object has placed the picked up item in its position in hand
    public void AssignCurrentlyHeldItem(GameObject item)
    {
        handItems[CurrSelectedItemIdx] = item;
        
        
        // The item must carry a PickablesScript, because its itemToPlace is read without a null
        // check.
        BuildSystem.BuildItem placeableBuilding = item.GetComponent<PickablesScript>().itemToPlace;
        if (placeableBuilding != null)
        {
            SetHotbarItemSprite(CurrSelectedItemIdx, placeableBuilding.UiPicture);
        }
        else
        {
            SetHotbarItemSprite(CurrSelectedItemIdx, itemWithoutImageSprite);
        }
        // Uses the default argument, so the item moves to the NonCollision layer.
        SetPickedUpObjectProperties(item);
    }

    public void RemoveCurrentlyHeldItem()
    {
        // Clears the slot and hides its image but leaves the object's layers and physics
        // unchanged.
        handItems[CurrSelectedItemIdx] = null;
        SetHotbarItemSprite(CurrSelectedItemIdx, null);
    }

    public void SetActiveHotbar(bool isActive)
    {
        hotbar.SetActive(isActive);
    }
    
    void SetHotbarBG()
    {
        // to reset the bg to inactive color
        foreach (var button in hotbarButtons)
        {
            // Resets every button first so that only the selected one ends up white.
            button.buttonBG.color = _colorHotBarInactive;
        }
        
        // assign curr selected with white bg or active color
        hotbarButtons[CurrSelectedItemIdx].buttonBG.color = Color.white;
    }

    void SetHotbarItemSprite(int idx, Sprite sprite)
    {
        hotbarButtons[idx].itemImage.sprite = sprite;
        // A null sprite gets alpha 0, which hides the empty Image instead of drawing a white box.
        hotbarButtons[idx].itemImage.color = sprite == null ? new Color32(255, 255, 255, 0) : new Color32(255, 255, 255, 255);
    }

    public void SetPickedUpObjectProperties(GameObject obj, bool setLayerToDefault = false)
    {
        if (!setLayerToDefault)
        {
            // foreach over a Transform visits only direct children, so deeper descendants keep
            // their layers.
            obj.layer = LayerMask.NameToLayer("NonCollision");
       
            foreach (Transform child in obj.transform)
            {
                child.gameObject.layer = LayerMask.NameToLayer("NonCollision");
            }
        }
        else
        {
            obj.layer = LayerMask.NameToLayer("Default");
       
            foreach (Transform child in obj.transform)
            {
                child.gameObject.layer = LayerMask.NameToLayer("Default");
            }
        }
        
        // The crate check runs only for objects tagged as neither Chair nor Table.
        if (obj.CompareTag("Chair"))
        {
            obj.GetComponent<ChairScript>().PickedUp();
        }
        else if (obj.CompareTag("Table"))
        {
            obj.GetComponentInChildren<PartsDetectorScript>().TablePickedUp();
        }
        else
        {
            CrateScript crate = obj.GetComponent<CrateScript>();
            if (crate != null)
            {
                crate.umbrella.SetActive(false);
                crate.rb.useGravity = true;
            }
        }
        
        // GetComponentsInChildren includes the root, so the crate's own body also ends up
        // kinematic after its gravity is turned on above.
        Rigidbody[] rbs = obj.GetComponentsInChildren<Rigidbody>();
        foreach (Rigidbody rb in rbs)
        {
            rb.isKinematic = true;
        }
    }
    
    public void RestoreObjectPropertiesAndLayers(GameObject obj, bool restoreToDefaultLayer = false)
    {
        // The coroutine runs on this component, so it stops if this object is disabled before the
        // physics step passes.
        StartCoroutine(RestoreObjectPropertiesAndLayersCoroutine(obj, restoreToDefaultLayer));
    }
    
    IEnumerator RestoreObjectPropertiesAndLayersCoroutine(GameObject obj, bool restoreToDefaultLayer = false)
    {
        // Waits until after the next FixedUpdate before changing any layers.
        yield return new WaitForFixedUpdate();
        
        PickablesScript pick = obj.GetComponent<PickablesScript>();
        if (pick != null)
        {
            
            // Works on a copy, so replacing entries with Default leaves the stored ObjLayers
            // untouched.
            List<int> layers = new List<int>();
            layers.AddRange(pick.ObjLayers);

            if (restoreToDefaultLayer)
            {
                for (int i = 0; i < layers.Count; i++)
                {
                    layers[i] = LayerMask.NameToLayer("Default");
                }
            }
            
            
            // Entry 0 is the root and later entries follow the direct children in order, so the
            // child count and order must still match what was recorded in Awake.
            obj.layer = layers[0];
           
            int idx = 1;
            
            foreach (Transform child in obj.transform)
            {
                child.gameObject.layer = layers[idx];
                idx++;
            }
            
            layers.Clear();
        }
    }

    public void LoadWarnetObjectsInHand(GameObject[] loadedObj)
    {
        // loadedObj must have at least handItems.Length entries, and a null entry clears that
        // slot.
        for (int i = 0; i < handItems.Length; i++)
        {
            handItems[i] = loadedObj[i];
            
            if (handItems[i] != null)
            {
                // Each loaded object goes under the player's held-item parent and takes its
                // in-hand position and rotation from its PickablesScript.
                handItems[i].transform.SetParent(SceneInstance<GameManager>.Instance.playerScript.heldItemParent);
                SetPickedUpObjectProperties(handItems[i]);
                
                PickablesScript pickable = handItems[i].GetComponent<PickablesScript>();
                handItems[i].transform.localPosition = pickable.positionOnCam;
                handItems[i].transform.localEulerAngles = pickable.rotationOnCam;
                BuildSystem.BuildItem placeableBuilding = handItems[i].GetComponent<PickablesScript>().itemToPlace;
                if (placeableBuilding != null)
                {
                    SetHotbarItemSprite(i, placeableBuilding.UiPicture);
                }
                else
                {
                    SetHotbarItemSprite(i, itemWithoutImageSprite);
                }
                
                // Every loaded object starts hidden, and only a switch shows one.
                handItems[i].SetActive(false);   
            }
        }

        // Only a filled slot 0 starts a switch to slot 0; if it is empty, every loaded item stays
        // inactive.
        if (loadedObj[0] != null)
        {
            CurrSelectedItemIdx = 1;
            SceneInstance<GameManager>.Instance.playerScript.StartSwitchItem(0);
        }
    }
}
