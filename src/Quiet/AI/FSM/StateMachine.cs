/*
 * Holds the agent's node array. getStartNode returns the first node flagged as start, or null if
 * no node is.
 */
namespace Quiet.AI.FSM {
	public sealed class StateMachine : AbstractNode {

		private INode[] mNodes;

		public StateMachine(FSMAgent owner, string nodeName = "") {
			this.owner = owner;
			NodeName = nodeName;

		}

		public INode[] nodes { get { return mNodes; } set { mNodes = value; } }

		public INode getStartNode() {
			
			for (int i = 0; i < mNodes.Length; i++) {
				if (mNodes[i].isStartNode) {
					return mNodes[i];
				}
			}

			return null;
		}
	}
}
