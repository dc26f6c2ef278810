/*
 * Copies the values of twelve shared variables into PlayMaker's static event data (Fsm.EventData)
 * when the task starts, and succeeds on its first update. OnStart does all the writing, OnUpdate
 * returns Success without waiting, and OnReset clears every field.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks.PlayMaker
{
    [TaskDescription(".")]
    [TaskCategory("PlayMaker")]
    [TaskIcon("Assets/05 - Extensions/Behavior Designer/Third Party/PlayMaker/Editor/PlayMakerIcon.png")]
    public class SetEventData : Action
    {
        public SharedGameObject setGameObjectData;
        public SharedInt setIntData;
        public SharedFloat setFloatData;
        public SharedString setStringData;
        public SharedBool setBoolData;
        public SharedVector2 setVector2Data;
        public SharedVector3 setVector3Data;
        public SharedRect setRectData;
        public SharedQuaternion setQuaternionData;
        public SharedColor setColorData;
        public SharedMaterial setMaterialData;
        public SharedObject setObjectData;

        /// <summary>
        /// Each field is read through .Value, so every shared variable must be assigned before the
        /// task starts. Each assignment targets its own slot of the event data, so their order does
        /// not matter.
        /// </summary>
        public override void OnStart()
        {
            HutongGames.PlayMaker.Fsm.EventData.BoolData = setBoolData.Value;
            HutongGames.PlayMaker.Fsm.EventData.IntData = setIntData.Value;
            HutongGames.PlayMaker.Fsm.EventData.FloatData = setFloatData.Value;
            HutongGames.PlayMaker.Fsm.EventData.Vector2Data = setVector2Data.Value;
            HutongGames.PlayMaker.Fsm.EventData.Vector3Data = setVector3Data.Value;
            HutongGames.PlayMaker.Fsm.EventData.StringData = setStringData.Value;
            HutongGames.PlayMaker.Fsm.EventData.GameObjectData = setGameObjectData.Value;
            HutongGames.PlayMaker.Fsm.EventData.RectData = setRectData.Value;
            HutongGames.PlayMaker.Fsm.EventData.QuaternionData = setQuaternionData.Value;
            HutongGames.PlayMaker.Fsm.EventData.ColorData = setColorData.Value;
            HutongGames.PlayMaker.Fsm.EventData.MaterialData = setMaterialData.Value;
            HutongGames.PlayMaker.Fsm.EventData.ObjectData = setObjectData.Value;
        }

        /// <summary>
        /// Returns Success on the first tick, because the event data was already fully written in
        /// OnStart.
        /// </summary>
        public override TaskStatus OnUpdate()
        {
            return TaskStatus.Success;
        }

        /// <summary>
        /// Sets all twelve shared variables to null. A task that has been reset must have them
        /// assigned again before OnStart reads them.
        /// </summary>
        public override void OnReset()
        {
            setBoolData = null;
            setIntData = null;
            setFloatData = null;
            setVector2Data = null;
            setVector3Data = null;
            setStringData = null;
            setGameObjectData = null;
            setRectData = null;
            setQuaternionData = null;
            setColorData = null;
            setMaterialData = null;
            setObjectData = null;
        }
    }
}
