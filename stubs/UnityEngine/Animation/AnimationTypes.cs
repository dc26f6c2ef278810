// Stand-in for UnityEngine's animation value types: state and transition info, StateMachineBehaviour, clips and
// their events, controller assets, avatars and the Animator's enums.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal int fullPath, shortName, tag;
        internal float time, len, spd;
        internal bool looping;
        public int fullPathHash => fullPath;
        public int shortNameHash => shortName;
        public int nameHash => fullPath;
        public int tagHash => tag;
        public float normalizedTime => time;
        public float length => len;
        public float speed => spd;
        /// <summary>
        /// Fixed at 1 here; in Unity it is the value of the state's speed multiplier parameter when
        /// one is set.
        /// </summary>
        public float speedMultiplier => 1f;
        public bool loop => looping;
        public bool IsName(string name) { int h = Animator.StringToHash(name); return h == fullPath || h == shortName; }
        public bool IsTag(string tag) => Animator.StringToHash(tag) == this.tag;
    }

    public struct AnimatorTransitionInfo
    {
        internal int fullPath, name, userName;
        internal float time, dur;
        internal bool any;
        public int fullPathHash => fullPath;
        public int nameHash => name;
        public int userNameHash => userName;
        public float normalizedTime => time;
        public float duration => dur;
        public DurationUnit durationUnit { get; internal set; }
        public bool anyState => any;
        public bool IsName(string name) { int h = Animator.StringToHash(name); return h != 0 && (h == this.name || h == fullPath); }
        public bool IsUserName(string name) => Animator.StringToHash(name) == userName;
    }

    public enum DurationUnit { Fixed, Normalized }

    public struct AnimatorClipInfo
    {
        internal AnimationClip c;
        internal float w;
        public AnimationClip clip => c;
        public float weight => w;
    }

    public struct MatchTargetWeightMask
    {
        public MatchTargetWeightMask(Vector3 positionXYZWeight, float rotationWeight)
        {
            this.positionXYZWeight = positionXYZWeight;
            this.rotationWeight = rotationWeight;
        }
        public Vector3 positionXYZWeight { get; set; }
        public float rotationWeight { get; set; }
    }

    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }
    public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }
    public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }
    public enum AvatarIKGoal { LeftFoot = 0, RightFoot = 1, LeftHand = 2, RightHand = 3 }
    public enum AvatarIKHint { LeftKnee = 0, RightKnee = 1, LeftElbow = 2, RightElbow = 3 }
    public enum AvatarTarget { Root = 0, Body = 1, LeftFoot = 2, RightFoot = 3, LeftHand = 4, RightHand = 5 }

    public class AnimatorControllerParameter
    {
        public string name = "";
        public AnimatorControllerParameterType type = AnimatorControllerParameterType.Float;
        public float defaultFloat;
        public int defaultInt;
        public bool defaultBool;
        public int nameHash => Animator.StringToHash(name);
    }

    public class RuntimeAnimatorController : Object
    {
        /// <summary>
        /// This base class lists no clips, whereas Unity gives every clip the controller uses.
        /// </summary>
        public virtual AnimationClip[] animationClips => new AnimationClip[0];
    }

    public class Motion : Object { }

    // Clip data: its length, whether it loops, and the events that the Animator sends as time passes them.
    public class AnimationClip : Motion
    {
        public float length { get; set; } = 1f;
        public float frameRate { get; set; } = 60f;
        public bool isLooping { get; set; }
        // The root's mean velocity in the clip (metres per second, character space): the Animator's root motion.
        public Vector3 averageSpeed { get; set; }
        /// <summary>
        /// The getter hands out the stored array, so edits to its events change the clip; Unity's
        /// getter returns a copy.
        /// </summary>
        public AnimationEvent[] events { get; set; } = new AnimationEvent[0];
        public void AddEvent(AnimationEvent evt) { var l = new List<AnimationEvent>(events) { evt }; events = l.ToArray(); }
    }

    public class AnimationEvent
    {
        public float time;
        public string functionName = "";
        public float floatParameter;
        public int intParameter;
        public string stringParameter = "";
        public Object objectReferenceParameter;
        public AnimatorStateInfo animatorStateInfo { get; internal set; }
        public bool isFiredByAnimator { get; internal set; }
    }

    public class Avatar : Object
    {
        public bool isHuman { get; set; }
        public bool isValid { get; set; } = true;
    }

    // The game overrides these messages; the Animator calls them on its own copies of the controller's behaviours.
    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash) { }
        public virtual void OnStateMachineExit(Animator animator, int stateMachinePathHash) { }

        internal static StateMachineBehaviour Make(Type type)
        {
            var b = (StateMachineBehaviour)Activator.CreateInstance(type, true);
            b.name = type.Name;
            return b;
        }
        // A per-Animator copy, as Unity instantiates the controller's behaviours: fields copied, lists and arrays not shared.
        internal StateMachineBehaviour Copy()
        {
            // Every instance field is copied, serialized or not, and only arrays and List<T> get a
            // new container holding the same items; other reference fields stay shared with the
            // controller's behaviour, whereas Unity clones through serialization.
            var copy = (StateMachineBehaviour)MemberwiseClone();
            copy.ResetForClone();
            for (var t = GetType(); t != typeof(ScriptableObject); t = t.BaseType)
                foreach (var f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                {
                    var v = f.GetValue(this);
                    if (v is Array a) f.SetValue(copy, a.Clone());
                    else if (v is IList && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
                        f.SetValue(copy, Activator.CreateInstance(v.GetType(), v));
                }
            return copy;
        }
    }
}
