/*
 * Forces an immediate layout pass over this UI subtree, once in Awake and whenever
 * RefreshContentFitters is called. Children are refreshed before their parent, so each parent lays
 * out using its children's updated sizes; inactive branches are skipped.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContentSizeFitterScript : MonoBehaviour
{
    private void Awake() {
        RefreshContentFitters();
    }

    public void RefreshContentFitters() {
        // The cast throws InvalidCastException if the component sits on a plain Transform.
        RectTransform rectTransform = (RectTransform)transform;
        RefreshContentFitter(rectTransform);
    }

    private void RefreshContentFitter(RectTransform transform) {
        if (transform == null || transform.gameObject.activeSelf == false) {
            return;
        }

        foreach (RectTransform child in transform) {
            RefreshContentFitter(child);
        }

        LayoutGroup layoutGroup = transform.GetComponent<LayoutGroup>();
        ContentSizeFitter contentSizeFitter = transform.GetComponent<ContentSizeFitter>();

        if (layoutGroup != null) {
            layoutGroup.SetLayoutHorizontal();
            layoutGroup.SetLayoutVertical();
        }

        if (contentSizeFitter != null) {
            LayoutRebuilder.ForceRebuildLayoutImmediate(transform);
        }
    }
}
