/*
 * Looks up state machine behaviours of one type on an Animator by SMBName, returning the first
 * match or every match, or running an action on each match. Each method asks the Animator for all
 * behaviours of the type and compares names with exact, case-sensitive string equality.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AnimatorUtils
{
    public static class NamedAnimatorSMBFinder
    {
        public static T Find<T>(Animator animator, string name)
            where T : StateMachineBehaviour, INamedAnimatorSMB
        {
            // Behaviours are scanned in the order GetBehaviours returns them, so when names
            // repeat, the first one in that order wins.
            T[] stateBehaviours = animator.GetBehaviours<T>();
            if (stateBehaviours == null)
                return null;
            int len = stateBehaviours.Length;
            for (int i = 0; i < len; ++i)
                if (stateBehaviours[i].SMBName.Equals(name))
                    return stateBehaviours[i];
            return null;
        }

        public static T[] FindAll<T>(Animator animator, string name)
            where T : StateMachineBehaviour, INamedAnimatorSMB
        {
            T[] stateBehaviours = animator.GetBehaviours<T>();
            if (stateBehaviours == null)
                return null;
            int len = stateBehaviours.Length;
            List<T> finder = new List<T>();
            for (int i = 0; i < len; ++i)
            {
                if (stateBehaviours[i].SMBName.Equals(name))
                    finder.Add(stateBehaviours[i]);
            }
            T[] result;
            // No match yields null rather than an empty array, so callers must null-check before
            // iterating.
            if (finder.Count > 0)
                result = finder.ToArray();
            else
                result = null;
            return result;
        }

        public static void ForEach<T>(Animator animator, string name, Action<T> action)
            where T : StateMachineBehaviour, INamedAnimatorSMB
        {
            T[] stateBehaviours = animator.GetBehaviours<T>();
            if (stateBehaviours == null)
                return;
            int len = stateBehaviours.Length;
            for (int i = 0; i < len; ++i)
            {
                if (stateBehaviours[i].SMBName.Equals(name))
                    action(stateBehaviours[i]);
            }
        }
    }
}
