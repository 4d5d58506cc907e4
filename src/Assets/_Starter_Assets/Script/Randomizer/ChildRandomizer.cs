/*
 * At Start, deactivates every direct child and then reactivates one chosen at random, so exactly
 * one variant shows unless canAllInactive allows none.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ChildRandomizer : MonoBehaviour {
    public bool canAllInactive = false;

    private List<GameObject> children = new List<GameObject>();

    private void Start() {
        foreach (Transform child in transform) {
            children.Add(child.gameObject);
        }

        foreach (GameObject obj in children) {
            obj.SetActive(false);
        }

        // The integer Random.Range excludes its upper bound. With canAllInactive and 3 children,
        // the result is -1..2, and -1 leaves all children inactive. Without it, the result is
        // 0..2. With no children and canAllInactive off, the index 0 is out of range.
        int index = Random.Range(canAllInactive ? -1 : 0, children.Count);
        if (index != -1) {
            children[index].SetActive(true);
        }
    }

    private void Update() {
        
    }
}
