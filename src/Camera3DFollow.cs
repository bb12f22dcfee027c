/*
 * Declares a MonoBehaviour that holds one private Camera field and has no behaviour.
 */
using UnityEngine;

public class Camera3DFollow : MonoBehaviour
{
	private Camera cmr2d;
}
