// Stand-in for the Footsteps plug-in (Footsteps.CharacterFootsteps): holds the movement state the player code
// enters; no footstep sound or effect is played.
using UnityEngine;

namespace Footsteps
{
    public enum PlayerState { Other, Run, RunFast, Jump, Crouch }

    public class CharacterFootsteps : MonoBehaviour
    {
        public PlayerState currentState = PlayerState.Other;
        public void enterState(PlayerState state) => currentState = state;
    }
}
