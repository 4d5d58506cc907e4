/*
 * Opens and closes the tablet by playing every open or close animation in anims together. Only the
 * first animation gets the completion callback, so onDoneAnimating runs when that one finishes,
 * and closing deactivates the object at the same moment. With no animations, both happen at once.
 */
using UnityEngine;
using UnityEngine.Events;

public class TabletMenuScript : MonoBehaviour
{
    public AnimationOpenClose[] anims = new AnimationOpenClose[0];

    [Header("Event")]
    public UnityEvent OnOpenTablet;

    public void OpenMenu(UnityAction onDoneAnimating = null)
    {
        gameObject.SetActive(true);
        OnOpenTablet?.Invoke();

        if (anims.Length == 0)
        {
            onDoneAnimating?.Invoke();
            return;
        }

        anims[0].AnimationOpen(null, null, onDoneAnimating);
        foreach (var item in anims)
        {
            // Comparing to anims[0] also skips any later entry that is the same object as the
            // first.
            if (item != anims[0])
            {
                item.AnimationOpen();
            }
        }
    }

    public void CloseMenu(UnityAction onDoneAnimating = null)
    {
        if (anims.Length == 0)
        {
            gameObject.SetActive(false);
            onDoneAnimating?.Invoke();
            return;
        }

        anims[0].AnimationClose(null, null, () =>
        {
            gameObject.SetActive(false);
            onDoneAnimating?.Invoke();
        });
        foreach (var item in anims)
        {
            if (item != anims[0])
            {
                item.AnimationClose();
            }
        }
    }
}
