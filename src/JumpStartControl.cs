using UnityEngine;

/// <summary>
/// 起跳状态
/// </summary>
public class JumpStartControl : StateMachineBehaviour
{
}
