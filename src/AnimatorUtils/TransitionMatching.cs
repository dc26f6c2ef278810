/*
 * Moves a transform's position, rotation or both from where it was to a target while a named
 * Animator transition plays, so the transform ends exactly on the target. startMatching records
 * the origin and target and arms position or rotation matching; Step, called each frame, then
 * interpolates by the transition's normalized time. When the transition is not active, Step snaps
 * to the target and disarms, so a Step taken before the transition starts finishes the match at
 * once.
 */
using UnityEngine;
using System;

// 作用是对人物进行状态的锁定
namespace AnimatorUtils
{
    public class TransitionMatching
	{
		public Animator animator { get; set; }			// matching操作作用的主要目标（角色的）
        public string transitionName { get; set; }      // 需要判定的状态（如果过这个状态）
        public Transform watchedPosTransform { get; private set; }
        public Transform watchedRotTransform { get; private set; }
        public int layer{ get; set; }                    // 第几层动画次序


        public Vector3 targetPosition { get; private set; }             // 目标位置
        public Quaternion targetOrientation { get; private set; }       // 目标旋转
        public Vector3 originPosition { get; private set; }             // 起始位置
        public Quaternion originOrientation { get; private set; }       // 起始旋转

        /// <summary>
        /// Defaults to Vector3.Lerp and can be replaced by any function that maps t in 0..1 between
        /// the two endpoints.
        /// </summary>
        private Func<Vector3,Vector3,float,Vector3> mVec3Lerp;           // Lerp函数，采用回调
		public Func<Vector3,Vector3,float,Vector3> vec3Lerp
		{
			get{return mVec3Lerp;}
			set{mVec3Lerp = value;}
		}
        /// <summary>
        /// Defaults to Quaternion.Lerp, not Slerp, as set in the constructor.
        /// </summary>
        private Func<Quaternion,Quaternion,float,Quaternion> mQuatLerp;  // slerp函数，采用回调
        public Func<Quaternion,Quaternion,float,Quaternion> quatLerp
		{
			get{return mQuatLerp;}
			set{mQuatLerp = value;}
		}

        /// <summary>
        /// True only between a Step that found the transition active and the next Step that did
        /// not.
        /// </summary>
        public bool IsMatching { get; private set; }
		public bool isTransformMatching{ get; private set; }
		public bool isOrientationMatching { get; private set; }

        public TransitionMatching(Animator animator, string transitionName, int layer = 0)
		{
			mVec3Lerp = Vector3.Lerp;
			mQuatLerp = Quaternion.Lerp;
			this.animator = animator;
			this.transitionName = transitionName;
			this.layer = layer;

			isTransformMatching = false;
			isOrientationMatching = false;
        }

        /// <summary>
        /// Checks the layer's current transition by name without changing any matching state.
        /// </summary>
        public bool IsInTransition()
        {
            return animator.GetAnimatorTransitionInfo(layer).IsName(transitionName);
        }

        public void startMatching(Transform watchedPosTransform,Vector3 targetPosition)
		{
			isTransformMatching = true;
            this.watchedPosTransform = watchedPosTransform;
			// The origin is sampled here, so calling this again mid-transition restarts
			// interpolation from the current pose.
			originPosition = this.watchedPosTransform.transform.position;
            this.targetPosition = targetPosition;
		}

		public void startMatching(Transform watchedRotTransform, Quaternion targetOrientation)
		{
			isOrientationMatching = true;
            this.watchedRotTransform = watchedRotTransform;
            originOrientation = this.watchedRotTransform.transform.rotation;
            this.targetOrientation = targetOrientation;
		}

        // 只有位置与朝向都类似
		public void startMatching(Transform watchedPosTransform,Transform watchedRotTransform,
			Vector3 targetPosition, Quaternion targetOrientation)
		{
			startMatching(watchedPosTransform, targetPosition);
			startMatching(watchedRotTransform, targetOrientation);
		}

        // 只是一个Transform同时进行位置和朝向的状态修改
		public void startMatching(Transform watchedTransform,
			Vector3 targetPosition, Quaternion targetOrientation)
		{
			startMatching(watchedTransform, watchedTransform, targetPosition, targetOrientation);
		}

		// Step函数，外部每步做的事 ******最关键
		public void Step()
		{
			// 获取状态信息
			AnimatorTransitionInfo animatorTransitionInfo = animator.GetAnimatorTransitionInfo(layer);

			// 如果命中状态transitionName
			if (animatorTransitionInfo.IsName(transitionName))
			{
				IsMatching = true;

                // 位置变化
                if (isTransformMatching)
				{
					// Example: with origin (0,0,0), target (2,0,0) and normalizedTime 0.25, the
					// result is (0.5,0,0); the position follows transition progress, not elapsed
					// time.
					watchedPosTransform.position = mVec3Lerp(originPosition, targetPosition, animatorTransitionInfo.normalizedTime);
				}

                // 朝向变化
				if (isOrientationMatching)
				{
					watchedRotTransform.rotation = mQuatLerp(originOrientation,targetOrientation,animatorTransitionInfo.normalizedTime);
				}
			}
			else
			{
				IsMatching = false;

                // 位置不变
                if (isTransformMatching)
				{
					// Setting the exact target here closes any gap left because the last active
					// frame saw normalizedTime below 1.
					watchedPosTransform.position = targetPosition;
				}

                // 朝向不变
                if (isOrientationMatching)
				{
					watchedRotTransform.rotation = targetOrientation;
				}

                // 停掉
                isTransformMatching = false;
				isOrientationMatching = false;
			}
		}
	}
}
