/*
 * Holds arrays of shaders and objects assigned in the inspector; no behaviour.
 */
using UnityEngine;

public class ShadersList : MonoBehaviour 
{
	public Shader[] list;
	public Object[] includeList;
}
