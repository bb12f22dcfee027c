using System;

/// <summary>A race stat (float) kept masked in memory; GetValue returns it exactly.</summary>
// Stored XOR a per-instance random key, plus a copy XOR the inverted key as a check: if the two
// disagree (the memory was edited) GetValue reports cheat type 0 (GameManager.Cheat0Quit).
public class BpFloat
{
    private static readonly System.Random keySource = new System.Random();

    private readonly int _key;
    private int _masked;
    private int _check;

    public BpFloat(float value)
    {
        lock (keySource)
        {
            _key = keySource.Next(int.MinValue, int.MaxValue);
        }
        SetValue(value);
    }

    public float GetValue()
    {
        int bits = _masked ^ _key;
        if ((_check ^ ~_key) != bits)
        {
            GameManager.Cheat0Quit();
        }
        return BitConverter.ToSingle(BitConverter.GetBytes(bits), 0);
    }

    public void SetValue(float value)
    {
        int bits = BitConverter.ToInt32(BitConverter.GetBytes(value), 0);
        _masked = bits ^ _key;
        _check = bits ^ ~_key;
    }

    public void AddValue(float delta)
    {
        SetValue(GetValue() + delta);
    }

    public void MultiValue(float factor)
    {
        SetValue(GetValue() * factor);
    }

    public void DivisionValue(float divisor)
    {
        SetValue(GetValue() / divisor);
    }
}
