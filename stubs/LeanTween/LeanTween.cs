// Stand-in for LeanTween (tween plug-in): src only imports its DentedPixel namespace, so only that namespace is kept.
namespace DentedPixel
{
    public class LeanDummy { }
}
