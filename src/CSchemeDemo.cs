/*
 * Example controller scheme that adds a single jump Button binding.
 */
using GartaLio.ObmeLio;

public class CSchemeDemo : CControllerScheme
{
    public Button   jump;
}
