/*
 * Persistent UI helper that runs a fade to black and back around a callback, and a timed loader
 * screen. Both run on unscaled time, through LeanTween's ignore-time-scale and
 * WaitForSecondsRealtime, so they keep going while the game is paused.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class UIUtilityManager : Singleton<UIUtilityManager>
{
    [Header("Fade")]
    public CanvasGroup fadeCanvasGroup;
    public float defaultFadeToBlackDuration = 0.5f;
    public float defaultFadeInDuration = 0.5f;

    [Header("Loader")]
    public GameObject loaderScreen;
    public TextMeshProUGUI loaderText;

    // Fades to black, runs doFunction, then fades back in.
    // The callers pass the fade durations in the ...ToAlpha slots (or as endCutscene...Duration); -1 means the default.
    // The ...FromAlpha values are the starting alphas; -1 means the current one.
    // asyncFadeIn runs doEndFunctionIfNotSkippable when the fade in starts instead of when it ends.
    public void FadeTransition(UnityAction doFunction, UnityAction doEndFunctionIfNotSkippable = null,
        float fadeOutFromAlpha = -1f, float fadeOutToAlpha = -1f, float fadeInFromAlpha = -1f, float fadeInToAlpha = -1f,
        LeanTweenType fadeOutType = LeanTweenType.easeInSine, LeanTweenType fadeInType = LeanTweenType.easeInCubic,
        bool asyncFadeIn = false, float endCutsceneFadeToBlackDuration = -1f, float endCutsceneFadeInDuration = -1f)
    {
        // Durations: an endCutscene...Duration wins, then the ...ToAlpha argument, then the
        // default field. Example: fadeOutToAlpha 1 with no end-cutscene value gives a 1 second
        // fade to black.
        float fadeToBlackDur = endCutsceneFadeToBlackDuration >= 0f ? endCutsceneFadeToBlackDuration
            : fadeOutToAlpha >= 0f ? fadeOutToAlpha : defaultFadeToBlackDuration;
        float fadeInDur = endCutsceneFadeInDuration >= 0f ? endCutsceneFadeInDuration
            : fadeInToAlpha >= 0f ? fadeInToAlpha : defaultFadeInDuration;

        // Without a fade group, both callbacks run at once, in order, and nothing fades.
        if (fadeCanvasGroup == null)
        {
            doFunction?.Invoke();
            doEndFunctionIfNotSkippable?.Invoke();
            return;
        }

        fadeCanvasGroup.gameObject.SetActive(true);
        if (fadeOutFromAlpha >= 0f)
            fadeCanvasGroup.alpha = fadeOutFromAlpha;

        LeanTween.alphaCanvas(fadeCanvasGroup, 1f, fadeToBlackDur).setEase(fadeOutType).setIgnoreTimeScale(true).setOnComplete(() =>
        {
            // Alpha is set to exactly 1 before doFunction runs, so the callback happens with the
            // screen fully covered.
            fadeCanvasGroup.alpha = 1f;
            doFunction?.Invoke();

            if (fadeInFromAlpha >= 0f)
                fadeCanvasGroup.alpha = fadeInFromAlpha;
            if (asyncFadeIn)
                doEndFunctionIfNotSkippable?.Invoke();

            // The fade-in starts as soon as doFunction returns; nothing started asynchronously by
            // doFunction is waited for.
            LeanTween.alphaCanvas(fadeCanvasGroup, 0f, fadeInDur).setEase(fadeInType).setIgnoreTimeScale(true).setOnComplete(() =>
            {
                fadeCanvasGroup.alpha = 0f;
                fadeCanvasGroup.gameObject.SetActive(false);
                if (!asyncFadeIn)
                    doEndFunctionIfNotSkippable?.Invoke();
            });
        });
    }

    public void StartLoaderScreen(float duration, string text, UnityAction onFinish)
    {
        // The coroutine runs on this object, so if it is deactivated or destroyed before duration
        // passes, the loader stays up and onFinish never runs.
        StartCoroutine(LoaderScreenRoutine(duration, text, onFinish));
    }

    private IEnumerator LoaderScreenRoutine(float duration, string text, UnityAction onFinish)
    {
        if (loaderScreen != null)
            loaderScreen.SetActive(true);
        if (loaderText != null)
            loaderText.text = text;

        // A real-time wait: a Time.timeScale of 0 does not stretch the loader.
        yield return new WaitForSecondsRealtime(duration);

        if (loaderScreen != null)
            loaderScreen.SetActive(false);
        onFinish?.Invoke();
    }
}
