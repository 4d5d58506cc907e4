/*
 * Shows queued dialogue entries, one line at a time, in a window that fades in and out.
 * AddQueueDialogue enqueues a DialogueData with optional start and end callbacks, and starts
 * showing it at once when no entry is current. NextDialogue moves to the next line. When an entry
 * runs out, it fires the entry's end event, clears that entry's listeners, and either dequeues the
 * next entry or fires the queue-done event and fades the window out. A null current entry marks
 * the idle state. _ltFadeInOut holds the running LeanTween id so that a new fade can cancel the
 * old one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class DialogueSceneInstance : SceneInstance<DialogueSceneInstance>
{
    [Header("Header")]
    public CanvasGroup _window;
    [Header("Data")]
    public float _durationFadeInOut = 0.2f;

    [Space]
    public TextMeshProUGUILanguage characterNameTMP;
    public TextMeshProUGUILanguage dialogueTMP;

    [Header("Events")]
    public UnityEvent onDialogueQueueFullyDone = new UnityEvent();


    /// <summary>
    /// Entries waiting behind the one on screen, shown in the order they were added.
    /// </summary>
    private Queue<DialogueData> _currDialogueQueued = new Queue<DialogueData>();

    private DialogueData _currDialogueData;
    /// <summary>
    /// Line position inside the current entry; ShowDialogue resets it to 0 for each new entry.
    /// </summary>
    private int _currDialogueIndex;

    /// <summary>
    /// -1 means no fade tween is running.
    /// </summary>
    private int _ltFadeInOut = -1;
    /// <summary>
    /// Stays true during a fade-out, because the window is only deactivated when that tween
    /// completes.
    /// </summary>
    public bool IsDialogueActive => _window.gameObject.activeSelf;

    // kalau misalnya onDialogueStart / onDialogueEnd nya null, maka ga perlu diisi
    public void AddQueueDialogue(DialogueData dialogue, UnityAction onDialogueStart = null, UnityAction onDialogueEnd = null, UnityAction onDialogueQueueFullyDone = null)
    {
        if (onDialogueStart != null)
        {
            dialogue.onDialogueStart.AddListener(onDialogueStart);
        }

        if (onDialogueEnd != null)
        {
            dialogue.onDialogueEnd.AddListener(onDialogueEnd);
        }
        _currDialogueQueued.Enqueue(dialogue);
        // Only start when idle; otherwise the entry waits until NextDialogue finishes the entries
        // ahead of it.
        if (_currDialogueData == null)
        {
            ShowDialogue();
        }

        if (onDialogueQueueFullyDone != null)
        {
            // This listener is shared by the whole queue and is cleared once the queue drains, so
            // it fires once, after the last queued entry.
            this.onDialogueQueueFullyDone.AddListener(onDialogueQueueFullyDone);
        }
    }

    private void ShowDialogue()
    {
        // Error handling in case, when i call this func multiple time, it will die
        if (_currDialogueQueued.Count == 0)
        {
            return;
        }
        _currDialogueIndex = 0;

        _currDialogueData = _currDialogueQueued.Dequeue();
        SetDialogueNameAndText();

        // Alpha is set to 0 before activating, so the window always fades in from invisible, even
        // if a fade-out was halfway done.
        _window.alpha = 0;
        _window.gameObject.SetActive(true);
        _currDialogueData.onDialogueStart?.Invoke();
        // Cancelling here stops a running fade-out from finishing and deactivating the window
        // after this fade-in has started.
        if (_ltFadeInOut != -1)
        {
            LeanTween.cancel(_ltFadeInOut);
        }
        _ltFadeInOut = LeanTween.alphaCanvas(_window, 1, _durationFadeInOut).setOnComplete(() =>
        {
            _ltFadeInOut = -1;
        }).setIgnoreTimeScale(true).uniqueId;
    }

    public void NextDialogue()
    {
        // Expects an entry to be showing, since it reads _currDialogueData without a null check.
        _currDialogueIndex++;
        if (_currDialogueData.IsEndDialogue(_currDialogueIndex))
        {
            _currDialogueData.onDialogueEnd?.Invoke();
            // Clearing the listeners stops callbacks from firing again if the same DialogueData
            // object is queued later.
            _currDialogueData.onDialogueStart.RemoveAllListeners();
            _currDialogueData.onDialogueEnd.RemoveAllListeners();

            if (_currDialogueQueued.Count > 0)
            {
                ShowDialogue();
            }
            else
            {
                onDialogueQueueFullyDone?.Invoke();
                onDialogueQueueFullyDone.RemoveAllListeners();
                // Back to idle, so the next AddQueueDialogue call shows its entry immediately.
                _currDialogueData = null;

                if (_ltFadeInOut != -1)
                {
                    LeanTween.cancel(_ltFadeInOut);
                }
                _ltFadeInOut = LeanTween.alphaCanvas(_window, 0, _durationFadeInOut).setOnComplete(() =>
                {
                    _ltFadeInOut = -1;
                    _window.gameObject.SetActive(false);
                }).setIgnoreTimeScale(true).uniqueId;
            }
            return;
        }
        SetDialogueNameAndText();
    }


    public void TemporaryNextDialogue()
    {
        // Forwards only when a story is running, that story allows skipping, and the dialogue
        // window is visible.
        if (SceneInstance<StoryReferenceManager>.Instance.currStoryRunning != null && SceneInstance<StoryReferenceManager>.Instance.currStoryRunning.isDialogueSkippable)
        {
            if (SceneInstance<DialogueSceneInstance>.Instance.IsDialogueActive)
            {
                SceneInstance<StoryReferenceManager>.Instance.currStoryRunning.SkipDialogue();
            }
        }
    }


    private void SetDialogueNameAndText()
    {
        // An NPC's own name takes priority over the name stored in the dialogue data for this
        // line.
        characterNameTMP.SetStringText((_currDialogueData[_currDialogueIndex].NPCData == null)? _currDialogueData.GetCharacterName(_currDialogueIndex): _currDialogueData[_currDialogueIndex].NPCData.nameNPC);
        dialogueTMP.SetStringText(_currDialogueData.GetDialogueText(_currDialogueIndex));
    }
}
