/*
 * Answers, for one Animator layer, whether a named state has been entered or left, choosing
 * current or next state info by whether the layer is mid-transition.
 */
using UnityEngine;

namespace AnimatorUtils
{
	public static class AnimatorStateHelper 
	{
		// 判定是否出了状态哈希,可以处理Any State
		public static bool IsExitAnimatorState(Animator animator, int layer, string name )
		{
			AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo (layer);
			// While a transition runs, the current info still describes the source state, so a
			// name match there means the layer is on its way out.
			if (animator.IsInTransition (layer))
			{
				return stateInfo.IsName (name);
			}
			else
			{
				return !stateInfo.IsName(name);
			}
		}
		
		// 判定是否进了状态
		public static bool IsEnterAnimatorState(Animator animator, int layer, string name)
		{
			//转换到正确的状态哈希需要一定的时间，所以排除转换偶带来的断帧
			if (animator.IsInTransition (layer))
			{
				// The next info is the destination, so entering counts from the first transition
				// frame rather than after the blend ends.
				AnimatorStateInfo stateInfo = animator.GetNextAnimatorStateInfo(layer);
				return stateInfo.IsName(name);
			}
			else
			{
				AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(layer);
				return stateInfo.IsName(name);
			}
		}
	}
}
