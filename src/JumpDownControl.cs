using UnityEngine;

/// <summary>
/// 从高处跳落状态
/// </summary>
public class JumpDownControl : StateMachineBehaviour
{
}
