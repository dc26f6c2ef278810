/*
 * Drives one state machine from Unity's callbacks. Start builds the StateMachine, lets the
 * subclass fill it, and makes the start node active. Each Update then either enters the active
 * node or updates it and follows the first transition that passes. FixedUpdate, LateUpdate and
 * OnAnimatorMove pass through to the active node between begin and end hooks that subclasses can
 * override.
 */
using UnityEngine;

namespace Quiet.AI.FSM {
	[RequireComponent(typeof(Animator))]
	public abstract class FSMAgent : MonoBehaviour {
        public StateMachine stateMachine;

        protected INode mActiveNode;
		private INode mPrevNode;

        public Animator animator { get; private set; }
        protected INode currentState { get { return mActiveNode; } }
		protected INode prevState { get { return mPrevNode; } }

        private void Awake()
        {
            animator = GetComponent<Animator>();
        }

        private void Start () {
			onStart();

            // Built after onStart. initStateMachine must then assign stateMachine.nodes with a
            // node flagged as start, because every callback calls the active node directly.
            stateMachine = new StateMachine(this);
			initStateMachine();

			mActiveNode = stateMachine.getStartNode();

		}
        public abstract void initStateMachine();

        public virtual void onStart() { }
		public virtual void onUpdateEnd() {}
		public virtual void onUpdateBegin() {}
		public virtual void onFixedUpdateEnd() {}
		public virtual void onFixedUpdateBegin() {}
		public virtual void onLateUpdateEnd() {}
		public virtual void onLateUpdateBegin() {}
		public virtual void OnAnimatorMoveEnd() {}
		public virtual void OnAnimatorMoveBegin() {}

		private void Update () {
			// A node that has not been entered only gets onEnter this frame; its first onUpdate
			// waits for the next Update.
			if (!mActiveNode.isEntered) {
				mActiveNode.onEnter();
			}
			else {
				onUpdateBegin();
		
				mActiveNode.onUpdate();

				updateChanges(mActiveNode);
				onUpdateEnd();
			}
		}

        private void OnAnimatorMove()
        {
            OnAnimatorMoveBegin();
            mActiveNode.onAnimatorMove();
            OnAnimatorMoveEnd();
        }

        private void FixedUpdate()
        {
            onFixedUpdateBegin();
            mActiveNode.onFixedUpdate();
            onFixedUpdateEnd();
        }

        private void LateUpdate()
        {
            onLateUpdateBegin();
            mActiveNode.onLateUpdate();
            onLateUpdateEnd();
        }


        private void updateChanges(INode node) {
			INode toNode = node.validateTransitions();

			switchNode(toNode);
		}

		protected void switchNode(INode toNode) {
			if (toNode == null) {
				return;
			}

			// The old node exits before the swap and the new one enters right after, so a node
			// switched to here starts getting onUpdate on the next frame.
			mActiveNode.onExit();
			
			//設定前一個狀態
			mPrevNode = mActiveNode;

			//設定目標狀態
			mActiveNode = toNode;

			mActiveNode.onEnter();
		}
	}
}
