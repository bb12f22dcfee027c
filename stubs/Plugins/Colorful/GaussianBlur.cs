// Stand-in for Thomas Hourdel's Colorful image effects: GaussianBlur, a camera effect component. Nothing renders
// here, so it has no members (CreatePlayerScene only declares a field of this type).
using UnityEngine;

namespace Colorful
{
    public class GaussianBlur : MonoBehaviour { }
}
