/*
 * Holds editor settings for obstacle patches: a folder name, a waypoint name prefix and a waypoint
 * color.
 */
using UnityEngine;

public class ObstaclePatchInfo : MonoBehaviour {
	public string editorFolderName = "obstacleImplent";
	public string editorWaypointPrefix = "WP";
	public Color editorWaypointColor = Color.red;
}
