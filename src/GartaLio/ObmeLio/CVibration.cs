namespace GartaLio.ObmeLio
{
    /// <summary>
    /// One motor's rumble: CXInput lowers intensity by decay per second once time reaches delay.
    /// </summary>
    public class CVibration
    {
        public bool active;
        public float intensity;
        public float decay;
        public float delay;
        public float time;
    }
}
