// Stand-in for UnityEngine.Animator: parameters, layers and a state machine run from controller data
// (UnityEditor.Animations.AnimatorController), with its StateMachineBehaviours called on enter, update, move and exit.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEditor.Animations;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        RuntimeAnimatorController controller;
        Runtime rt;

        public bool applyRootMotion { get; set; }
        public AnimatorUpdateMode updateMode { get; set; }
        public AnimatorCullingMode cullingMode { get; set; }
        public float speed { get; set; } = 1f;
        public bool keepAnimatorControllerStateOnDisable { get; set; }
        public bool fireEvents { get; set; } = true;
        public Avatar avatar { get; set; }
        public bool isHuman => avatar != null && avatar.isHuman;
        public bool hasRootMotion => avatar != null;
        public bool isInitialized => controller != null;
        /// <summary>
        /// Fixed at 1 here; for a humanoid rig Unity returns the avatar's scale.
        /// </summary>
        public float humanScale => 1f;
        // Root motion of the last update: the base layer's clip's averageSpeed, turned by the transform, times the time step.
        public Vector3 deltaPosition { get; private set; }
        /// <summary>
        /// deltaRotation, velocity and angularVelocity are fixed at identity and zero here, whereas
        /// Unity derives them from the clips' root motion each update.
        /// </summary>
        public Quaternion deltaRotation => Quaternion.identity;
        public Vector3 velocity => Vector3.zero;
        public Vector3 angularVelocity => Vector3.zero;
        public Vector3 rootPosition { get => transform.position; set => transform.position = value; }
        public Quaternion rootRotation { get => transform.rotation; set => transform.rotation = value; }
        public Vector3 bodyPosition { get => R.bodyPosition ?? transform.position; set => R.bodyPosition = value; }
        public Quaternion bodyRotation { get => R.bodyRotation ?? transform.rotation; set => R.bodyRotation = value; }
        public Vector3 pivotPosition => transform.position;
        public bool isMatchingTarget => R.match != null;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => controller;
            set { if (!ReferenceEquals(controller, value)) { controller = value; rt = null; } }
        }

        // ---- hashes ----
        static readonly uint[] crcTable = Enumerable.Range(0, 256).Select(n =>
        {
            uint c = (uint)n;
            for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
            return c;
        }).ToArray();
        // CRC-32 of the UTF-8 name, as Unity computes it.
        public static int StringToHash(string name) => hashes.GetOrAdd(name ?? "", n =>
        {
            uint crc = 0xFFFFFFFFu;
            foreach (var b in Encoding.UTF8.GetBytes(n)) crc = crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            return (int)~crc;
        });
        static readonly System.Collections.Concurrent.ConcurrentDictionary<string, int> hashes = new System.Collections.Concurrent.ConcurrentDictionary<string, int>();

        // ---- parameters ----
        class Param { public AnimatorControllerParameterType type; public float f, vel; public int i; public bool b; }

        Param P(int id, AnimatorControllerParameterType type)
        {
            // A Set on a parameter the controller does not declare creates it here with the
            // setter's type, whereas Unity warns that the parameter does not exist and stores
            // nothing.
            if (!R.pars.TryGetValue(id, out var p)) R.pars[id] = p = new Param { type = type };
            return p;
        }
        float GetF(int id) => R.pars.TryGetValue(id, out var p) ? (p.type == AnimatorControllerParameterType.Int ? p.i : p.f) : 0f;
        int GetI(int id) => R.pars.TryGetValue(id, out var p) ? (p.type == AnimatorControllerParameterType.Float ? (int)p.f : p.i) : 0;
        bool GetB(int id) => R.pars.TryGetValue(id, out var p) && p.b;

        public void SetFloat(string name, float value) => SetFloat(StringToHash(name), value);
        public void SetFloat(int id, float value) { var p = P(id, AnimatorControllerParameterType.Float); p.f = value; p.vel = 0; if (p.type == AnimatorControllerParameterType.Int) p.i = (int)value; }
        public void SetFloat(string name, float value, float dampTime, float deltaTime) => SetFloat(StringToHash(name), value, dampTime, deltaTime);
        public void SetFloat(int id, float value, float dampTime, float deltaTime)
        {
            var p = P(id, AnimatorControllerParameterType.Float);
            if (dampTime <= 0f || deltaTime <= 0f) { if (dampTime <= 0f) { p.f = value; p.vel = 0; } return; }
            p.f = Mathf.SmoothDamp(p.f, value, ref p.vel, dampTime, Mathf.Infinity, deltaTime);
        }
        public float GetFloat(string name) => GetF(StringToHash(name));
        public float GetFloat(int id) => GetF(id);
        public void SetInteger(string name, int value) => SetInteger(StringToHash(name), value);
        public void SetInteger(int id, int value) { var p = P(id, AnimatorControllerParameterType.Int); p.i = value; if (p.type == AnimatorControllerParameterType.Float) p.f = value; }
        public int GetInteger(string name) => GetI(StringToHash(name));
        public int GetInteger(int id) => GetI(id);
        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public void SetBool(int id, bool value) => P(id, AnimatorControllerParameterType.Bool).b = value;
        public bool GetBool(string name) => GetB(StringToHash(name));
        public bool GetBool(int id) => GetB(id);
        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        // As Unity: SetTrigger/ResetTrigger on a parameter of another type only warns.
        public void SetTrigger(int id) { if (IsTrigger(id)) P(id, AnimatorControllerParameterType.Trigger).b = true; }
        public void ResetTrigger(string name) => ResetTrigger(StringToHash(name));
        public void ResetTrigger(int id) { if (IsTrigger(id) && R.pars.TryGetValue(id, out var p)) p.b = false; }
        bool IsTrigger(int id)
        {
            if (!R.pars.TryGetValue(id, out var p) || p.type == AnimatorControllerParameterType.Trigger) return true;
            Debug.LogWarning($"Parameter '{id}' is not a trigger.");
            return false;
        }
        /// <summary>
        /// Always false here; Unity reports true for a parameter that a clip's curve drives.
        /// </summary>
        public bool IsParameterControlledByCurve(string name) => false;
        public bool IsParameterControlledByCurve(int id) => false;
        public AnimatorControllerParameter[] parameters => (controller as AnimatorController)?.parameters ?? new AnimatorControllerParameter[0];
        public int parameterCount => parameters.Length;
        public AnimatorControllerParameter GetParameter(int index) => parameters[index];

        // ---- layers and states ----
        public int layerCount => R.layers.Count;
        public string GetLayerName(int layerIndex) => Lay(layerIndex)?.data.name;
        public int GetLayerIndex(string layerName) => R.layers.FindIndex(l => l.data.name == layerName);
        public float GetLayerWeight(int layerIndex) => layerIndex == 0 ? 1f : R.weights.TryGetValue(layerIndex, out var w) ? w : 0f;
        public void SetLayerWeight(int layerIndex, float weight) => R.weights[layerIndex] = weight;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { var l = Lay(layerIndex); return l == null ? default : Info(l, l.cur, l.curTime); }
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { var l = Lay(layerIndex); return l == null ? default : Info(l, l.next, l.nextTime); }
        public bool IsInTransition(int layerIndex) => Lay(layerIndex)?.next != null;
        public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex)
        {
            var l = Lay(layerIndex);
            if (l?.next == null || l.cur == null) return default;
            return new AnimatorTransitionInfo
            {
                // As Unity names them: a transition from Any State is "AnyState -> <state>".
                name = StringToHash((l.transAny ? "AnyState" : l.cur.name) + " -> " + l.next.name),
                fullPath = StringToHash(l.FullName(l.cur) + " -> " + l.FullName(l.next)),
                userName = StringToHash(l.trans?.name ?? ""),
                time = l.transDuration > 0 ? Mathf.Clamp01(l.transElapsed / l.transDuration) : 1f,
                dur = l.transDuration,
                durationUnit = l.transFixed ? DurationUnit.Fixed : DurationUnit.Normalized,
                any = l.transAny,
            };
        }
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) => Clips(Lay(layerIndex)?.cur);
        public AnimatorClipInfo[] GetNextAnimatorClipInfo(int layerIndex) => Clips(Lay(layerIndex)?.next);
        /// <summary>
        /// Here only a state whose motion is a single AnimationClip yields a clip, always at weight
        /// 1; Unity also lists a blend tree's clips with their blend weights.
        /// </summary>
        static AnimatorClipInfo[] Clips(AnimatorState s) => s?.motion is AnimationClip c ? new[] { new AnimatorClipInfo { c = c, w = 1f } } : new AnimatorClipInfo[0];
        public bool HasState(int layerIndex, int stateID) => Lay(layerIndex)?.Find(stateID) != null;

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => Play(StringToHash(stateName), layer, normalizedTime);
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) => Request(stateNameHash, layer, normalizedTime, 0f, true);
        public void PlayInFixedTime(string stateName, int layer = -1, float fixedTime = float.NegativeInfinity) => PlayInFixedTime(StringToHash(stateName), layer, fixedTime);
        public void PlayInFixedTime(int stateNameHash, int layer = -1, float fixedTime = float.NegativeInfinity) => Request(stateNameHash, layer, fixedTime, 0f, true, fixedOffset: true);
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity, float normalizedTransitionTime = 0f)
            => CrossFade(StringToHash(stateName), normalizedTransitionDuration, layer, normalizedTimeOffset, normalizedTransitionTime);
        /// <summary>
        /// In both CrossFade and CrossFadeInFixedTime, normalizedTransitionTime is ignored here and
        /// the transition starts at its beginning, whereas Unity starts it that far through.
        /// </summary>
        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity, float normalizedTransitionTime = 0f)
            => Request(stateHashName, layer, normalizedTimeOffset, normalizedTransitionDuration, false);
        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f, float normalizedTransitionTime = 0f)
            => CrossFadeInFixedTime(StringToHash(stateName), fixedTransitionDuration, layer, fixedTimeOffset, normalizedTransitionTime);
        public void CrossFadeInFixedTime(int stateHashName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f, float normalizedTransitionTime = 0f)
            => Request(stateHashName, layer, fixedTimeOffset, fixedTransitionDuration, true, fixedOffset: true);

        // Play and CrossFade take effect at the layer's next update, as in Unity.
        void Request(int hash, int layer, float time, float duration, bool fixedDuration, bool fixedOffset = false)
        {
            var l = layer >= 0 ? Lay(layer) : R.layers.FirstOrDefault(x => x.Find(hash) != null);
            var s = l?.Find(hash);
            if (s == null) { Debug.LogWarning($"Animator.GotoState: State could not be found ({hash})"); return; }
            if (fixedOffset && !float.IsNegativeInfinity(time)) time = time / Mathf.Max(s.length, 1e-5f);
            l.pending = new Pending { state = s, time = time, duration = duration, fixedDuration = fixedDuration };
        }

        public T GetBehaviour<T>() where T : StateMachineBehaviour => R.all.OfType<T>().FirstOrDefault();
        public T[] GetBehaviours<T>() where T : StateMachineBehaviour => R.all.OfType<T>().ToArray();

        public void Rebind()
        {
            var old = rt;
            rt = null;
            if (old != null && ReferenceEquals(old.built, controller)) { R.copies = old.copies; R.all = old.all; }
        }
        public void Update(float deltaTime) => Tick(deltaTime * speed);
        /// <summary>
        /// StopPlayback, StartPlayback and WriteDefaultValues do nothing here; in Unity the first
        /// two switch recorder playback mode and the last writes default values to the animated
        /// properties.
        /// </summary>
        public void StopPlayback() { }
        public void StartPlayback() { }
        public void WriteDefaultValues() { }

        // ---- IK and bones: values held ----
        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) => R.ikPos[goal] = goalPosition;
        public Vector3 GetIKPosition(AvatarIKGoal goal) => R.ikPos.TryGetValue(goal, out var v) ? v : transform.position;
        public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) => R.ikRot[goal] = goalRotation;
        public Quaternion GetIKRotation(AvatarIKGoal goal) => R.ikRot.TryGetValue(goal, out var v) ? v : transform.rotation;
        public void SetIKPositionWeight(AvatarIKGoal goal, float value) => R.weightsIK[(int)goal] = value;
        public float GetIKPositionWeight(AvatarIKGoal goal) => R.weightsIK.TryGetValue((int)goal, out var v) ? v : 0f;
        public void SetIKRotationWeight(AvatarIKGoal goal, float value) => R.weightsIK[10 + (int)goal] = value;
        public float GetIKRotationWeight(AvatarIKGoal goal) => R.weightsIK.TryGetValue(10 + (int)goal, out var v) ? v : 0f;
        public void SetIKHintPosition(AvatarIKHint hint, Vector3 hintPosition) => R.hintPos[hint] = hintPosition;
        public Vector3 GetIKHintPosition(AvatarIKHint hint) => R.hintPos.TryGetValue(hint, out var v) ? v : transform.position;
        public void SetIKHintPositionWeight(AvatarIKHint hint, float value) => R.weightsIK[20 + (int)hint] = value;
        public float GetIKHintPositionWeight(AvatarIKHint hint) => R.weightsIK.TryGetValue(20 + (int)hint, out var v) ? v : 0f;
        public void SetLookAtPosition(Vector3 lookAtPosition) => R.lookAt = lookAtPosition;
        /// <summary>
        /// Only weight is kept here and the look-at is never applied; Unity also uses bodyWeight,
        /// headWeight, eyesWeight and clampWeight to spread the look-at over the body.
        /// </summary>
        public void SetLookAtWeight(float weight, float bodyWeight = 0f, float headWeight = 1f, float eyesWeight = 0f, float clampWeight = 0.5f) => R.weightsIK[30] = weight;

        // ---- MatchTarget: moves the transform toward the target as the state runs to targetNormalizedTime ----
        class Match { public Layer layer; public AnimatorState state; public Vector3 pos, fromPos, posWeight; public Quaternion rot, fromRot; public float rotWeight, start, end; }
        /// <summary>
        /// targetBodyPart is ignored here: the transform itself moves from its pose at this call
        /// toward matchPosition, each axis scaled by positionXYZWeight, whereas Unity bends root
        /// motion so that the named body part reaches the target.
        /// </summary>
        public void MatchTarget(Vector3 matchPosition, Quaternion matchRotation, AvatarTarget targetBodyPart, MatchTargetWeightMask weightMask, float startNormalizedTime, float targetNormalizedTime = 1f)
        {
            var l = Lay(0);
            var s = l?.next ?? l?.cur;
            if (s == null) return;
            R.match = new Match
            {
                layer = l, state = s, pos = matchPosition, rot = matchRotation, posWeight = weightMask.positionXYZWeight, rotWeight = weightMask.rotationWeight,
                start = startNormalizedTime, end = targetNormalizedTime, fromPos = transform.position, fromRot = transform.rotation,
            };
        }
        public void InterruptMatchTarget(bool completeMatch = true)
        {
            if (R.match != null && completeMatch) ApplyMatch(R.match, 1f);
            R.match = null;
        }
        void ApplyMatch(Match m, float f)
        {
            var d = m.pos - m.fromPos;
            transform.position = m.fromPos + new Vector3(d.x * m.posWeight.x, d.y * m.posWeight.y, d.z * m.posWeight.z) * f;
            transform.rotation = Quaternion.Slerp(m.fromRot, m.rot, f * m.rotWeight);
        }
        void StepMatch()
        {
            var m = R.match;
            if (m == null) return;
            bool live = m.layer.cur == m.state || m.layer.next == m.state;
            if (!live) { R.match = null; return; }
            float t = m.layer.next == m.state ? m.layer.nextTime : m.layer.curTime;
            float f = m.end > m.start ? Mathf.Clamp01((t - m.start) / (m.end - m.start)) : 1f;
            ApplyMatch(m, f);
            if (f >= 1f) R.match = null;
        }

        // ---- runtime ----
        class Pending { public AnimatorState state; public float time, duration; public bool fixedDuration; }

        class Layer
        {
            public int index;
            public AnimatorControllerLayer data;
            public AnimatorState cur, next;
            public float curTime, nextTime, transElapsed, transDuration;
            public bool transFixed, transAny;
            public AnimatorStateTransition trans;
            public Pending pending;
            public readonly Dictionary<object, AnimatorStateMachine> parent = new Dictionary<object, AnimatorStateMachine>();
            public readonly List<AnimatorState> states = new List<AnimatorState>();
            public readonly List<AnimatorStateTransition> any = new List<AnimatorStateTransition>();

            public Layer(int index, AnimatorControllerLayer data)
            {
                this.index = index; this.data = data;
                Walk(data.stateMachine);
            }
            void Walk(AnimatorStateMachine m)
            {
                any.AddRange(m.anyStateTransitions);
                foreach (var s in m.states) { parent[s] = m; states.Add(s); }
                foreach (var sub in m.stateMachines) { parent[sub] = m; Walk(sub); }
            }
            public List<AnimatorStateMachine> Chain(object node)
            {
                var chain = new List<AnimatorStateMachine>();
                for (var m = node != null && parent.TryGetValue(node, out var p) ? p : null; m != null; m = parent.TryGetValue(m, out var pp) ? pp : null) chain.Insert(0, m);
                return chain;
            }
            public string MachinePath(AnimatorStateMachine m) => string.Join(".", Chain(m).Select(x => x.name).Append(m.name).Skip(1).Prepend(data.name));
            public string FullName(AnimatorState s) => string.Join(".", Chain(s).Skip(1).Select(x => x.name).Prepend(data.name).Append(s.name));
            public AnimatorState Find(int hash) => states.FirstOrDefault(s => Hashes(s).shortName == hash || Hashes(s).full == hash);
            // A state's hashes and behaviours (its own after its machines'), read once from the controller data.
            readonly Dictionary<AnimatorState, (int full, int shortName, int tag)> hashCache = new Dictionary<AnimatorState, (int, int, int)>();
            public readonly Dictionary<AnimatorState, StateMachineBehaviour[]> behaviours = new Dictionary<AnimatorState, StateMachineBehaviour[]>();
            public (int full, int shortName, int tag) Hashes(AnimatorState s)
            {
                if (!hashCache.TryGetValue(s, out var h)) hashCache[s] = h = (StringToHash(FullName(s)), StringToHash(s.name), StringToHash(s.tag));
                return h;
            }
        }

        class Runtime
        {
            public RuntimeAnimatorController built;
            public readonly Dictionary<int, Param> pars = new Dictionary<int, Param>();
            public readonly List<Layer> layers = new List<Layer>();
            public readonly Dictionary<int, float> weights = new Dictionary<int, float>();
            public Dictionary<object, StateMachineBehaviour[]> copies = new Dictionary<object, StateMachineBehaviour[]>();
            public List<StateMachineBehaviour> all = new List<StateMachineBehaviour>();
            public readonly Dictionary<AvatarIKGoal, Vector3> ikPos = new Dictionary<AvatarIKGoal, Vector3>();
            public readonly Dictionary<AvatarIKGoal, Quaternion> ikRot = new Dictionary<AvatarIKGoal, Quaternion>();
            public readonly Dictionary<AvatarIKHint, Vector3> hintPos = new Dictionary<AvatarIKHint, Vector3>();
            public readonly Dictionary<int, float> weightsIK = new Dictionary<int, float>();
            public Vector3 lookAt;
            public Vector3? bodyPosition;
            public Quaternion? bodyRotation;
            public Match match;
        }

        Runtime R => rt ??= Build();
        Layer Lay(int i) => i >= 0 && i < R.layers.Count ? R.layers[i] : null;

        Runtime Build()
        {
            var r = new Runtime { built = controller };
            rt = r;
            if (!(controller is AnimatorController ac)) return r;
            foreach (var p in ac.parameters)
                r.pars[p.nameHash] = new Param { type = p.type, f = p.defaultFloat, i = p.defaultInt, b = p.type != AnimatorControllerParameterType.Trigger && p.defaultBool };
            for (int i = 0; i < ac.layers.Length; i++)
            {
                var l = new Layer(i, ac.layers[i]);
                r.layers.Add(l);
                r.weights[i] = ac.layers[i].defaultWeight;
                Copy(r, l.data.stateMachine, l);
            }
            return r;
        }
        static void Copy(Runtime r, AnimatorStateMachine m, Layer l)
        {
            r.copies[m] = m.behaviours.Where(b => b != null).Select(b => b.Copy()).ToArray();
            r.all.AddRange(r.copies[m]);
            foreach (var s in m.states) { r.copies[s] = s.behaviours.Where(b => b != null).Select(b => b.Copy()).ToArray(); r.all.AddRange(r.copies[s]); }
            foreach (var sub in m.stateMachines) Copy(r, sub, l);
        }

        internal override void ResetForClone() { base.ResetForClone(); rt = null; }
        internal override void DisableMessage()
        {
            if (!keepAnimatorControllerStateOnDisable && rt != null) Rebind();
        }

        AnimatorStateInfo Info(Layer l, AnimatorState s, float t) => s == null ? default : new AnimatorStateInfo
        {
            fullPath = l.Hashes(s).full, shortName = l.Hashes(s).shortName, tag = l.Hashes(s).tag,
            time = t, len = s.speed != 0 ? s.length / Mathf.Abs(s.speed) : s.length, spd = s.speed, looping = s.loop,
        };

        StateMachineBehaviour[] Own(object node) => node != null && R.copies.TryGetValue(node, out var b) ? b : new StateMachineBehaviour[0];
        StateMachineBehaviour[] All(Layer l, AnimatorState s)
        {
            if (!l.behaviours.TryGetValue(s, out var b)) l.behaviours[s] = b = l.Chain(s).SelectMany(Own).Concat(Own(s)).ToArray();
            return b;
        }

        void Send(Action call)
        {
            try { call(); } catch (Exception e) { Engine.ReportException(e); }
        }

        // Leaves l.cur for dest: machines left and entered, dest's OnStateEnter, then (if instant) the old state's OnStateExit.
        void Begin(Layer l, AnimatorState dest, float time, float duration, bool fixedDuration, AnimatorStateTransition trans, bool any)
        {
            if (l.next != null) Finish(l);
            var from = l.cur == null ? new List<AnimatorStateMachine>() : l.Chain(l.cur);
            var to = l.Chain(dest);
            int same = 0;
            while (same < from.Count && same < to.Count && from[same] == to[same]) same++;
            for (int i = from.Count - 1; i >= Math.Max(same, 1); i--)
            { var m = from[i]; int h = StringToHash(l.MachinePath(m)); foreach (var b in Own(m)) Send(() => b.OnStateMachineExit(this, h)); }
            for (int i = Math.Max(same, 1); i < to.Count; i++)
            { var m = to[i]; int h = StringToHash(l.MachinePath(m)); foreach (var b in Own(m)) Send(() => b.OnStateMachineEnter(this, h)); }
            l.next = dest; l.nextTime = float.IsNegativeInfinity(time) ? 0f : time;
            l.trans = trans; l.transAny = any; l.transElapsed = 0; l.transDuration = duration; l.transFixed = fixedDuration;
            var info = Info(l, dest, l.nextTime);
            foreach (var b in All(l, dest)) Send(() => b.OnStateEnter(this, info, l.index));
            if (duration <= 0f || l.cur == null) Finish(l);
        }

        void Finish(Layer l)
        {
            var old = l.cur;
            var info = Info(l, old, l.curTime);
            l.cur = l.next; l.curTime = l.nextTime; l.next = null; l.trans = null; l.transAny = false;
            if (old != null) foreach (var b in All(l, old)) Send(() => b.OnStateExit(this, info, l.index));
        }

        AnimatorState Resolve(Layer l, AnimatorStateTransition t)
        {
            if (t.destinationState != null) return t.destinationState;
            var m = t.destinationStateMachine;
            if (m == null && t.isExit && l.cur != null)
            {
                var chain = l.Chain(l.cur);
                m = chain.Count > 1 ? chain[chain.Count - 2] : chain.FirstOrDefault();
            }
            while (m != null && m.defaultState == null && m.states.Length == 0 && m.stateMachines.Length > 0) m = m.stateMachines[0];
            return m?.defaultState ?? m?.states.FirstOrDefault();
        }

        bool Holds(AnimatorStateTransition t, float prev, float now, bool loop)
        {
            if (t.mute || (!t.hasExitTime && t.conditions.Length == 0)) return false;
            if (t.hasExitTime && !(now >= t.exitTime && (t.exitTime >= 1f || !loop || Math.Floor(now - t.exitTime) > Math.Floor(prev - t.exitTime)))) return false;
            foreach (var c in t.conditions)
            {
                int id = StringToHash(c.parameter);
                R.pars.TryGetValue(id, out var p);
                bool isInt = p?.type == AnimatorControllerParameterType.Int;
                float v = p == null ? 0f : isInt ? p.i : p.f;
                bool ok = c.mode switch
                {
                    AnimatorConditionMode.If => p != null && p.b,
                    AnimatorConditionMode.IfNot => p == null || !p.b,
                    AnimatorConditionMode.Greater => v > c.threshold,
                    AnimatorConditionMode.Less => v < c.threshold,
                    AnimatorConditionMode.Equals => isInt ? p.i == (int)c.threshold : v == c.threshold,
                    AnimatorConditionMode.NotEqual => isInt ? p.i != (int)c.threshold : v != c.threshold,
                    _ => false,
                };
                if (!ok) return false;
            }
            return true;
        }

        void Consume(AnimatorStateTransition t)
        {
            foreach (var c in t.conditions)
                if (R.pars.TryGetValue(StringToHash(c.parameter), out var p) && p.type == AnimatorControllerParameterType.Trigger) p.b = false;
        }

        void Events(AnimatorState s, float prev, float now)
        {
            if (!fireEvents || !(s?.motion is AnimationClip clip) || clip.events.Length == 0 || now <= prev) return;
            foreach (var e in clip.events)
            {
                float at = clip.length > 0 ? e.time / clip.length : 0f;
                bool hit = clip.isLooping ? Math.Floor(now - at) > Math.Floor(prev - at) && now >= at : prev < at && now >= at || (prev == 0f && at == 0f);
                if (!hit) continue;
                foreach (var mb in gameObject.GetComponents<MonoBehaviour>())
                {
                    if (!mb.isActiveAndEnabled) continue;
                    // The event is passed as stored, without the animatorStateInfo and
                    // isFiredByAnimator that Unity fills in, and a function name that no receiver
                    // has is skipped silently, where Unity logs an error.
                    var m = Messages.Find(mb.GetType(), e.functionName);
                    if (m == null) continue;
                    var pt = m.GetParameters().FirstOrDefault()?.ParameterType;
                    object arg = pt == null ? null : pt == typeof(AnimationEvent) ? e : pt == typeof(float) ? e.floatParameter
                        : pt == typeof(int) ? e.intParameter : pt == typeof(string) ? e.stringParameter : (object)e.objectReferenceParameter;
                    Messages.Invoke(mb, e.functionName, arg, true);
                }
            }
        }

        float Advance(AnimatorState s, float dt) => s == null ? 0f : dt * s.speed / Mathf.Max(s.length, 1e-5f);

        void StepLayer(Layer l, float dt)
        {
            if (l.pending != null)
            {
                var p = l.pending; l.pending = null;
                bool sameState = l.next == null && l.cur == p.state && float.IsNegativeInfinity(p.time);
                if (!sameState) Begin(l, p.state, p.time, p.duration, p.fixedDuration, null, false);
            }
            if (l.cur == null && l.next == null)
            {
                var d = l.data.stateMachine.defaultState ?? l.states.FirstOrDefault();
                if (d == null) return;
                Begin(l, d, 0f, 0f, true, null, false);
            }
            float prevCur = l.curTime, prevNext = l.nextTime;
            if (l.next != null) l.transElapsed += l.transFixed ? dt : Math.Abs(Advance(l.cur, dt));
            l.curTime += Advance(l.cur, dt);
            if (l.next != null) l.nextTime += Advance(l.next, dt);
            Events(l.cur, prevCur, l.curTime);
            if (l.next != null) Events(l.next, prevNext, l.nextTime);
            // New transitions are tested only when none is running, so a running transition is
            // never interrupted here; Unity can interrupt it as the transition's interruption
            // source allows.
            if (l.next == null && l.cur != null)
            {
                AnimatorStateTransition take = null; bool any = false;
                foreach (var t in l.any)
                {
                    var dest = Resolve(l, t);
                    if (dest == null || (!t.canTransitionToSelf && dest == l.cur) || !Holds(t, prevCur, l.curTime, l.cur.loop)) continue;
                    take = t; any = true; break;
                }
                if (take == null) take = l.cur.transitions.FirstOrDefault(t => Resolve(l, t) != null && Holds(t, prevCur, l.curTime, l.cur.loop));
                if (take != null)
                {
                    Consume(take);
                    Begin(l, Resolve(l, take), take.offset, take.duration, take.hasFixedDuration, take, any);
                }
            }
            else if (l.next != null && l.transElapsed >= l.transDuration) Finish(l);
            if (l.cur != null) { var info = Info(l, l.cur, l.curTime); foreach (var b in All(l, l.cur)) Send(() => b.OnStateUpdate(this, info, l.index)); }
            if (l.next != null) { var info = Info(l, l.next, l.nextTime); foreach (var b in All(l, l.next)) Send(() => b.OnStateUpdate(this, info, l.index)); }
        }

        // One animation update: the layers' state machines, then OnAnimatorMove, OnStateMove, target matching and OnAnimatorIK.
        internal void Tick(float dt)
        {
            var r = R;
            if (r.layers.Count == 0) return;
            foreach (var l in r.layers.ToList()) { if (rt != r || !this) return; StepLayer(l, dt); }
            if (rt != r || !this) return;
            var l0 = r.layers[0]; var rs = l0.next ?? l0.cur;
            // During a transition only the next state counts here, and other layers add nothing;
            // Unity blends root motion across the transition and the layers.
            deltaPosition = rs?.motion is AnimationClip rc ? transform.rotation * (rc.averageSpeed * rs.speed) * dt : Vector3.zero;
            var receivers = gameObject.GetComponents<MonoBehaviour>();
            // The transform is never moved by deltaPosition here, even with applyRootMotion on; in
            // Unity root motion moves the object when applyRootMotion is on and no script
            // implements OnAnimatorMove.
            foreach (var mb in receivers) if (mb.isActiveAndEnabled) Messages.Invoke(mb, "OnAnimatorMove");
            foreach (var l in r.layers)
            {
                if (l.cur != null) { var info = Info(l, l.cur, l.curTime); foreach (var b in All(l, l.cur)) Send(() => b.OnStateMove(this, info, l.index)); }
                if (l.next != null) { var info = Info(l, l.next, l.nextTime); foreach (var b in All(l, l.next)) Send(() => b.OnStateMove(this, info, l.index)); }
            }
            StepMatch();
            // OnAnimatorIK goes to every layer here; Unity sends it only for layers with IK Pass
            // enabled, and only for a humanoid avatar.
            foreach (var l in r.layers)
                foreach (var mb in receivers) if (mb && mb.isActiveAndEnabled) Messages.Invoke(mb, "OnAnimatorIK", l.index, true);
        }

        static void Run(AnimatorUpdateMode? only)
        {
            foreach (var a in Engine.components.OfType<Animator>().ToList())
            {
                // cullingMode is not read here, so an Animator updates whether or not it is
                // visible; Unity may skip culled Animators or run them only in part.
                if (!a || !a.isActiveAndEnabled) continue;
                bool physics = a.updateMode == AnimatorUpdateMode.AnimatePhysics;
                if (only == AnimatorUpdateMode.AnimatePhysics ? !physics : physics) continue;
                float dt = a.updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
                a.Tick(dt * a.speed);
            }
        }

#pragma warning disable CA2255
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init()
        {
            Engine.AnimationSystems += () => Run(null);
            Engine.FixedSystems += () => Run(AnimatorUpdateMode.AnimatePhysics);
        }
    }
}
