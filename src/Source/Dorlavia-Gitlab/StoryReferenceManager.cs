/*
 * Scene singleton that holds the shared story UI objects and the registry of story scene
 * instances. Calls to initialize a story or skip dialogue are routed to the matching or currently
 * running instance. It also shows the timed part-complete screen, then fades back to play.
 */
using System;
using UnityEngine;

public class StoryReferenceManager : SceneInstance<StoryReferenceManager>
{
    [Header("Story Stuff Prefabs")]
    public Transform allChaptersStoryStuffParent;

    [Header("General")]
    public GameObject crosshair;

    public GameObject mobileControl;
    public GameObject[] objectsToDeactivateDuringTimeline;
    public GameObject pcSkipHint;
    public GameObject mobileSkipButton;

    public GameObject partCompleteScreen;
    public float partCompleteScreenDur;

    /// <summary>
    /// Searched by storyID; the first entry with a matching ID wins.
    /// </summary>
    public BaseStorySceneInstance[] allStorySceneInstance = {};

    private BaseStorySceneInstance _currStoryRunning;
    /// <summary>
    /// Set by a story instance while its cutscene runs and cleared when it ends. SkipDialogue needs
    /// it set, or it throws NullReferenceException.
    /// </summary>
    public BaseStorySceneInstance currStoryRunning {
        get {return _currStoryRunning;}
        set { _currStoryRunning = value;}
    }

    protected override void Awake() {
        base.Awake();
    }

    private void Start() {
        SceneInstance<StoryReferenceManager>.Instance.mobileSkipButton.SetActive(false);
    }

    public void SetStoryInitialize(string storyID, string questID) {
        BaseStorySceneInstance storyScene = Array.Find(allStorySceneInstance, x => x.storyID == storyID);
        // An unknown story ID is ignored.
        if (storyScene == null) return;

        storyScene.InitializeStory(questID);
    }

    public BaseStorySceneInstance GetStoryInstance(string storyID) {
        return Array.Find(allStorySceneInstance, x => x.storyID == storyID);
    }

    public void SkipDialogue() {
        _currStoryRunning.SkipDialogue();
    }

    /// <summary>
    /// Plays a sound, shows the screen and locks the player. After partCompleteScreenDur seconds it
    /// fades; inside the fade it optionally switches the BGM by day or night, hides the screen and
    /// unlocks the player.
    /// </summary>
    public void ShowPartCompleteImage(bool changeBGM = false) {
        Singleton<AudioManager>.Instance.PlaySFX("drama2");
        partCompleteScreen.SetActive(true);

        SceneInstance<GameManager>.Instance.playerScript.SetPlayerCanMove(false, true);
        
        // The delay is tied to partCompleteScreen, so cancelling tweens on that object also
        // cancels the fade-out.
        LeanTween.delayedCall(this.partCompleteScreen, partCompleteScreenDur, () => {
            Singleton<UIUtilityManager>.Instance.FadeTransition(
            () => {
                if (changeBGM) {
                    if (!SceneInstance<GameManager>.Instance.dayNightManager.IsNight)
                        Singleton<AudioManager>.Instance.PlayBGM("bgm", 1);
                    else 
                        Singleton<AudioManager>.Instance.PlayBGM("nightambience", 1);
                }

                partCompleteScreen.SetActive(false);
                SceneInstance<GameManager>.Instance.playerScript.SetPlayerCanMove(true, true);
            }, null, endCutsceneFadeToBlackDuration : 0.5f, endCutsceneFadeInDuration : 1f);
        });
    }
}
