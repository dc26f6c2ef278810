/// <summary>
/// Holds the state names the rattan climb writes to the player animator's "PlayerState" integer.
/// </summary>
public class CreateJsonObject
{
    public class statedata
    {
        /// <summary>
        /// None hands the player back to the normal states (1).
        /// </summary>
        public enum state
        {
            None = 1,
            Jump = 6,
            Climb = 14,
        }
    }
}
