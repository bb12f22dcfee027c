// Stand-in for a view's animator controller (an asset, missing) where the code waits for a clip's end: each entry
// "parameter=value:seconds:what" (an int parameter taking that value) or "trigger:seconds:what" (a trigger being set)
// plays a clip of that many seconds, at whose end "what" happens: a message sent to this object, as the clip's
// animation event did, or "hide", a clip that ends with the object switched off.
using System.Globalization;
using UnityEngine;

public class AnimatorClipEvents : MonoBehaviour
{
    public string[] events;

    private Animator _animator;
    private int[] _values;
    private float[] _times;

    void Awake()
    {
        _animator = GetComponent<Animator>();
        _values = new int[events.Length];
        _times = new float[events.Length];
        for (int i = 0; i < events.Length; i++) _times[i] = -1f;
    }

    void Update()
    {
        for (int i = 0; i < events.Length; i++)
        {
            string[] e = events[i].Split(':');
            string[] cond = e[0].Split('=');
            if (cond.Length == 1)
            {
                if (_animator.GetBool(cond[0]))
                {
                    _animator.SetBool(cond[0], false);
                    _times[i] = 0f;
                    continue;
                }
            }
            else
            {
                int value = _animator.GetInteger(cond[0]);
                if (value != _values[i])
                {
                    _values[i] = value;
                    _times[i] = value == int.Parse(cond[1]) ? 0f : -1f;
                    continue;
                }
            }
            if (_times[i] < 0f) continue;
            _times[i] += Time.deltaTime;
            if (_times[i] < float.Parse(e[1], CultureInfo.InvariantCulture)) continue;
            _times[i] = -1f;
            if (e[2] == "hide") gameObject.SetActive(false);
            else SendMessage(e[2]);
        }
    }
}
