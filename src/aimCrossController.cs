/*
 * Eases a UI crosshair's scale toward a locked or unlocked size and switches its Image color at
 * once.
 */
using UnityEngine;
using UnityEngine.UI;


public class aimCrossController : MonoBehaviour
{
    public Vector3 lockScale;
    public Vector3 unlockScale;
    public Color lockColor;
    public Color unlockColr;


    public void lockTarget()
    {
        // Meant to be called each frame: at 60 fps the factor is about 0.083, so each call closes
        // roughly 8% of the remaining gap.
        transform.localScale = Vector3.Lerp(transform.localScale, lockScale, Time.deltaTime*5);
        GetComponent<Image>().color = lockColor;
    }


    public void unlockTarget()
    {
        transform.localScale = Vector3.Lerp(transform.localScale, unlockScale, Time.deltaTime*5);
        GetComponent<Image>().color = unlockColr;
    }
}
