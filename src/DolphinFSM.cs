/*
 * Binds the generic role state machine to Dolphin using DolphinStateType states.
 */
using UnityEngine;
using LiteStackedFSM;

public class DolphinFSM : RoleFSM<Dolphin,DolphinStateType>{
}
