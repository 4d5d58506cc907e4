/*
 * A TextMeshPro text that shows one entry of a per-language string array, picked by the language
 * OfflineDataManager holds. It subscribes to the manager's language event in OnEnable or Start,
 * whichever first finds the manager, and unsubscribes in OnDisable. It redraws on enable, on
 * start, on each language change and whenever the array is set.
 */
using TMPro;
using UnityEngine;

public class TextMeshProUGUILanguage : TextMeshProUGUI
{
    [SerializeField] private string[] _stringText = new string[0];
    public string[] stringText
    {
        get { return _stringText; }
        set
        {
            _stringText = value;
            RefreshText();
        }
    }

    public string this[int index] => _stringText[index];

    private OfflineDataManager _listenedData;

    public void SetStringText(params string[] texts)
    {
        stringText = texts;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        Listen();
        RefreshText();
    }

    void Start()
    {
        Listen();
        RefreshText();
    }

    void Listen()
    {
        // _listenedData stops the listener being added twice; Start tries again in case the
        // singleton did not exist yet at OnEnable.
        if (_listenedData != null || Singleton<OfflineDataManager>.Instance == null)
            return;

        _listenedData = Singleton<OfflineDataManager>.Instance;
        _listenedData.onLanguagedChanged?.AddListener(OnLanguageChanged);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        if (_listenedData != null)
        {
            _listenedData.onLanguagedChanged?.RemoveListener(OnLanguageChanged);
        }
        _listenedData = null;
    }

    void OnLanguageChanged(Language language)
    {
        RefreshText();
    }

    void RefreshText()
    {
        if (_stringText == null || _stringText.Length == 0)
            return;

        Language language = Singleton<OfflineDataManager>.Instance != null ? Singleton<OfflineDataManager>.Instance.LanguageUsed : Language.English;
        // Clamping lets a short array still show something: with one string and Indonesia (1), the
        // index clamps to 0.
        int index = Mathf.Clamp((int)language, 0, _stringText.Length - 1);
        text = _stringText[index];
    }
}
