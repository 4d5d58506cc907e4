// Stand-in for the Unity engine: the engine's side of a player's click on a UI button or toggle.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static partial class Engine
    {
        public static bool Click(string objectName)
        {
            foreach (GameObject go in LiveObjects)
            {
                // The control is found by name and clicked without a raycast, so one covered by
                // other UI still gets the click, unlike a real pointer in Unity.
                if (go == null || go.name != objectName || !go.activeInHierarchy) continue;
                Selectable target = go.GetComponent<Button>();
                if (target == null || !CanClick(target)) target = go.GetComponent<Toggle>();
                if (target == null || !CanClick(target)) continue;
                SendClick(go);
                return true;
            }
            return false;
        }

        public static bool Click(Button button)
        {
            if (button == null || !CanClick(button)) return false;
            SendClick(button.gameObject);
            return true;
        }

        static bool CanClick(Selectable s)
        {
            if (!s.gameObject.activeInHierarchy || !s.isActiveAndEnabled || !s.IsInteractable()) return false;
            for (Transform t = s.transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && !group.blocksRaycasts) return false;
            }
            return true;
        }

        // Handled inside the frame, as Unity's EventSystem does: continuations the handlers chain come back to the frame loop.
        static void SendClick(GameObject go) => new System.Threading.Tasks.Task(() => SendClickInFrame(go)).RunSynchronously(MainThreadScheduler.Instance);

        static void SendClickInFrame(GameObject go)
        {
            var data = new PointerEventData { button = PointerEventData.InputButton.Left };
            // Only handlers on this object are called, while Unity's event system also looks up
            // the parents for a handler.
            Send<IPointerDownHandler>(go, h => h.OnPointerDown(data));
            Send<IPointerUpHandler>(go, h => h.OnPointerUp(data));
            Send<IPointerClickHandler>(go, h => h.OnPointerClick(data));
        }

        static void Send<T>(GameObject go, Action<T> call) where T : class
        {
            if (go == null) return;
            var handlers = new List<T>();
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
                if (mb != null && mb.isActiveAndEnabled && mb is T h) handlers.Add(h);
            foreach (T h in handlers)
            {
                try { call(h); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}
