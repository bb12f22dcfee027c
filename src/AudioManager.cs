/*
 * Plays background music and sound effects, gated by the isBGMOn and isSFXOn switches read from
 * PlayerPrefs in Awake. Music uses up to two instantiated AudioSources: _bgm is the live track,
 * and _bgmPreload holds a silent next track that PlayPreloadBgm cross-fades in and FinishFade
 * promotes. PlayBgm instead fades _bgm out and swaps its clip. Effects are spawned from the SFX
 * pool, so InitSFXPool must run before any PlayEffect call. One-shot sources are returned to the
 * pool by a coroutine once the clip ends, and InitClip4Race fills a clip cache that PlayEffect
 * checks before loading by name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using PathologicalGames;

public class AudioManager : MonoBehaviour
{
	public bool isBGMOn;
	public bool isSFXOn;
	
	private AudioSource _bgm;
	/// <summary>
	/// Stays at volume 0 after PreloadBgm until PlayPreloadBgm fades it in; FinishFade then moves
	/// it into _bgm and sets this field to null.
	/// </summary>
	private AudioSource _bgmPreload;
	private AudioSource _sfxPrefab;
	private string _curBgmName;
	/// <summary>
	/// The last source played with isRabbit set; a new rabbit effect stops it first, so it cuts off
	/// the previous one.
	/// </summary>
	private AudioSource _curRabbitSFX;

	/// <summary>
	/// Clips cached by InitClip4Race; effects not in here are loaded by name on every PlayEffect
	/// call and are not added.
	/// </summary>
	private Dictionary<string, AudioClip> _clipDict = new Dictionary<string, AudioClip>();

	private bool _isClipLoaded = false;
	/// <summary>
	/// Target volume for DoPlayBGM's fade-in, stored by PlayBgm because DoPlayBGM may run later as
	/// a tween callback.
	/// </summary>
	private float _bgmVolumn = 0f;

	public static AudioManager GetInstance()
	{
		AudioManager am = Singleton.getInstance("AudioManager") as AudioManager;
		return am;
	}
	
	void Awake()
	{
		int temp;
		// GetInt returns 0 for a missing key, so both 0 and 1 count as on and a first run starts
		// with music enabled; any other stored value turns it off.
		temp = PlayerPrefs.GetInt(GlobalConstant.PLAY_PREF_IS_BGM_ON);
		if(temp == 1 || temp == 0)
		{
			isBGMOn = true;
		}else
		{
			isBGMOn = false;
		}
		
		temp = PlayerPrefs.GetInt(GlobalConstant.PLAY_PREF_IS_SFX_ON);
		if(temp == 1 || temp == 0)
		{
			isSFXOn = true;
		}else
		{
			isSFXOn = false;
		}
	}

	/// <summary>
	/// The music sources live on their own instantiated objects, so they are stopped and destroyed
	/// explicitly here.
	/// </summary>
	void OnDestroy()
	{
		if(_bgm != null)
		{
			_bgm.Stop();
			Destroy(_bgm.gameObject);
		}
		if(_bgmPreload != null)
		{
			Destroy(_bgmPreload.gameObject);
		}
	}

	public void InitSFXPool()
	{
		// The pool is created once and kept across scene loads; a second call returns before
		// registering the SFXGo prefab again.
		if (!PoolManager.Pools.ContainsKey(DalsarexConstant.BP_SFX_POOL))
		{
			PoolManager.Pools.Create(DalsarexConstant.BP_SFX_POOL);
			PoolManager.Pools[DalsarexConstant.BP_SFX_POOL].dontDestroyOnLoad = true;
		}
		else
		{
			return ;
		}
		//預載入特效
		GameObject prefab = GameAssetManager.getInstance().LoadPrefab("Misc", "SFXGo") as GameObject;
		PrefabPool sfxPool = new PrefabPool(prefab.transform);
		// Ten sources are preloaded; despawned ones above 25 are culled with a cull delay of 5.
		sfxPool.preloadAmount = 10;
		sfxPool.cullDespawned = true;
		sfxPool.cullAbove = 25;
		sfxPool.cullDelay = 5;
		PoolManager.Pools[DalsarexConstant.BP_SFX_POOL].CreatePrefabPool(sfxPool);
	}

	//預加載Bgm
	public void PreloadBgm(string bgmName)
	{
		if(!isBGMOn)
		{
			return ;
		}
		// The preload object is reused between calls; only the clip is replaced, at volume 0 so it
		// stays silent until PlayPreloadBgm.
		if(_bgmPreload == null)
		{
			UnityEngine.Object prefab = GameAssetManager.getInstance().LoadPrefab("Misc", "BgmGo");
			GameObject go = Instantiate(prefab) as GameObject;
			_bgmPreload = go.GetComponent<AudioSource>();
		}
		_bgmPreload.clip = GameAssetManager.getInstance().LoadPrefab("Sound", bgmName) as AudioClip;
		_bgmPreload.volume = 0f;
	}
	
	//比賽音效(直接讀取)
	public void InitClip4Race()
	{
		// The flag is set at the end, so every later call returns here without looking at the race
		// again.
		if(_isClipLoaded)
		{
			return ;
		}

		AudioClip clip;
		//音效金幣
		for(int i=1; i<=5; i++)
		{
			string clipName = SoundConstant.EFFECT_GET_COIN;
			// Add would throw on an existing key, so each clip is loaded only when it is missing.
			if(!_clipDict.ContainsKey(clipName))
			{
				clip = GameAssetManager.getInstance().LoadPrefab("Sound", clipName) as AudioClip;
				_clipDict.Add(clipName, clip);
			}
		}

		//Ponda音效:蛋糕
		if(!_clipDict.ContainsKey(SoundConstant.EFFECT_GET_CAKE))
		{
			clip = GameAssetManager.getInstance().LoadPrefab("Sound", SoundConstant.EFFECT_GET_CAKE) as AudioClip;
			_clipDict.Add(SoundConstant.EFFECT_GET_CAKE, clip);
		}

		//Ponda音效:道具
		if(!_clipDict.ContainsKey(SoundConstant.EFFECT_GET_RACE_ITEM))
		{
			clip = GameAssetManager.getInstance().LoadPrefab("Sound", SoundConstant.EFFECT_GET_RACE_ITEM) as AudioClip;
			_clipDict.Add(SoundConstant.EFFECT_GET_RACE_ITEM, clip);
		}

		//JUMP_1ST
		if(!_clipDict.ContainsKey(SoundConstant.EFFECT_JUMP_1ST))
		{
			clip = GameAssetManager.getInstance().LoadPrefab("Sound", SoundConstant.EFFECT_JUMP_1ST) as AudioClip;
			_clipDict.Add(SoundConstant.EFFECT_JUMP_1ST, clip);
		}
		//JUMP_2ND
		if(!_clipDict.ContainsKey(SoundConstant.EFFECT_JUMP_2ND))
		{
			clip = GameAssetManager.getInstance().LoadPrefab("Sound", SoundConstant.EFFECT_JUMP_2ND) as AudioClip;
			_clipDict.Add(SoundConstant.EFFECT_JUMP_2ND, clip);
		}

		//DRIFT
		if(!_clipDict.ContainsKey(SoundConstant.EFFECT_DRIFT))
		{
			clip = GameAssetManager.getInstance().LoadPrefab("Sound", SoundConstant.EFFECT_DRIFT) as AudioClip;
			_clipDict.Add(SoundConstant.EFFECT_DRIFT, clip);
		}
		//NITRO
		if(!_clipDict.ContainsKey(SoundConstant.EFFECT_NITRO))
		{
			clip = GameAssetManager.getInstance().LoadPrefab("Sound", SoundConstant.EFFECT_NITRO) as AudioClip;
			_clipDict.Add(SoundConstant.EFFECT_NITRO, clip);
		}
		//SCORE_BONUS
		if(!_clipDict.ContainsKey(SoundConstant.EFFECT_SCORE_BONUS))
		{
			clip = GameAssetManager.getInstance().LoadPrefab("Sound", SoundConstant.EFFECT_SCORE_BONUS) as AudioClip;
			_clipDict.Add(SoundConstant.EFFECT_SCORE_BONUS, clip);
		}

		if(!_clipDict.ContainsKey(SoundConstant.EFFECT_TRAMPOLINE))
		{
			clip = GameAssetManager.getInstance().LoadPrefab("Sound", SoundConstant.EFFECT_TRAMPOLINE) as AudioClip;
			_clipDict.Add(SoundConstant.EFFECT_TRAMPOLINE, clip);
		}

		if(!_clipDict.ContainsKey(SoundConstant.EFFECT_BOMB))
		{
			clip = GameAssetManager.getInstance().LoadPrefab("Sound", SoundConstant.EFFECT_BOMB) as AudioClip;
			_clipDict.Add(SoundConstant.EFFECT_BOMB, clip);
		}
		
		if(!_clipDict.ContainsKey(SoundConstant.EFFECT_BARREL))
		{
			clip = GameAssetManager.getInstance().LoadPrefab("Sound", SoundConstant.EFFECT_BARREL) as AudioClip;
			_clipDict.Add(SoundConstant.EFFECT_BARREL, clip);
		}

		if(!_clipDict.ContainsKey(SoundConstant.EFFECT_MARIO))
		{
			clip = GameAssetManager.getInstance().LoadPrefab("Sound", SoundConstant.EFFECT_MARIO) as AudioClip;
			_clipDict.Add(SoundConstant.EFFECT_MARIO, clip);
		}
		if(!_clipDict.ContainsKey(SoundConstant.EFFECT_MARIO_LAND))
		{
			clip = GameAssetManager.getInstance().LoadPrefab("Sound", SoundConstant.EFFECT_MARIO_LAND) as AudioClip;
			_clipDict.Add(SoundConstant.EFFECT_MARIO_LAND, clip);
		}

		RaceInfo raceInfo = RaceManager.getInstance().raceInfo;
		// For scene resource ids 130 and 131, two collision clips are also cached.
		if(raceInfo.sceneResId == 130 || raceInfo.sceneResId == 131)
		{
			//杰奎音效:轉蛋車撞停的聲音
			if(!_clipDict.ContainsKey(SoundConstant.EFFECT_CAR_HIT))
			{
				clip = GameAssetManager.getInstance().LoadPrefab("Sound", SoundConstant.EFFECT_CAR_HIT) as AudioClip;
				_clipDict.Add(SoundConstant.EFFECT_CAR_HIT, clip);
			}
			if(!_clipDict.ContainsKey(SoundConstant.EFFECT_CAR_CAM_HIT))
			{
				clip = GameAssetManager.getInstance().LoadPrefab("Sound", SoundConstant.EFFECT_CAR_CAM_HIT) as AudioClip;
				_clipDict.Add(SoundConstant.EFFECT_CAR_CAM_HIT, clip);
			}

		}


		_isClipLoaded = true;
	}

	//有加載成功才能運行
	public void PlayPreloadBgm()
	{
		if(!isBGMOn)
		{
			return ;
		}
		if(_bgmPreload == null)
		{
			return ;
		}
		// With a track already playing, the two sources cross-fade: the old one fades to 0 in 0.5
		// s while the new one rises to 0.5 in 0.6 s, and FinishFade then destroys the old object.
		if(_bgm != null)
		{
			_bgm.DOFade(0f, 0.5f);

			_bgmPreload.pitch = 1f;
			_bgmPreload.volume = 0f;
			_bgmPreload.Play();
			_bgmPreload.DOFade(0.5f, 0.6f).OnComplete(FinishFade);
		}else
		{
			_bgmPreload.pitch = 1f;
			_bgmPreload.volume = 0f;
			_bgmPreload.Play();
			_bgmPreload.DOFade(0.5f, 0.6f);
		}
	}
	
	private void FinishFade()
	{
		// Recording the clip name lets a later PlayBgm with the same name be skipped; clearing
		// _bgmPreload makes the next PreloadBgm instantiate a fresh object.
		_bgm.Stop();
		Destroy(_bgm.gameObject);
		_bgm = _bgmPreload;
		_curBgmName = _bgmPreload.clip.name;
		_bgmPreload = null;
	}
	
	/************************Bgm********************************/
	public void PlayBgm(string bgmName, float volumn = 0.5f, bool isForcePlay = false)
	{
		if(!isBGMOn)
		{
			return ;
		}
		//1 若重覆填入相同bgmname 則不動作
		if(!isForcePlay && _curBgmName == bgmName)
		{
			return ;
		}
		// StopBgm sets the name to null, so after a stop the same name plays again; isForcePlay
		// restarts a track that is already current.
		_curBgmName = bgmName;

		_bgmVolumn = volumn;
		if(_bgm == null)
		{
			DoPlayBGM();
		}else
		{
			// Killing the running tweens drops a pending StopBgm or earlier PlayBgm callback
			// before the new fade-out is chained to DoPlayBGM.
			_bgm.DOKill();
			_bgm.DOFade(0f, 0.5f).OnComplete(DoPlayBGM);
		}
	}

	/********************比賽Turbo音效**************************/
	public void TurnDownBgm(float v)
	{
		if(isBGMOn)
		{
			// _bgm is not checked for null here, so a track must already have been started.
			_bgm.DOFade(v, 2f);
		}
	}
	
	public void StopBgm(bool isImmediately=false)
	{
		if(isImmediately)
		{
			// Both branches fade out and then call RealStopBgm; only the duration differs, 0.1 s
			// or 2 s, and the name is cleared at once rather than on completion.
			_bgm.DOFade(0f, 0.1f).OnComplete(RealStopBgm);
			_curBgmName = null;
		}else
		{
			_bgm.DOFade(0f, 2f).OnComplete(RealStopBgm);
			_curBgmName = null;
		}
	}

	void RealStopBgm()
	{
		// _bgm may have been destroyed before the fade finished, which Unity's == reports as null.
		if(_bgm != null)
		{
			_bgm.Stop();
		}
	}
	
	public void DoPitchBgm(float v=1)
	{
		_bgm.DOPitch(v, 1f);
	}

	void DoPlayBGM()
	{
		// The first call creates the source at volume 0; later calls swap the clip on the existing
		// one, whose volume is 0 after PlayBgm's fade-out, so both paths then fade up to
		// _bgmVolumn over 0.5 s.
		if(_bgm == null)
		{
			UnityEngine.Object prefab = GameAssetManager.getInstance().LoadPrefab("Misc", "BgmGo");
			GameObject go = Instantiate(prefab) as GameObject;
			_bgm = go.GetComponent<AudioSource>();
			_bgm.clip = GameAssetManager.getInstance().LoadPrefab("Sound", _curBgmName) as AudioClip;
			_bgm.volume = 0f;
			_bgm.Play();
		}else
		{
			_bgm.clip = GameAssetManager.getInstance().LoadPrefab("Sound", _curBgmName) as AudioClip;
			_bgm.Play();
		}
		_bgm.pitch = 1f;
		_bgm.DOFade(_bgmVolumn, 0.5f);
	}

	/****************************************************************/
	public void Play2DEffect(AudioOriginType originType)
	{
		this.Play2DEffect(originType.ToString());
	}


	//聲音(非定位) 2D播放方式
	public AudioSource Play2DEffect(string effectName)
	{
		// A null parent leaves the pooled object where it was despawned, and the volume is full.
		return PlayEffect(effectName, null, 1f);
	}

	public AudioSource Play2DEffect(string effectName, bool isLoop)
	{
		return PlayEffect(effectName, null, 1f, false, isLoop);
	}

	public AudioSource Play2DEffect(string effectName, bool isLoop, float delay)
	{
		return PlayEffect(effectName, null, 1f, false, isLoop, delay);
	}
	
	//聲音(定位) 3D播放方式
	public AudioSource PlayEffect(string effectName, Transform parent, float volumn)
	{
		return PlayEffect(effectName, parent, volumn, false);
	}
	
	public AudioSource PlayEffect(AudioClip clip, Transform parent, float volumn)
	{
		return PlayEffect(clip, parent, volumn, false);
	}

	//通用方案(特殊情況下需要喇叭的聲音方式)
	public AudioSource PlayEffect(string effectName, Transform parent, float volumn, bool isRabbit, bool isLoop=false, float delay=0)
	{
		if(!isSFXOn)
		{
			return null;
		}
		if(effectName == null || effectName.Length == 0)
		{
			return null;
		}
		//查看已有字典
		AudioClip clip;
		// Clips not cached by InitClip4Race are loaded on each call; a null result makes the clip
		// overload return null.
		if(_clipDict.ContainsKey(effectName))
		{
			clip = _clipDict[effectName];
		}else
		{
			clip = GameAssetManager.getInstance().LoadPrefab("Sound", effectName) as AudioClip;
		}
		return PlayEffect(clip, parent, volumn, isRabbit, isLoop, delay);
	}
	
	public AudioSource PlayEffect(AudioClip clip, Transform parent, float volumn, bool isRabbit, bool isLoop=false, float delay=0)
	{
		if(!isSFXOn)
		{
			return null;
		}
		if(clip == null)
		{
			return null;
		}
		// Only the most recent rabbit source is stopped; it is not despawned here and returns to
		// the pool through its own coroutine or StopLoopEffect.
		if(isRabbit)
		{
			if(_curRabbitSFX != null && _curRabbitSFX.isPlaying)
			{
				_curRabbitSFX.Stop();
			}
		}
		// Requires the pool created by InitSFXPool.
		Transform sfx = PoolManager.Pools[DalsarexConstant.BP_SFX_POOL].Spawn("SFXGo");
		if(parent != null)
		{
			// Parenting and zeroing the local position makes the sound follow the given transform.
			sfx.parent = parent;
			sfx.localPosition = Vector3.zero;
		}
		AudioSource source = sfx.GetComponent<AudioSource>();
		if(clip != null)
		{
			source.clip = clip;
			source.playOnAwake = false;
			source.volume = volumn; 
			if(delay == 0)
			{
				source.Play();
			}else
			{
				source.PlayDelayed(delay);
			}
			//一次性效果
			if(!isLoop)
			{
				source.loop = false;
				// One-shot sources return to the pool after the clip length; the wait also
				// includes a PlayDelayed delay. Looping sources stay out until StopLoopEffect.
				StartCoroutine(DespawnAudioSource(sfx, clip.length + delay));
			}else
			{
				source.loop = true;
			}
		}
		source.minDistance = 1f;

		if(isRabbit)
		{
			_curRabbitSFX = source;
		}

		return source;
	}
	
	private IEnumerator DespawnAudioSource(Transform t, float delay)
	{
		yield return new WaitForSeconds(delay);
		// The rabbit reference is cleared when its source is despawned, so a later rabbit effect
		// cannot stop the pooled object after it has been reused for another sound.
		if(_curRabbitSFX != null && _curRabbitSFX.transform == t)
		{
			_curRabbitSFX = null;
		}
		RemoveSFX(t);
	}
	
	public void StopLoopEffect(AudioSource audioSource)
	{
		if(audioSource == null)
		{
			return ;
		}
		// Looping sources get no despawn coroutine, so this is the path that returns them to the
		// pool.
		audioSource.Stop();
		
		RemoveSFX(audioSource.transform);
	}
	
	public void StopEffect(AudioSource audioSource)
	{
		// Stops without despawning; the source returns to the pool only through its coroutine or
		// StopLoopEffect.
		if(audioSource.isPlaying)
		{
			audioSource.Stop();
		}
	}
	
	private void RemoveSFX(Transform t)
	{
		if(PoolManager.Pools.ContainsKey(DalsarexConstant.BP_SFX_POOL))
		{
			PoolManager.Pools[DalsarexConstant.BP_SFX_POOL].Despawn(t);
			// Despawned objects are moved back under the pool's transform because PlayEffect may
			// have parented them to another object.
			t.parent = PoolManager.Pools[DalsarexConstant.BP_SFX_POOL].transform;
			t.position = Vector3.zero;
		}
	}

	public void ClearRaceAudio()
	{
		// Destroying the preload object makes _bgmPreload compare equal to null, so the next
		// PreloadBgm creates a new one.
		if(_bgmPreload != null)
		{
			Destroy(_bgmPreload.gameObject);
		}
	}
}
