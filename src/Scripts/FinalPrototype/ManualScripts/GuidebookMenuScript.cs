/*
 * Runs a paged guidebook panel that shows one page at a time with a "current/total" counter.
 * OpenMenu activates the panel, plays every open animation and resets to the first page.
 * ChangePage moves through the pages and wraps at both ends. CloseMenu waits for the first
 * animation to finish before it hides the panel.
 */
using UnityEngine;

public class GuidebookMenuScript : MonoBehaviour
{
    public AnimationOpenClose[] anims;
    public TMPro.TextMeshProUGUI pageText;
    public GameObject[] pages;
    int currPageIdx = 0;

    public void OpenMenu()
    {
        gameObject.SetActive(true);
        foreach (var item in anims)
        {
            item.AnimationOpen();
        }
        currPageIdx = 0;
        SetActivePage();
    }

    public void CloseMenu()
    {
        // Only the first animation's completion callback deactivates the object, so the panel
        // stays visible until that animation ends. The loop below closes the rest without a
        // callback.
        anims[0].AnimationClose(null, null, () =>
        {
            gameObject.SetActive(false);
        });
        foreach (var item in anims)
        {
            if (item != anims[0])
            {
                item.AnimationClose();
            }
        }
    }

    void SetActivePage()
    {
        foreach (var item in pages)
        {
            item.SetActive(false);
        }
        // Every page is hidden first, so exactly one page stays active. The counter is 1-based:
        // index 1 of 5 pages shows "2/5".
        pages[currPageIdx].SetActive(true);
        pageText.text = (currPageIdx + 1) + "/" + pages.Length;
    }

    public void ChangePage(int change)
    {
        currPageIdx += change;

        // Wrapping only undoes a single overshoot. With 3 pages, index 2 plus 1 becomes 0 and
        // index 0 minus 1 becomes 2. A jump of +5 from 0 gives 5, which resets to 0 rather than 2.
        if (currPageIdx >= pages.Length)
            currPageIdx = 0;
        else if (currPageIdx < 0)
            currPageIdx = pages.Length-1;

        SetActivePage();
    }
}
