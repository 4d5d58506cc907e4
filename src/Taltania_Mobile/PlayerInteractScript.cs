using UnityEngine;

public class PlayerInteractScript : MonoBehaviour
{
    /// <summary>
    /// The trigger the player most recently entered, which Interact acts on; entering another
    /// trigger replaces it.
    /// </summary>
    [SerializeField] private TriggerEventBaseClass _currentTriggerEvent;
    private bool _isInteracting = false;
    private bool _hasEntered;
    
    
    public TriggerEventBaseClass CurrentTriggerEvent => _currentTriggerEvent;
    
    public bool IsInteracting
    {
        get { return _isInteracting; }
        set { _isInteracting = value; }
    }

    public bool HasEntered
    {
        get { return _hasEntered; }
        set { _hasEntered = value; }
    }

    /// <summary>
    /// Colliders without a TriggerEventBaseClass are ignored, so the current event stays unchanged.
    /// </summary>
    public void TriggerEnter(Collider other)
    {
        TriggerEventBaseClass triggerEvent = other.GetComponent<TriggerEventBaseClass>();
        if(triggerEvent != null) 
        {
            _currentTriggerEvent = triggerEvent;
        }
    }

    public void TriggerExit(Collider other)
    {
        var triggerEvent = other.GetComponent<TriggerEventBaseClass>();

        // Leaving a trigger that is no longer current changes nothing.
        if (triggerEvent != null && _currentTriggerEvent == triggerEvent)
        {
            // For a toggle-style event the player has entered, running Execute once more leaves it
            // before the reference is dropped.
            if (_currentTriggerEvent.isInteractionToggleEnter && HasEntered)
            {
                ExitInteract();
            }
            _currentTriggerEvent = null;
        }
    }

    /// <summary>
    /// With no argument, this always clears; with an argument, it clears only when that event is
    /// the current one.
    /// </summary>
    public void ClearTriggerEvent(TriggerEventBaseClass eventToClear = null)
    {
        if (_currentTriggerEvent != null && eventToClear != null)
        {
            if (_currentTriggerEvent == eventToClear)
            {
                HasEntered = false;
                _currentTriggerEvent = null;
            }
        }
        // fallback wenn nicht spezifiziert wird, einfach trigger löschen
        else if (eventToClear == null)
        {
            HasEntered = false;
            _currentTriggerEvent = null;
        }
    }
    
    void Update()
    {
        
    }

    public void Interact()
    {
        if (_currentTriggerEvent != null)
        {
            if (_currentTriggerEvent.isInteractionToggleEnter)
            {
                // Each call flips the state, so alternating calls enter and leave the same event.
                HasEntered = !HasEntered;
            }
            _currentTriggerEvent.Execute();
        }
    }

    public void ExitInteract()
    {
        // raus gehen nur wenn rein gegangen = HasEntered 
        if (HasEntered)
        {
            _currentTriggerEvent.Execute();
            HasEntered = false;
        }

    }
}
