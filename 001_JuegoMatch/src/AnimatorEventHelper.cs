/*
 * Keeps a key-to-action table that AddEvent fills, replacing any action already under the same
 * key, and that the private OnEvent runs, doing nothing for unknown keys or before Awake.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class AnimatorEventHelper : MonoBehaviour {
    private Dictionary<string,Action> actions;

    void Awake() {
        actions = new Dictionary<string, Action> ();
    }

    public void AddEvent(string key, Action action) {
        if (actions.ContainsKey(key)) {
            actions[key] = action;
        } else {
            actions.Add (key,action);
        }
    }

    void OnEvent( string key) {
        if (actions == null)
            return;

        if (actions.ContainsKey(key))
            actions[key]();

    }


}
