// Stand-in for the Unity engine's PhysicsRaycaster (UnityEngine.EventSystems): lets a camera's 3D
// objects take pointer events; here a plain behaviour that is switched on and off.
namespace UnityEngine.EventSystems
{
    public class PhysicsRaycaster : UIBehaviour
    { }
}
