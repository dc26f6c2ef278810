namespace Quiet.AI.FSM {
	/// <summary>
	/// A state of an FSMAgent: the calls the agent makes on its active node, and its transitions.
	/// </summary>
	public interface INode {

		bool isStartNode { get; }

		bool isEntered { get; }

		INode validateTransitions();

		void onEnter();

		void onUpdate();

		void onExit();

		void onFixedUpdate();

		void onLateUpdate();

		void onAnimatorMove();
	}
}
