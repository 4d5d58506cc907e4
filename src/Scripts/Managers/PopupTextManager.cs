/*
 * Queues popup texts per popup prefab and plays them one after another. Each prefab gets a single
 * inactive instance and a queue, both keyed by the prefab name. AddTextToQueue enqueues a text and
 * displays it at once if that instance isn't animating. Two callbacks from the instance advance
 * the queue. At the end of the hold phase, the next text follows straight on if its first text
 * matches the one on screen. After the full animation, the next queued text is shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using CodeStage.AntiCheat.ObscuredTypes;

public class PopupTextManager : Singleton<PopupTextManager>
{
    public const string TOP_POP_UP = "Top Popup Text";
    public const string LEFT_POP_UP = "Left Popup Text";
    public enum BackgroundTemplate
    {
        None = -1,
        Red,
    }

    [Header("References")]
    public Transform popupTextParent;

    [Header("Data")]
    [SerializeField]  private Sprite[] _backgroundSprites = new Sprite[0];
    /// <summary>
    /// Prefabs registered at Awake. Others can be added later through the prefab overload of
    /// AddTextToQueue.
    /// </summary>
    [SerializeField] private List<BasePopupTextPrefab> _prePopupTextPrefab = new List<BasePopupTextPrefab>();

    Dictionary<string, Queue<PopupTextDataQueue>> _queueText = new Dictionary<string, Queue<PopupTextDataQueue>>();
    Dictionary<string, BasePopupTextPrefab> _popupTextDict = new Dictionary<string, BasePopupTextPrefab>();
    #region BuiltInFunction
    protected override void Awake()
    {
        base.Awake();
        Initialize();
    }

    private void Update()
    {
    }
    #endregion
    void Initialize()
    {
        foreach(var item in _prePopupTextPrefab)
        {
            // Prefabs with a name already registered are skipped, so each name maps to one
            // instance and one queue.
            if (!_popupTextDict.ContainsKey(item.name))
            {
                _popupTextDict.Add(item.name, InstantiatePopupText(item));
                _queueText.Add(item.name, new Queue<PopupTextDataQueue>());
            }
        }
    }

    public void AddTextToQueue(PopupTextData data, string prefabPopup = "", BackgroundTemplate backgroundEnum = BackgroundTemplate.None)
    {
        string popupPrefab = prefabPopup;
        // The enum value indexes the sprite array: Red is 0. None leaves the data's background
        // unchanged.
        if(backgroundEnum != BackgroundTemplate.None)
            data.backgroundSprite = _backgroundSprites[(int)backgroundEnum];

        // An empty or unknown prefab name falls back to the first key in the dictionary's
        // enumeration.
        if (string.IsNullOrEmpty(prefabPopup) || !_popupTextDict.ContainsKey(popupPrefab))
        {
            foreach(var key in _popupTextDict.Keys)
            {
                popupPrefab = key;
                break;
            }
        }

        var tmp = new PopupTextDataQueue(popupPrefab, data);
        _queueText[popupPrefab].Enqueue(tmp);

        // While the instance is animating, the text waits in the queue. The animation callbacks
        // dequeue it later.
        if(!_popupTextDict[popupPrefab].IsPopupStillAnimating)
            DisplayQueuedPopupText(popupPrefab);
    }

    public void AddTextToQueue(PopupTextData data, BasePopupTextPrefab prefab)
    {
        // Registers a new prefab on first use. The instance is named after it, so routing by name
        // finds it.
        if(!_popupTextDict.ContainsKey(prefab.name))
        {
            _popupTextDict.Add(prefab.name, InstantiatePopupText(prefab));
            _queueText.Add(prefab.name, new Queue<PopupTextDataQueue>());
        }
        AddTextToQueue(data, prefab.name);
    }

    void DisplayQueuedPopupText(string prefabPopup)
    {
        if(_queueText[prefabPopup].Count == 0)
            return;

        var tmp = _queueText[prefabPopup].Dequeue();
        if (_popupTextDict.TryGetValue(tmp.popupTextPrefab, out var tmpPopup))
        {
            // All earlier listeners are removed before the two callbacks are added, so each popup
            // has exactly one of each and the queue never advances twice.
            tmpPopup.onAnimateComplete.RemoveAllListeners();
            tmpPopup.RemoveAllOnAnimationHoldComplete();
            tmpPopup.onAnimateHoldComplete += OnAnimationHoldCompleteCallback;
            tmpPopup.onAnimateComplete.AddListener(OnPopupTextAnimationCompleteCallback);
            tmpPopup.SetData(tmp.popupData);
        }
    }

    bool OnAnimationHoldCompleteCallback(BasePopupTextPrefab prefab)
    {
        if (_queueText[prefab.name].Count == 0)
            return true;

        // Only the first language entry is compared.
        bool sameText = _queueText[prefab.name].Peek().popupData.textLanguage[0] == prefab.popupText[0];

        // A matching text is shown straight away. The method returns false in that case and true
        // when the queue is empty or the next text differs.
        if(sameText)
            DisplayQueuedPopupText(prefab.name);

        return !sameText;
    }

    void OnPopupTextAnimationCompleteCallback(BasePopupTextPrefab prefab)
    {
        // Both callbacks are unhooked before the next item is shown. DisplayQueuedPopupText hooks
        // them again, and does nothing if the queue is empty.
        prefab.onAnimateComplete.RemoveListener(OnPopupTextAnimationCompleteCallback);
        prefab.onAnimateHoldComplete -= OnAnimationHoldCompleteCallback;
        DisplayQueuedPopupText(prefab.name);
    }

    public BasePopupTextPrefab InstantiatePopupText(BasePopupTextPrefab popup)
    {
        var tmp = Instantiate(popup, popupTextParent);
        tmp.gameObject.SetActive(false);
        // Instantiate adds "(Clone)" to the name. Restoring the prefab's name keeps prefab.name in
        // the callbacks equal to the dictionary keys.
        tmp.name = popup.name;
        return tmp;
    }

    /// <summary>
    /// Pairs a queued text with the name of the prefab that should display it.
    /// </summary>
    public class PopupTextDataQueue
    {
        public string popupTextPrefab;
        public PopupTextData popupData;

        public PopupTextDataQueue(string popupPrefab, PopupTextData data)
        {
            popupTextPrefab = popupPrefab;
            popupData = data;
        }
    }
}
