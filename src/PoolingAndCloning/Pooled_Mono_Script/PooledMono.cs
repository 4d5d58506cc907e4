/*
 * Keeps a list of instances of one MonoBehaviour prefab that only ever grows. InitializePooledMono
 * lets the list cover loopItem entries. It creates missing instances under the parent, passes each
 * of the first loopItem entries to monoItemAction, and either deactivates surplus entries or hands
 * them to onPooledItemToMuch.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PooledMono<T> where T : MonoBehaviour
{
    [SerializeField] private List<T> _listPooledMono = new List<T>();
    public List<T> ListPooledMono => _listPooledMono;

    public T GetMono(int index)
    {
        // An out-of-range index returns null instead of throwing.
        if (index < 0 || index >= ListPooledMono.Count)
            return null;
        return ListPooledMono[index];
    }

    public void InitializePooledMono(int loopItem, T monoItem,
        Transform parent, Action<int, T> monoItemAction,
        Action<int, T> onPooledItemToMuch = null)
    {
        // Loops over whichever count is larger. With 5 pooled and loopItem 3, entries 0 to 2 are
        // reused and 3 to 4 become surplus. With 2 pooled and loopItem 4, two entries are reused
        // and two are instantiated.
        int itemToLoop = loopItem > ListPooledMono.Count ? loopItem : ListPooledMono.Count;
        for (int i = 0; i < itemToLoop; i++)
        {
            T mono = null;
            if (i >= ListPooledMono.Count)
            {
                //Add List Pooled Mono
                mono = UnityEngine.GameObject.Instantiate(monoItem, parent);
                ListPooledMono.Add(mono);
            }
            else
            {
                //Turn off pooled item obj
                if (i >= loopItem)
                {
                    if (onPooledItemToMuch == null)
                    {
                        ListPooledMono[i].gameObject.SetActive(false);
                        continue;
                    }
                    else
                    {
                        onPooledItemToMuch(i, ListPooledMono[i]);
                        continue;
                    }
                }
                mono = ListPooledMono[i];
            }

            monoItemAction?.Invoke(i, mono);
        }
    }
}
