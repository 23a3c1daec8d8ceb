// Stand-ins for the Standard Assets image effects and Simple Scroll Snap. src only names their
// namespaces in using lines, and a namespace must hold a type to be found, so each has an empty one.
namespace UnityStandardAssets.ImageEffects
{
    public static class ImageEffectsMarker
    {
    }
}

namespace DanielLochner.Assets.SimpleScrollSnap
{
    public static class SimpleScrollSnapMarker
    {
    }
}
