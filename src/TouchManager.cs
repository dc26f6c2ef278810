/// <summary>
/// Touch-screen controls. This build has no touch controls, so there is nothing to show or hide.
/// </summary>
public class TouchManager
{
    public static void ShowWhiteBossControlUI(bool show)
    {
    }
}
