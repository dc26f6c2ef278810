using UnityEngine;

/// <summary>
/// Curves are set in the Inspector; Start and Update do nothing.
/// </summary>
public class ThingWithAnimationCurve : MonoBehaviour
{
    public AnimationCurve EvilGlowingEyeAlpha;
    public AnimationCurve HairLossOverTime;
    public AnimationCurve RootMotion;
    
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
