/// <summary>
/// The graphics options as the menus address them: GraphicsSetting's settings, and the selection
/// flags of the camera and vibration rows, which the menus clear on leaving the panel.
/// </summary>
public class OptionsController_Graphics : GraphicsSetting
{
    public bool isXReversionSelect;
    public bool isYReversionSelect;
    public bool isHandleVibrationSelect;

    /// <summary>
    /// Applies the stored settings again.
    /// </summary>
    public void gfx_setDefaults()
    {
        SetDefaults();
    }
}
