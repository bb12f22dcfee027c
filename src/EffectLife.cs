/*
 * Controls a particle effect's lifetime. Awake collects ParticleSystems from children and
 * grandchildren, or from the root when none are found below it. Playing starts those systems and a
 * check that runs every half second. Once no system is alive, or duration has passed since the
 * last play, the object is despawned to the pool, deactivated or destroyed depending on its flags.
 * Separately, StartBlink and StopBlink toggle blinkRenderer on and off in Update.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;
using System.Collections.Generic;
using Object = UnityEngine.Object;

using RaceObj = UnityEngine.GameObject;

public class EffectLife : MonoBehaviour 
{
    /// <summary>
    /// Seconds after the last play at which the effect counts as finished even if particles remain;
    /// 0 turns this limit off.
    /// </summary>
    public float duration;
    private float _playTime;
    public bool OnlyDeactivate;
    public bool isAutoDestory;
    public bool isPool;
    public Renderer blinkRenderer;  //需要闪烁的Renderer
    /// <summary>
    /// Holds the running CheckIfAlive coroutine, so a replay can stop it and start a fresh check.
    /// </summary>
    private Coroutine _lastCoroutine;

    private bool _isBlinking = false;//是否闪烁
    private float _blinkShowTime = 0f;
    private float _blinkHideTime = 0f;

    private List<ParticleSystem> _particleList = new List<ParticleSystem>();
    private IEnumerator CheckIfAlive()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.5f);
            if (!CheckParticlesAlive())
            {
                // isPool wins over OnlyDeactivate, which wins over isAutoDestory; if none is set,
                // the check just ends and the object stays as it is.
                if (isPool)
                {
                    PoolManager.Pools[DalsarexConstant.BP_POOL].Despawn(transform);
                }
                else if (OnlyDeactivate)
                {
                    gameObject.SetActive(false);
                }
                else if (isAutoDestory)
                {
                    Destroy(gameObject);
                }
                break;
            }
        }
    }

    private void Awake() 
    {
        _particleList.Clear();
        // Only children and grandchildren are searched; the root's own system is used only when
        // none was found below it.
        for (int i = 0, imax = transform.childCount; i < imax; i++)
        {
            var t = transform.GetChild(i);
            var p = t.GetComponent<ParticleSystem>();
            if (p != null)
            {
                _particleList.Add(p);
            }
            for (int j = 0, jmax = t.childCount; j < jmax; j++)
            {
                var t2 = t.GetChild(j);
                var p2 = t2.GetComponent<ParticleSystem>();
                if (p2 != null)
                {
                    _particleList.Add(p2);
                }
            }
        }
        if (_particleList.Count == 0)
        {
            var parent = GetComponent<ParticleSystem>();
            if (parent != null)
            {
                _particleList.Add(parent);
            }
        }

        // Only isAutoDestory starts the check from Awake, where _playTime is still 0, so a nonzero
        // duration then counts from game start; playing starts the check regardless of the flags.
        if (isAutoDestory)
        {
            _lastCoroutine = StartCoroutine(CheckIfAlive());    
        }
        
    }

    private void Start()
    {
       
    }

    private void Update()
    {
        if (_isBlinking && blinkRenderer != null)
        {
            // In the blink cycle the renderer is shown for just over 0.2 seconds, then hidden for
            // just over 0.1 seconds, timed with scaled deltaTime.
            if (blinkRenderer.enabled)
            {
                _blinkShowTime += Time.deltaTime;
            
                if(_blinkShowTime > 0.2f)
                {
                    blinkRenderer.enabled = false;
                    _blinkShowTime = 0f;
                }
            }
            else
            {
                _blinkHideTime += Time.deltaTime;
            
                if(_blinkHideTime > 0.1f)
                {
                    blinkRenderer.enabled = true;
                    _blinkHideTime = 0f;
                }
            }
        }
    }

    private bool CheckParticlesAlive()
    {
        if (duration != 0 && Time.time - _playTime > duration)
        {
            return false;
        }
        for (int i = 0, imax = _particleList.Count; i < imax; i++)
        {
            var p = _particleList[i];
            if (p.IsAlive())
            {
                return true;
            }
        }
        return false;
    }

    public void PlayEffectDelay(float delay)
    {
        // A delay of exactly 0 plays in this frame; any other delay waits in scaled time.
        if (delay == 0)
        {
            DoPlayEffect();
        }
        else
        {
            StartCoroutine(WaitAndPlayEffect(delay));
        }
    }

    public void PlayEffect()
    {
        PlayEffectDelay(0);
    }

    private IEnumerator WaitAndPlayEffect(float delay)
    {
        yield return new WaitForSeconds(delay);
        DoPlayEffect();
    }

    private void DoPlayEffect()
    {
        for (int i = 0, imax = _particleList.Count; i < imax; i++)
        {
            var p = _particleList[i];
            p.Play();
        }
        _playTime = Time.time;
        if (_lastCoroutine != null)
        {
            StopCoroutine(_lastCoroutine);
        }
        _lastCoroutine = StartCoroutine(CheckIfAlive());
    }

    private void StopEffect()
    {
        for (int i = 0, imax = _particleList.Count; i < imax; i++)
        {
            var p = _particleList[i];
            p.Stop();
        }
    }

    /// <summary>
    /// Plays the effect, then deactivates the object after 0.2 seconds; deactivation also stops
    /// this object's coroutines, including the alive check.
    /// </summary>
    public void PrewarmEffect()
    {
        PlayEffect();
        StartCoroutine(FinishPrewarm());
    }

    private IEnumerator FinishPrewarm()
    {
        yield return new WaitForSeconds(0.2f);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 开始闪烁
    /// </summary>
    public void StartBlink()
    {
        _isBlinking = true;
        _blinkShowTime = 0f;
        _blinkHideTime = 0f;
    }
    
    /// <summary>
    /// 停止闪烁
    /// </summary>
    public void StopBlink()
    {
        _isBlinking = false;
        // Leaves the renderer visible, so blinkRenderer must be set before this is called.
        blinkRenderer.enabled = true;
    }

    public void FinishAnimation()
    {
        gameObject.SetActive(false);
    }
}
