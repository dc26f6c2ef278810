/*
 * Maps game situations to Wwise states. Each static setter picks the serialized AK.Wwise.State for
 * an enum value and passes its group and ID to the sound engine through setState. Every setter
 * goes through the static Instance assigned in Awake, so none may be called before an
 * InteractiveMusic component has awoken.
 */
using UnityEngine;

public class InteractiveMusic : MonoBehaviour
{
	public enum StageState {
		None,
		Ambient,
		Fighting
	};
	public enum BossFightState {
		None,
		BossFight0,
		BossFight1,
		BossFight2,
		BossFight3,
		BossFightWon
	};
	public enum SisterState {
		None,
		Sister
	}
		
	public static InteractiveMusic Instance;

	[SerializeField]
	private AK.Wwise.State StageNone;
	[SerializeField]
	private AK.Wwise.State StageAmbient;
	[SerializeField]
	private AK.Wwise.State StageFighting;
	[SerializeField]
	private AK.Wwise.State BossFightNone;
	[SerializeField]
	private AK.Wwise.State BossFight0;
	[SerializeField]
	private AK.Wwise.State BossFight1;
	[SerializeField]
	private AK.Wwise.State BossFight2;
	[SerializeField]
	private AK.Wwise.State BossFight3;
	[SerializeField]
	private AK.Wwise.State SisterNone;
	[SerializeField]
	private AK.Wwise.State SisterSister;
	[SerializeField]
	private AK.Wwise.State CameraDefault;
	[SerializeField]
	private AK.Wwise.State CameraPlayer;
	[SerializeField]
	private AK.Wwise.State CameraPuzzle;

	// Use this for initialization
	void Awake ()
	{
		// A second instance destroys only this component, not its GameObject, and Instance keeps
		// pointing at the first one.
		if (Instance != null) {
			Destroy (this);
		}
		else {
			Instance = this;
		}
	}

	void Start () {
		
	}

	public static void setStageState(StageState state)
	{
		switch(state) {
			case StageState.None: setState(Instance.StageNone); break;
			case StageState.Ambient: setState(Instance.StageAmbient); break;
			case StageState.Fighting: setState(Instance.StageFighting); break;
		}
	}

	/// <summary>
	/// BossFightWon has no case, so passing it sets no state and the previous boss-fight state
	/// remains.
	/// </summary>
	public static void setBossFightState(BossFightState state)
	{
		switch(state) {
			case BossFightState.None: setState(Instance.BossFightNone); break;
			case BossFightState.BossFight0: setState(Instance.BossFight0); break;
			case BossFightState.BossFight1: setState(Instance.BossFight1); break;
			case BossFightState.BossFight2: setState(Instance.BossFight2); break;
			case BossFightState.BossFight3: setState(Instance.BossFight3); break;
		}
	}

	public static void setSisterState(SisterState state)
	{
		switch(state) {
			case SisterState.None: setState(Instance.SisterNone); break;
			case SisterState.Sister: setState(Instance.SisterSister); break;
		}
	}

	/// <summary>
	/// Player and Puzzle have their own states, and any other usage falls through to CameraDefault.
	/// </summary>
	public static void setCameraState(CameraSequencer.Usage usage)
	{
		switch(usage) {
			case CameraSequencer.Usage.Player: setState(Instance.CameraPlayer); break;
			case CameraSequencer.Usage.Puzzle: setState(Instance.CameraPuzzle); break;
			default: setState(Instance.CameraDefault); break;
		}
	}

	/// <summary>
	/// The group ID picks the state group and the ID picks the state within it. Both are cast to
	/// uint for AkSoundEngine.SetState.
	/// </summary>
	public static void setState(AK.Wwise.State state)
	{
		AkSoundEngine.SetState ((uint)state.groupID, (uint)state.ID);
	}
}
