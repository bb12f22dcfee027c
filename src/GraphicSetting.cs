/*
 * Reads three graphics preferences from PlayerPrefs, writes defaults for any that are unset, and
 * turns them into scene quality, shadow, explosion, anisotropy and frame-rate settings. Init also
 * applies the frame rate to Unity and tells the background animator, if one exists, whether scene
 * quality is above Low.
 */
using UnityEngine;

public class GraphicSetting
{
	public enum SettingLevel
	{
		None,
		Low,
		Mid,
		High
	}
	
	// level setting
	public SettingLevel sceneQuality;
	public int FPS = 60;
	public bool raceCamFx;
	public int anisoLevel = 1;
	public ShadowType shadowType;
	public bool canExplode;
	public bool isLightShadowOn;
	public SettingLevel particleLevel;
	
	public void Init()
	{
		// PlayerPrefs.GetInt returns 0 for a missing key, which casts to None, so None means not
		// yet chosen.
		SettingLevel sceneQ = (SettingLevel)PlayerPrefs.GetInt(GlobalConstant.PLAY_PREF_GRAPHIC_1);
		SettingLevel particlePref = (SettingLevel)PlayerPrefs.GetInt(GlobalConstant.PLAY_PREF_GRAPHIC_2);
		SettingLevel fps = (SettingLevel)PlayerPrefs.GetInt(GlobalConstant.PLAY_PREF_GRAPHIC_3);
		
		// 第一设置 第一屏场景 质量
		if (sceneQ == SettingLevel.None)
		{
			sceneQ = SettingLevel.Low;
			PlayerPrefs.SetInt(GlobalConstant.PLAY_PREF_GRAPHIC_1, (int)sceneQ);
		}
		sceneQuality = sceneQ;
		if(UIBgModelOffsetAnimatorTrigger.bgInstance){
			UIBgModelOffsetAnimatorTrigger.bgInstance.TriggerAnimator(sceneQuality != SettingLevel.Low);
		}
		
		// 第二设置 粒子效果
		if (particlePref == SettingLevel.None)
		{
			particlePref = SettingLevel.Mid;
			PlayerPrefs.SetInt(GlobalConstant.PLAY_PREF_GRAPHIC_2, (int)particlePref);
		}
		// High uses shadow maps and explosions. Mid keeps projector shadows with anisotropy 3 and
		// light shadows on. Low and any other value use the lowest settings.
		if (particlePref == SettingLevel.High)
		{
			shadowType = ShadowType.Shadow_Map;
			canExplode = true;
			anisoLevel = 3;
			isLightShadowOn = true;
		}
		else if (particlePref == SettingLevel.Mid)
		{
			shadowType = ShadowType.Shadow_Projector;
			canExplode = false;
			anisoLevel = 3;
			isLightShadowOn = true;
		}
		else
		{
			shadowType = ShadowType.Shadow_Projector;
			canExplode = false;
			anisoLevel = 1;
			isLightShadowOn = false;
		}
		
		particleLevel = particlePref;
		
		// 第三设置 流畅度
		if (fps == SettingLevel.None)
		{
			fps = SettingLevel.Low;
			PlayerPrefs.SetInt(GlobalConstant.PLAY_PREF_GRAPHIC_3, (int)fps);
		}
		
		fps = SettingLevel.Low;
		// Low gives 30 FPS with vSyncCount 2, Mid gives 45 with vsync off, and High gives 60 with
		// vSyncCount 1.
		if (fps == SettingLevel.Low)
		{
			FPS = 30;
			QualitySettings.vSyncCount = 2;
		}
		else if (fps == SettingLevel.Mid)
		{
			FPS = 45;
			QualitySettings.vSyncCount = 0;
		}
		else
		{
			FPS = 60;
			QualitySettings.vSyncCount = 1;
		}
		
		// 研究断网掉帧
		canExplode = false;
		Application.targetFrameRate = FPS;
	}
}
