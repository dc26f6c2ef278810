/*
 * Maps Animator hashes back to readable names. The constructor hashes each given name with
 * Animator.StringToHash. The lookups resolve a state's short name hash or a transition's name
 * hash, and return null for any hash they were not given.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnimatorExtension
{
    Dictionary<int, string> dictNames;

    public AnimatorExtension(string[] animNames) {
        dictNames = new Dictionary<int, string>(animNames.Length);
        for (int i = 0; i < animNames.Length; i++) {
            // Dictionary.Add throws if two names are equal or hash to the same value.
            dictNames.Add(Animator.StringToHash (animNames [i]), animNames [i]);
        }
    }

    public string getName(AnimatorStateInfo state) {
        if (!dictNames.ContainsKey(state.shortNameHash))
            return null;
        else
            return dictNames[state.shortNameHash];
    }

    public string getName(AnimatorTransitionInfo trans) {
        if (!dictNames.ContainsKey(trans.nameHash))
            return null;
        else
            return dictNames[trans.nameHash];
    }
}
