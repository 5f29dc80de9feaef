// Stand-in for the Unity engine's UI CanvasScaler (UnityEngine.UI): a marker component on a canvas;
// the scale itself is Canvas.scaleFactor.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class CanvasScaler : UIBehaviour
    { }
}
