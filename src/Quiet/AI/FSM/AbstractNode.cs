/*
 * Base class for plain C# states. It holds the owner agent, a start-node flag, an entered flag
 * that onEnter sets and onExit clears, and an ordered transition list that validateTransitions
 * checks; FSMAgent calls the lifecycle methods.
 */
namespace Quiet.AI.FSM {
	public abstract class AbstractNode : INode {

		private string nodeName;
		private bool mIsStartNode = false;
		private bool mIsEntered = false;

		private Transition[] mTransitions = new Transition[0];

		protected AbstractNode() {}

		public string NodeName { get { return nodeName; } set { nodeName = value; } }

		public bool isStartNode { get { return mIsStartNode; } }

		public bool isEntered { get { return mIsEntered; } }
		
		public Transition[] transition { get { return mTransitions; } set { mTransitions = value; } }

        public FSMAgent owner { get; set; }
		
		public virtual void init(FSMAgent owner, bool isStartNode = false) {
			
			this.owner = owner;
			mIsStartNode = isStartNode;
		}

		/// <summary>
		/// Returns the target of the first transition, in array order, whose conditions all pass,
		/// or null to stay in this node; with no transitions it always returns null.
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
		/// Overrides must call this, or FSMAgent.Update keeps calling onEnter every frame instead
		/// of onUpdate.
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

        public virtual void onAnimatorMove() {
            owner.transform.position += owner.animator.deltaPosition;
            owner.transform.rotation = owner.animator.rootRotation;
        }

        public virtual void AnimatorVariableReset() { 
        }
    }
}
