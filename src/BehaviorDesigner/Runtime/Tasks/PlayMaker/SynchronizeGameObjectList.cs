/*
 * Copies GameObjects between a Behavior Designer shared list and a PlayMaker FSM array variable,
 * in the direction set by toBehaviorDesigner. OnAwake finds the FSM component once for non-global
 * variables and caches it in playMakerFSM. Each OnUpdate looks up the array by name, in the global
 * variables or on that cached FSM, copies it, and succeeds, or fails if the array is not found.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;


namespace BehaviorDesigner.Runtime.Tasks.PlayMaker
{
    [TaskDescription("Synchronize a SharedGameObject to/from a FsmGameObject.")]
    [TaskCategory("PlayMaker/Variables")]
    [TaskIcon("Assets/05 - Extensions/Behavior Designer/Third Party/PlayMaker/Editor/PlayMakerIcon.png")]
    [HelpURL("http://www.opsive.com/assets/BehaviorDesigner/documentation.php?id=67")]
    public class SynchronizeGameObjectList : Action
    {
        [Tooltip("The SharedVariable that is being synchronized")]
        public SharedGameObjectList sharedVariable;
        [Tooltip("Should the variable be synchronized from Behavior Designer to PlayMaker?")]
        public SharedBool toBehaviorDesigner = true;
        [Tooltip("The name of the FSM Variable being synchronized")]
        public SharedString FsmVariableName;
        [Tooltip("Required if isGlobalFsmVariable is false. The name of the FSM component. This allows you to have multiple FSM components on a single GameObject")]
        public SharedString FsmName = "FSM";
        [Tooltip("Is the FSM Variable a global variable?")]
        public SharedBool isGlobalFsmVariable;
        [Tooltip("Required if isGlobalFsmVariable is false. The GameObject that the PlayMaker FSM component is attached to")]
        public SharedGameObject playMakerGameObject;

        /// <summary>
        /// Stays null when the variable is global or when no PlayMakerFSM component was found.
        /// </summary>
        private PlayMakerFSM playMakerFSM;

        public override void OnAwake()
        {
            if (!isGlobalFsmVariable.Value) {
                // When playMakerGameObject is unset, the search falls back to the task's own
                // GameObject.
                var components = (playMakerGameObject.Value != null) ? playMakerGameObject.Value.GetComponents<PlayMakerFSM>() : gameObject.GetComponents<PlayMakerFSM>();
                if (components != null && components.Length > 0) {
                    // The first component is the default, so it is kept when no FSM name matches.
                    playMakerFSM = components[0];
                    if (components.Length > 1) {
                        // If there are multiple FSM then make sure the FSM name matches
                        for (int i = 0; i < components.Length; ++i) {
                            // Exact, case-sensitive match; the first component with a matching
                            // name wins.
                            if (components[i].FsmName.Equals(FsmName.Value)) {
                                playMakerFSM = components[i];
                                break;
                            }
                        }
                    }
                }
            }
        }

        public override TaskStatus OnUpdate()
        {
            // A global lookup ignores the cached FSM, and a non-global lookup with no cached FSM
            // yields null.
            var variable = isGlobalFsmVariable.Value ? HutongGames.PlayMaker.FsmVariables.GlobalVariables.FindFsmArray(FsmVariableName.Value) : (playMakerFSM != null ? playMakerFSM.FsmVariables.FindFsmArray(FsmVariableName.Value) : null);
            if (variable != null) {
                if (toBehaviorDesigner.Value) {
                    sharedVariable.Value.Clear();
                    for (int i = 0; i < variable.Length; ++i) {
                        // The list is emptied first so it mirrors the FSM array; an entry that is
                        // not a GameObject is added as null.
                        sharedVariable.Value.Add(variable.objectReferences[i] as GameObject);
                    }
                } else {
                    // Resizing to the list's count keeps both loops in step: a list of 3 gives an
                    // array of length 3 with indices 0 to 2 set, and an empty list empties the
                    // array.
                    variable.Resize(sharedVariable.Value.Count);
                    for (int i = 0; i < variable.Length; ++i) {
                        variable.Set(i, sharedVariable.Value[i]);
                    }
                }
                return TaskStatus.Success;
            }
            // Reached when no array with that name exists where it was looked up.
            return TaskStatus.Failure;
        }

        public override void OnReset()
        {
            // Restores the same defaults as the field initializers.
            sharedVariable = null;
            toBehaviorDesigner = true;
            FsmVariableName = string.Empty;
            isGlobalFsmVariable = false;
            playMakerGameObject = null;
            FsmName = "FSM";
        }
    }
}
