// Stand-in for a view's animator controller (an asset, missing) where the code waits for a clip's animation event:
// each entry "parameter=value:seconds:Message" calls Message on this object, as the clip's event did, the given
// seconds after the Animator's int parameter took that value.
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
            int value = _animator.GetInteger(cond[0]);
            if (value != _values[i])
            {
                _values[i] = value;
                _times[i] = value == int.Parse(cond[1]) ? 0f : -1f;
                continue;
            }
            if (_times[i] < 0f) continue;
            _times[i] += Time.deltaTime;
            if (_times[i] >= float.Parse(e[1], System.Globalization.CultureInfo.InvariantCulture))
            {
                _times[i] = -1f;
                SendMessage(e[2]);
            }
        }
    }
}
