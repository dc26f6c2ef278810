/*
 * Animator state behaviour carrying serialized event settings edited in the inspector: an SkEvent
 * with a function name, a time, two flags and a parameter kind, plus a Unity AnimationEvent field.
 */
using UnityEngine;
using UnityEngine.Events;
using System;

public class SkMecanimEvent : StateMachineBehaviour
{
    [Serializable]
    public struct SkEvent
    {
        /// <summary>
        /// 程序响应名  
        /// 该脚本反射程序内的方法
        /// </summary>
        public string FunctionName;
        /// <summary>
        /// 相对于整个动画的时间点值
        /// </summary>
        public float Time;

        /// <summary>
        /// 是否始终存在  必须 true
        /// false 将不会添加该事件
        /// </summary>
        public bool AlwaysTrigger;
        /// <summary>
        /// 是否循环响应
        /// </summary>
        public bool RepeatOnLoop;
        //需要返回的数据类型
        public EventType ParameterToPass;
    }

    /// <summary>
    /// Kind of value an event passes; None is the default for a new SkEvent.
    /// </summary>
    public enum EventType
    {
        None,
        IntParameter,
        FloatParameter,
        BoolParameter,
        StringParameter,
        GameObjectParameter
    }

    public UnityAction aa;

    public AnimationEvent OnEnterEvent2;
    public SkEvent OnEnterEvent;

    private void OnDrawGizmos()
    {

    }
}
