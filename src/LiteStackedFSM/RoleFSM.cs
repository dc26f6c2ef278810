/*
 * Runs a stack-based state machine for a role: the state components on the same GameObject are
 * registered by their enum type, and a queue of transitions decides which state replaces the top
 * of the stack. InitWithRole must be called first so that Role is set and the state dictionaries
 * are filled. Run then consumes the queue built by SetStartState and AddNextState. Each OnUpdate
 * updates the current state and, while running, switches to the next queued transition once the
 * current transition's condition returns true. PushState and PopState layer states on the stack
 * without using the queue, and curState mirrors the stack top after every change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LiteStackedFSM
{
    /// <summary>
    /// 角色有限状态机类
    /// </summary>
    /// <typeparam name="TRole"></typeparam>
    /// <typeparam name="TRoleStateTypeEnum"></typeparam>
    public abstract class RoleFSM<TRole, TRoleStateTypeEnum> : MonoBehaviour
        where TRole : MonoBehaviour
        where TRoleStateTypeEnum : struct
    {
        /// <summary>
        /// Holds active states from bottom to top; SwitchState replaces the top, PushState layers
        /// over it and PopState removes it.
        /// </summary>
        private Stack<RoleState<TRole, TRoleStateTypeEnum>> stateStack = new Stack<RoleState<TRole, TRoleStateTypeEnum>>();
        /// <summary>
        /// Null until the first SwitchState or PushState, and null again once PopState empties the
        /// stack.
        /// </summary>
        protected RoleState<TRole, TRoleStateTypeEnum> curState;
        private Dictionary<TRoleStateTypeEnum, RoleState<TRole, TRoleStateTypeEnum>> stateDict
            = new Dictionary<TRoleStateTypeEnum, RoleState<TRole, TRoleStateTypeEnum>>();
        /// <summary>
        /// Keyed by each registered component's runtime type, so GetState&lt;T&gt; only finds T
        /// when T is the exact component type, not a base class.
        /// </summary>
        private Dictionary<Type, TRoleStateTypeEnum> typeAndTypeEnumDict
            = new Dictionary<Type, TRoleStateTypeEnum>();

        /// <summary>
        /// The transition whose target is the current state; its Condition (the target's IsFinished
        /// when built by AddNextState) decides when OnUpdate advances the queue.
        /// </summary>
        public RoleTransition<TRoleStateTypeEnum> CurTransition;
        /// <summary>
        /// FIFO queue of pending transitions; index 0 is the one SwitchNext consumes next.
        /// </summary>
        protected List<RoleTransition<TRoleStateTypeEnum>> transitions = new List<RoleTransition<TRoleStateTypeEnum>>();
        public TRole Role { get; private set; }

        /// <summary>
        /// 状态机是否正在运行
        /// </summary>
        private bool isRunning;
        public bool IsRunning { get => isRunning; private set => isRunning = value; }
        /// <summary>
        /// Reused buffer of actions that SwitchNext hands to SwitchState to run just before the new
        /// state's Enter; it is cleared on every switch.
        /// </summary>
        private List<Action> preStateEnterAction = new List<Action>();

        /// <summary>
        /// 是否显示调试信息
        /// </summary>
        public bool isShowDebug = true;
        public string FSMName = "FSM";

        /// <summary>
        /// 初始化状态字典
        /// </summary>
        private void InitiateStateDictionary()
        {
            // Collects every RoleState component on this GameObject with the same generic
            // arguments.
            RoleState<TRole, TRoleStateTypeEnum>[] allState = GetComponents<RoleState<TRole, TRoleStateTypeEnum>>();
            foreach (RoleState<TRole, TRoleStateTypeEnum> state in allState)
            {
                RegisterState(state.GetTypeEnum(), state);
            }
            IEnumerable<RoleState<TRole, TRoleStateTypeEnum>> roleStates = GetStates();
            foreach (RoleState<TRole, TRoleStateTypeEnum> roleState in roleStates)
            {
                // Each state gets its FSM reference here, before the overridable InitializeStates
                // hook runs, so an override can rely on FSM being set.
                roleState.Initiate(this);
            }
            InitializeStates();
        }

        /// <summary>
        /// 初始化状态，可由派生类重写，默认在Awake的时候下会初始化状态
        /// </summary>
        protected virtual void InitializeStates()
        {
            IEnumerable<RoleState<TRole, TRoleStateTypeEnum>> allState = GetStates();
            foreach (RoleState<TRole, TRoleStateTypeEnum> roleState in allState)
            {
                roleState.Initiate(this);
            }
        }

        /// <summary>
        /// 获取所有的状态
        /// </summary>
        /// <returns></returns>
        protected IEnumerable<RoleState<TRole, TRoleStateTypeEnum>> GetStates()
        {
            return stateDict.Values;
        }


        /// <summary>
        /// Nullable so callers can tell "no state yet" apart from the enum's default value.
        /// </summary>
        public TRoleStateTypeEnum? GetCurStateTypeEnum()
        {
            if (curState == null)
            {
                return null;
            }
            return curState.GetTypeEnum();
        }
        public bool IsCurState(TRoleStateTypeEnum typeEnum)
        {
            if (curState == null)
            {
                return false;
            }
            return curState.GetTypeEnum().Equals(typeEnum);
        }
        public RoleState<TRole, TRoleStateTypeEnum> GetCurrentState()
        {
            return curState;
        }
        public int GetStackCount()
        {
            return stateStack.Count;
        }
        /// <summary>
        /// 根据状态类型获取状态对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="typeEnum"></param>
        /// <returns></returns>

        public T GetStateByTypeEnum<T>(TRoleStateTypeEnum typeEnum) where T : RoleState<TRole, TRoleStateTypeEnum>
        {
            // Returns null when the enum is unregistered or when the registered state is not a T,
            // because the as-cast yields null.
            if (!stateDict.ContainsKey(typeEnum))
            {
                return default;
            }
            return stateDict[typeEnum] as T;
        }

        public T GetState<T>() where T : RoleState<TRole, TRoleStateTypeEnum>
        {
            // Throws KeyNotFoundException when no state of exactly type T was registered.
            TRoleStateTypeEnum type = typeAndTypeEnumDict[typeof(T)];
            return stateDict[type] as T;
        }

        public void InitWithRole(TRole role)
        {
            this.Role = role;
            // Role is assigned before registration, so states and the debug logs in SwitchNext can
            // read it.
            InitiateStateDictionary();
        }

        /// <summary>
        /// 开始只执行一次的函数
        /// </summary>
        public void OnStart()
        {
            // Resets every registered state through its OnStart, which in the base class clears
            // IsEntered; unlike OnUpdate it reaches all states, not just the current one.
            foreach (RoleState<TRole, TRoleStateTypeEnum> state in stateDict.Values)
            {
                state.OnStart();
            }
        }

        /// <summary>
        /// 实时刷新
        /// </summary>
        public virtual void OnUpdate()
        {
            // The current state keeps updating even after the queue runs dry and IsRunning turns
            // false; only the transition check is gated by IsRunning.
            if (curState != null)
            {
                curState.OnUpdate();
            }

            if (!IsRunning)
                return;
            // Example: queue [Idle, Walk]; Run makes Idle current and leaves [Walk]; once
            // Idle.IsFinished returns true, the next OnUpdate switches to Walk.
            if (CurTransition != null && CurTransition.Condition.Invoke())
            {
                SwitchNext();
            }
        }

        /// <summary>
        /// 固定刷新
        /// </summary>
        public void OnFixUpdate()
        {
            // Forwards physics ticks to the current state only; unlike OnUpdate it never advances
            // transitions.
            if (curState != null)
            {
                curState.OnFixedUpdate();
            }
        }

        /// <summary>
        /// 运行状态机
        /// </summary>
        public void Run()
        {
            IsRunning = true;
            // isFirst only changes the debug log text to mark the starting switch.
            SwitchNext(true);
        }

        private void SwitchNext(bool isFirst = false)
        {
            if (!IsRunning)
            {
                return;
            }
            // An empty queue stops the machine, but the current state stays on the stack and stays
            // current.
            if (transitions.Count <= 0)
            {
                IsRunning = false;
                return;
            }
            // Dequeue the front transition; as CurTransition its condition is polled by OnUpdate
            // to trigger the following switch.
            CurTransition = transitions[0];
            transitions.RemoveAt(0);
            var preState = curState;
            preStateEnterAction.Clear();

            //进入下一个状态前要做的事情
            if (CurTransition.DoBeforeEnter != null)
            {
                preStateEnterAction.Add(CurTransition.DoBeforeEnter);
            }
            //要自动播放动画
            if (CurTransition.IsAutoAnim)
            {
                preStateEnterAction.Add(CurTransition.DoAutoAnim);
            }
            //如果要预设下一个状态，则把下一个状态的播放动画也加入预设进入列表中
            if (CurTransition.HavePrepareNext && transitions.Count > 0)
            {
                var nextTransition = transitions[0];
                // Example: queue [A with PrepareNext, B]; switching to A runs A's before-enter
                // action, A's animation, A's prepare action, then B's animation, in that order.
                // B's own auto animation is turned off so reaching B later does not replay it.
                // Without a following transition the prepare step is skipped.
                nextTransition.DisableAutoAnim();
                preStateEnterAction.Add(CurTransition.DoPrepareNext);
                preStateEnterAction.Add(nextTransition.DoAutoAnim);
            }
            // The queue holds successive transitions, so this replaces the stack top rather than
            // pushing onto it.
            SwitchState(CurTransition.TargetType, preStateEnterAction);
            if (curState != null && isShowDebug)
            {
                // Boxed to object so the log can print either the enum value or the text None.
                object preType = preState != null ? (object)preState.GetTypeEnum() : "None";
                if (isFirst)
                {
                    // Role must have been set by InitWithRole, since its name is read here.
                    Debug.LogFormat("[{0}][{1}] Start : <color='red'>{2}</color>  ->  <color='red'>{3}</color>", Role.name, FSMName, preType, CurTransition.TargetType);
                }
                else
                {
                    Debug.LogFormat("[{0}][{1}] <color='red'>{2}</color>  ->  <color='red'>{3}</color>", Role.name, FSMName, preType, CurTransition.TargetType);
                }

            }
        }
        public RoleTransition<TRoleStateTypeEnum> SetStartState(TRoleStateTypeEnum type)
        {
            // Drops the queued transitions and the current one, so the next Run starts from this
            // type; the stack itself is left untouched.
            transitions.Clear();
            CurTransition = null;
            return AddNextState(type);
        }
        public RoleTransition<TRoleStateTypeEnum> AddNextState(TRoleStateTypeEnum type)
        {
            // The type must be registered, because the returned state is dereferenced to build the
            // transition.
            var state = GetStateByTypeEnum<RoleState<TRole, TRoleStateTypeEnum>>(type);
            // The target state's own IsFinished becomes the condition for leaving it, and its
            // ToMyAnim becomes the default auto animation.
            RoleTransition<TRoleStateTypeEnum> transition = new RoleTransition<TRoleStateTypeEnum>(type, state.IsFinished);
            transition.SetAutoAnim(state.ToMyAnim);
            transitions.Add(transition);
            return transition;
        }
        public void ClearOthers()
        {
            // CurTransition is kept, so the current state still runs; when its condition is met,
            // SwitchNext finds the queue empty and stops the machine.
            transitions.Clear();
        }
        public void DoDrawGizmos()
        {
            // Draws only in play mode and only while a state is current.
            if (!Application.isPlaying)
            {
                return;
            }
            if (curState == null)
            {
                return;
            }
            curState.DoDrawGizmos();
        }
        /// <summary>
        /// 入栈 
        /// </summary>
        /// <param name="typeEnum"></param>
        public void SwitchState(TRoleStateTypeEnum typeEnum, List<Action> preEnters = null)
        {
            //从字典获取想要入栈的状态
            RoleState<TRole, TRoleStateTypeEnum> state = stateDict[typeEnum];
            //如果栈 有东西
            if (stateStack.Count > 0)
            {
                //取栈顶状态先出栈，再做退出处理
                var outState = stateStack.Pop();
                //新状态入栈
                stateStack.Push(state);
                // Exit receives the incoming type and runs after the push, so the stack already
                // shows the new state during Exit; the pre-enter actions then run between Exit and
                // Enter.
                outState.Exit(typeEnum);
                //进入状态之前要做的事情
                if (preEnters != null)
                {
                    foreach (var action in preEnters)
                    {
                        // Null entries are skipped, which covers a transition whose PrepareNext
                        // was given no action.
                        if (action != null)
                        {
                            action.Invoke();
                        }
                    }
                }
                //再做新状态的进入处理
                state.Enter(outState.GetTypeEnum());
            }
            else//栈里 没有东西
            {
                //进入状态之前要做的事情
                if (preEnters != null)
                {
                    // With an empty stack there is no Exit call, and Enter gets no previous type.
                    foreach (var action in preEnters)
                    {
                        if (action != null)
                        {
                            action.Invoke();
                        }
                    }
                }
                //把状态压入栈 
                stateStack.Push(state);
                //要执行的状态的进入函数 
                state.Enter();
            }
            curState = stateStack.Peek();
        }
        /// <summary>
        /// 入栈 
        /// </summary>
        /// <param name="typeEnum"></param>
        public void PushState(TRoleStateTypeEnum typeEnum)
        {
            //从字典获取即将入栈的状态
            RoleState<TRole, TRoleStateTypeEnum> state = stateDict[typeEnum];
            //如果栈 有东西
            if (stateStack.Count > 0)
            {
                //取栈顶状态
                var outState = stateStack.Peek();
                //新状态入栈
                stateStack.Push(state);
                //再做新状态的进入处理
                state.Enter(outState.GetTypeEnum());
            }
            else//栈里 没有东西
            {
                //把状态压入栈 
                stateStack.Push(state);
                //要执行的状态的进入函数 
                state.Enter();
            }
            // Unlike SwitchState, the covered state gets no Exit call and stays beneath the new
            // one, so PopState can uncover it later; pre-enter actions are not supported here.
            curState = stateStack.Peek();
        }
        /// <summary>
        /// 出栈方法 - 并做自动进入下个状态的逻辑
        /// </summary> 
        public void PopState()
        {
            // A null curState means the stack is empty, so this guard keeps Stack.Pop from
            // throwing.
            if (curState == null)
                return;
            //取栈顶状态先出栈,再做退出处理
            var outState = stateStack.Pop();
            // Exit gets no next type here.
            outState.Exit();
            // The uncovered state becomes current again without its Enter being called, so its
            // IsEntered keeps whatever value it had.
            curState = stateStack.Count > 0 ? stateStack.Peek() : null;

        }
        protected void RegisterState(TRoleStateTypeEnum typeEnum, RoleState<TRole, TRoleStateTypeEnum> state)
        {
            // A duplicate enum makes the first Add throw; a duplicate runtime type under a new
            // enum lets the first map keep the entry before the second Add throws.
            stateDict.Add(typeEnum, state);
            typeAndTypeEnumDict.Add(state.GetType(), typeEnum);
        }

    }

    /// <summary>
    /// - 角色状态基类
    /// - 本框架状态类的编写理念：状态与状态机，状态与状态是自己独立的,通过状态机可以操作状态
    /// </summary>
    /// <typeparam name="TRole"></typeparam>
    /// <typeparam name="TRoleStateTypeEnum"></typeparam>
    public abstract class RoleState<TRole, TRoleStateTypeEnum> : MonoBehaviour
        where TRole : MonoBehaviour
        where TRoleStateTypeEnum : struct
    {
        /// <summary>
        /// 子类重写方法，指定类型
        /// </summary>
        /// <returns></returns>
        public abstract TRoleStateTypeEnum GetTypeEnum();


        /// <summary>
        /// 获取有限状态机
        /// </summary>
        public RoleFSM<TRole, TRoleStateTypeEnum> FSM { get; private set; }
        /// <summary>
        /// 外部调用初始化方法
        /// </summary>
        /// <param name="fsm"></param>
        public void Initiate(RoleFSM<TRole, TRoleStateTypeEnum> fsm)
        {
            // Called during the FSM's initialization; FSM stays null before that, and ToMyAnim
            // reads it.
            this.FSM = fsm;

        }

        /// <summary>
        /// 状态是否进入
        /// </summary>
        public bool IsEntered { get; protected set; }
        /// <summary>
        /// 状态启动时只执行一次的方法
        /// </summary>
        public virtual void OnStart()
        {
            // Base OnStart and Exit clear IsEntered and Enter sets it, so overrides should call
            // the base to keep IsEntered accurate.
            IsEntered = false;
        }
        /// <summary>
        /// 状态实时更新方法
        /// </summary>
        public virtual void OnUpdate() { }
        /// <summary>
        /// 状态固定更新方法
        /// </summary>
        public virtual void OnFixedUpdate() { }
        /// <summary>
        /// 状态GUI绘制方法
        /// </summary>
        public virtual void DoDrawGizmos() { }
        /// <summary>
        /// 进入状态后 设定的时长是否累积完成
        /// </summary>
        /// <returns></returns>
        public virtual bool IsFinished()
        {
            // With this default, a queued transition into this state is left on the next OnUpdate
            // after the switch, unless a subclass makes it wait.
            return true;
        }
        public virtual void ToMyAnim()
        {
            // The default animation hook only logs, and it needs FSM to be set by Initiate.
            Debug.LogFormat("[{0}] To Animation : <color='red'>{1}</color>", FSM.FSMName, GetTypeEnum());
        }
        /// <summary>
        /// 进入状态要做的事
        /// </summary>
        /// <param name="prevStateType"></param>
        public virtual void Enter(TRoleStateTypeEnum? prevStateType = null)
        {
            IsEntered = true;
        }
        /// <summary>
        /// 退出状态 要做的事情 
        /// </summary>
        public virtual void Exit(TRoleStateTypeEnum? nextStateType = null)
        {
            IsEntered = false;
        }
    }
    /// <summary>
    /// Describes one queued step: the target state, the condition for leaving it, and the actions
    /// run before entering it; the builder methods return this for chaining.
    /// </summary>
    public class RoleTransition<TRoleStateTypeEnum>
    {
        public RoleTransition(TRoleStateTypeEnum targetType, Func<bool> condition)
        {
            TargetType = targetType;
            Condition = condition;
            // A new transition plays its target's animation by default and does not prepare the
            // next one.
            IsAutoAnim = true;
            HavePrepareNext = false;
        }

        public TRoleStateTypeEnum TargetType { get; private set; }
        public Func<bool> Condition { get; private set; }
        public Action DoBeforeEnter { get; private set; }
        public Action DoPrepareNext { get; private set; }
        public Action DoAutoAnim { get; private set; }
        public bool HavePrepareNext { get; private set; }
        public bool IsAutoAnim { get; private set; }
        public RoleTransition<TRoleStateTypeEnum> BeforeEnter(Action doBeforeEnter)
        {
            this.DoBeforeEnter = doBeforeEnter;
            return this;
        }
        public RoleTransition<TRoleStateTypeEnum> PrepareNext(Action doPrepareNext = null)
        {
            this.DoPrepareNext = doPrepareNext;
            // The flag is set even with a null action, so the next transition's animation is still
            // pulled forward; the null action itself is skipped.
            HavePrepareNext = true;
            return this;
        }
        public RoleTransition<TRoleStateTypeEnum> DisableAutoAnim()
        {
            // SwitchNext calls this on the following transition once its animation has already
            // been played early.
            this.IsAutoAnim = false;
            return this;
        }

        public RoleTransition<TRoleStateTypeEnum> SetAutoAnim(Action autoAnim)
        {
            DoAutoAnim = autoAnim;
            return this;
        }
    }
}
