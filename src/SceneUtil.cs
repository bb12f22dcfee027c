using System;
using UnityEngine;

public class SceneUtil
{
	public static String TARGET_SCENE;
	public static bool isSceneDone;
	public delegate void Callback ();

	private static Callback onSceneDone = null;
    private static SceneUtil _sceneUnit = null;

	public static void changeScene (string sceneName, Callback onChangeDone = null)
	{
		TARGET_SCENE = sceneName;
		onSceneDone = onChangeDone;
		Application.LoadLevel ("Loading");
#if !(UNITY_IPHONE || UNITY_IPAD || UNITY_ANDROID) && UNITY_EDITOR
		Resources.UnloadUnusedAssets ();
		GC.Collect ();
#endif
	}

	public static void changeSceneWithoutLoading (string sceneName, Callback onChangeDone = null)
	{
		TARGET_SCENE = sceneName;
		onSceneDone = onChangeDone;
	}
}
