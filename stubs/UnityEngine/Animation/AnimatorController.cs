// Stand-in for UnityEditor.Animations (the Animator Controller's data): layers, parameters, state machines, states,
// transitions with conditions and the StateMachineBehaviours on them, built in code by the host or a test.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEditor.Animations
{
    public enum AnimatorConditionMode { If = 1, IfNot = 2, Greater = 3, Less = 4, Equals = 6, NotEqual = 7 }

    public class AnimatorCondition
    {
        public AnimatorConditionMode mode;
        public string parameter;
        public float threshold;
    }

    public class AnimatorTransitionBase : UnityEngine.Object
    {
        public AnimatorState destinationState;
        public AnimatorStateMachine destinationStateMachine;
        public bool isExit;
        public bool mute;
        public AnimatorCondition[] conditions = new AnimatorCondition[0];
        public void AddCondition(AnimatorConditionMode mode, float threshold, string parameter)
            => conditions = Append(conditions, new AnimatorCondition { mode = mode, threshold = threshold, parameter = parameter });
        public void RemoveCondition(AnimatorCondition condition) => conditions = Array.FindAll(conditions, c => c != condition);
        internal static T[] Append<T>(T[] array, T item) { var list = new List<T>(array) { item }; return list.ToArray(); }
    }

    // Defaults here: instant (duration 0), no exit time; set hasExitTime/exitTime/duration as the asset has them.
    public class AnimatorStateTransition : AnimatorTransitionBase
    {
        public bool hasExitTime;
        public float exitTime = 1f;
        public float duration;
        public bool hasFixedDuration = true;
        public float offset;
        public bool canTransitionToSelf = true;
    }

    public class AnimatorState : UnityEngine.Object
    {
        float ownLength = 1f;
        bool ownLoop;
        public string tag = "";
        public float speed = 1f;
        public Motion motion;
        public AnimatorStateTransition[] transitions = new AnimatorStateTransition[0];
        public StateMachineBehaviour[] behaviours = new StateMachineBehaviour[0];
        public int nameHash => Animator.StringToHash(name);
        // Seconds the state lasts at speed 1: its clip's length, or this value when it has no clip.
        public float length { get => motion is AnimationClip c ? c.length : ownLength; set { if (motion is AnimationClip c) c.length = value; else ownLength = value; } }
        public bool loop { get => motion is AnimationClip c ? c.isLooping : ownLoop; set { if (motion is AnimationClip c) c.isLooping = value; else ownLoop = value; } }

        public AnimatorStateTransition AddTransition(AnimatorState destinationState) => Add(new AnimatorStateTransition { destinationState = destinationState });
        public AnimatorStateTransition AddTransition(AnimatorState destinationState, bool defaultExitTime)
        {
            var t = AddTransition(destinationState);
            if (defaultExitTime) { t.hasExitTime = true; t.exitTime = 0.75f; t.duration = 0.25f; }
            return t;
        }
        public AnimatorStateTransition AddTransition(AnimatorStateMachine destinationStateMachine) => Add(new AnimatorStateTransition { destinationStateMachine = destinationStateMachine });
        public AnimatorStateTransition AddExitTransition() => Add(new AnimatorStateTransition { isExit = true });
        public void RemoveTransition(AnimatorStateTransition transition) => transitions = Array.FindAll(transitions, t => t != transition);
        AnimatorStateTransition Add(AnimatorStateTransition t) { transitions = AnimatorTransitionBase.Append(transitions, t); return t; }

        public T AddStateMachineBehaviour<T>() where T : StateMachineBehaviour => (T)AddStateMachineBehaviour(typeof(T));
        public StateMachineBehaviour AddStateMachineBehaviour(Type stateMachineBehaviourType)
        {
            var b = StateMachineBehaviour.Make(stateMachineBehaviourType);
            behaviours = AnimatorTransitionBase.Append(behaviours, b);
            return b;
        }
    }

    public class AnimatorStateMachine : UnityEngine.Object
    {
        public AnimatorState[] states = new AnimatorState[0];
        public AnimatorStateMachine[] stateMachines = new AnimatorStateMachine[0];
        public AnimatorState defaultState;
        public AnimatorStateTransition[] anyStateTransitions = new AnimatorStateTransition[0];
        public StateMachineBehaviour[] behaviours = new StateMachineBehaviour[0];

        // The first state added becomes the default state, as in the editor.
        public AnimatorState AddState(string name)
        {
            // The name is kept exactly as given, so adding a name twice gives two states with the
            // same name and nameHash, whereas Unity's AddState renames a duplicate so that it is
            // unique in the state machine.
            var s = new AnimatorState { name = name };
            states = AnimatorTransitionBase.Append(states, s);
            if (defaultState == null) defaultState = s;
            return s;
        }
        public AnimatorStateMachine AddStateMachine(string name)
        {
            // As with states, a repeated name is kept here, while Unity's AddStateMachine makes
            // the sub-machine's name unique.
            var m = new AnimatorStateMachine { name = name };
            stateMachines = AnimatorTransitionBase.Append(stateMachines, m);
            return m;
        }
        public AnimatorStateTransition AddAnyStateTransition(AnimatorState destinationState)
        {
            var t = new AnimatorStateTransition { destinationState = destinationState };
            anyStateTransitions = AnimatorTransitionBase.Append(anyStateTransitions, t);
            return t;
        }
        public AnimatorStateTransition AddAnyStateTransition(AnimatorStateMachine destinationStateMachine)
        {
            var t = new AnimatorStateTransition { destinationStateMachine = destinationStateMachine };
            anyStateTransitions = AnimatorTransitionBase.Append(anyStateTransitions, t);
            return t;
        }
        public T AddStateMachineBehaviour<T>() where T : StateMachineBehaviour => (T)AddStateMachineBehaviour(typeof(T));
        public StateMachineBehaviour AddStateMachineBehaviour(Type stateMachineBehaviourType)
        {
            var b = StateMachineBehaviour.Make(stateMachineBehaviourType);
            behaviours = AnimatorTransitionBase.Append(behaviours, b);
            return b;
        }
    }

    public class AnimatorControllerLayer
    {
        public string name;
        public AnimatorStateMachine stateMachine;
        public float defaultWeight;
        public bool iKPass;
    }

    public class AnimatorController : RuntimeAnimatorController
    {
        public AnimatorControllerLayer[] layers = new AnimatorControllerLayer[0];
        public AnimatorControllerParameter[] parameters = new AnimatorControllerParameter[0];

        /// <summary>
        /// A parameter name that already exists is added again unchanged in this stub, whereas
        /// Unity's AddParameter(name, type) gives it a unique name.
        /// </summary>
        public void AddParameter(string name, AnimatorControllerParameterType type)
            => AddParameter(new AnimatorControllerParameter { name = name, type = type });
        public void AddParameter(AnimatorControllerParameter paramater) => parameters = AnimatorTransitionBase.Append(parameters, paramater);
        // The first layer is the base layer (weight 1); later ones start at weight 0 unless their defaultWeight is set.
        public void AddLayer(string name)
            => AddLayer(new AnimatorControllerLayer { name = name, defaultWeight = layers.Length == 0 ? 1f : 0f, stateMachine = new AnimatorStateMachine { name = name } });
        public void AddLayer(AnimatorControllerLayer layer)
        {
            if (layer.stateMachine == null) layer.stateMachine = new AnimatorStateMachine { name = layer.name };
            layers = AnimatorTransitionBase.Append(layers, layer);
        }
        public override AnimationClip[] animationClips
        {
            get
            {
                var clips = new List<AnimationClip>();
                void Walk(AnimatorStateMachine m)
                {
                    // Only states whose motion is a clip are read, so clips inside a BlendTree
                    // motion are left out, unlike Unity, whose animationClips also lists the clips
                    // that blend trees use.
                    foreach (var s in m.states) if (s.motion is AnimationClip c && !clips.Contains(c)) clips.Add(c);
                    foreach (var sub in m.stateMachines) Walk(sub);
                }
                foreach (var l in layers) Walk(l.stateMachine);
                return clips.ToArray();
            }
        }
    }
}
