/*
 * Inspector-serialised settings for a race scene: level and scene ids, damage and frame-rate
 * settings, and an array of dummy rabbit stats.
 */
using System;
using System.IO;
using UnityEngine;

public class RaceSceneDebug : MonoBehaviour
{
	[Serializable]
	public class DummyRabbitInfo
	{
		public int nitroCoreId = 101;

		public int nitroCoreStar = 1;

		public int nitroCoreLevel = 1;

		public int rabbitId;

		public int avatarId;

		public float startSpeedPerSec = 3f;

		public float maxSpeedPerSec = 5f;

		public float accelerate = 0.1f;

		public int startNitroValue;

		public float totalHp = 400f;

		public float curHp = 400f;

		public float nitroMax = 450f;

		public float nitroConsumeSpeed = 90f;

		public float extraPercentScore = 1f;

		public int appleScore = 10;

		public int pineappleScore = 20;

		public int watermelonScore = 50;

		public string aiFile;

		public int[] skillIdArr;

		public int[] skillLevelArr;

		public string GetAI()
		{
			// Reads Application.dataPath/Replay/<aiFile>.lrp, logs its text and returns it; a
			// missing file gives an empty string.
			string path = Application.dataPath + "/Replay/" + aiFile + ".lrp";
			string empty = string.Empty;
			if (File.Exists(path))
			{
				empty = File.ReadAllText(path);
				Debug.Log(empty);
			}
			return empty;
		}
	}

	public int levelId;

	public float levelDamageFactor = 1f;

	public int sceneResId;

	public bool isRecord;

	public int FPS = 60;

	public string endlessDifficulty;

	/// <summary>
	/// The endless difficulty and damage factor are held as strings, unlike levelDamageFactor,
	/// which is a float.
	/// </summary>
	public string endlessDamageFactor;

	public ShadowType shadowType;

	public bool canExplode;

	public DummyRabbitInfo[] rabbitArr;
}
