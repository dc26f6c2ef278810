/*
 * Follows the same node rules as AbstractNode, but as a MonoBehaviour component on a GameObject,
 * with the node name serialized so it can be set in the Inspector. FSMAgent drives its callbacks
 * and transition checks in the same way.
 */
using UnityEngine;

namespace Quiet.AI.FSM {

	public class MonoNode : MonoBehaviour, INode {

		[SerializeField]
		private string nodeName;

		private bool mIsStartNode 	= false;
		private bool mIsEntered 	= false;
		private bool mIsFinished 	= false;
		
		private Transition[] mTransitions = new Transition[0];

		public string NodeName { get { return nodeName; } set { nodeName = value; } }

		public bool isStartNode { get { return mIsStartNode; } }

		public bool isEntered { get { return mIsEntered; } }

		public bool isFinished { get { return mIsFinished; } }

		public Transition[] transition { get { return mTransitions; } set { mTransitions = value; } }

        public FSMAgent owner { get; set; }

		public virtual void init(FSMAgent owner, bool isStartNode = false) {
			
			this.owner = owner;
			mIsStartNode = isStartNode;
		}

		/// <summary>
		/// The first transition whose conditions all hold wins; null means stay in this node.
		/// </summary>
		public INode validateTransitions() {
		
			for (int i = 0, length = mTransitions.Length; i < length; i++) {
				INode endNode = mTransitions[i].validate();

				//如果條件成立
				if (endNode != null) {
					return endNode;
				}
			}

			return null;
		}

		/// <summary>
		/// Sets the flag that FSMAgent.Update checks; overrides should call base.
		/// </summary>
		public virtual void onEnter() {

			mIsEntered = true;
		}

		public virtual void onUpdate() {}

		public virtual void onExit() {
			
			mIsEntered = false;
		}

		public virtual void onFixedUpdate() {}

		public virtual void onLateUpdate() {}

        /// <summary>
        /// Default root motion: adds the animator's frame delta to the owner's position and
        /// replaces the owner's rotation with the animator's root rotation.
        /// </summary>
        public virtual void onAnimatorMove() {
            owner.transform.position += owner.animator.deltaPosition;
            owner.transform.rotation = owner.animator.rootRotation;
        }

        public virtual void AnimatorVariableReset() { }
    }
}
