/*
 * Abstract base for blocks that react when something enters or exits them; subclasses implement
 * BlockEnter and BlockExit and share the colour presets, the ColorState tracker and a counter.
 */
using UnityEngine;

public abstract class FunctionBlock : MonoBehaviour
{
    public GameObject AimPoint;
    public bool IsAffected;//表示方块是否受砍击影响
    protected ColorState State;
    protected int CountNumber;

    /// <summary>
    /// Each hide colour is its show colour with alpha 0.
    /// </summary>
    protected Color HideColor = new Color(1, 1, 1, 0);
    protected Color ShowColor = new Color(1, 1, 1, 1);
    protected Color RedColor = new Color(1, 0, 0, 1);
    protected Color RedHideColor = new Color(1, 0, 0, 0);

    protected readonly string NAME_COLOR = "_Color";

    protected enum ColorState
    {
        None,
        HideColor,
        ShowColor,
        RedColor,
        RedHideColor
    }

    public abstract void BlockEnter();
    public abstract void BlockExit();
}
