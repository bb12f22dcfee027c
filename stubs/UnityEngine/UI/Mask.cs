// Engine stand-in for UnityEngine.UI.Mask: a marker component; nothing is clipped.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Mask : UIBehaviour { }
}
