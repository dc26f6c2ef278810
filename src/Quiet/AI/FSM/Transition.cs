/*
 * A guarded edge to toNode. validate returns toNode only when every condition returns true and
 * stops at the first false; an empty condition list always passes.
 */
using System;

namespace Quiet.AI.FSM {
	public class Transition {

		private Func<bool>[] mConditions = new Func<bool>[0];

		public Transition(INode fromNode, INode toNode) {
			this.fromNode = fromNode;
			this.toNode = toNode;
		}

		public INode toNode { get; set; }

		public INode fromNode { get; set; }
		
		public Func<bool>[] conditions { get { return mConditions; } set { mConditions = value; } }
		
		public INode validate() {
			
			for (int i = conditions.Length, j = 0; j < i; j++) {
				if (!conditions[j]()) {
					return null;
				}
			}

			return toNode;
		}
	}
}
