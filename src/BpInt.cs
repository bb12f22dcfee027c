/// <summary>A race stat (int) kept masked in memory; GetValue returns it exactly.</summary>
// Stored XOR a per-instance random key, plus a copy XOR the inverted key as a check: if the two
// disagree (the memory was edited) GetValue reports cheat type 0 (GameManager.Cheat0Quit).
public class BpInt
{
    private static readonly System.Random keySource = new System.Random();

    private readonly int _key;
    private int _masked;
    private int _check;

    public BpInt(int value)
    {
        lock (keySource)
        {
            _key = keySource.Next(int.MinValue, int.MaxValue);
        }
        SetValue(value);
    }

    public int GetValue()
    {
        int value = _masked ^ _key;
        if ((_check ^ ~_key) != value)
        {
            GameManager.Cheat0Quit();
        }
        return value;
    }

    public void SetValue(int value)
    {
        _masked = value ^ _key;
        _check = value ^ ~_key;
    }

    public void AddValue(int delta)
    {
        SetValue(GetValue() + delta);
    }

    /// <summary>The value as text (the results write a stat straight into a label).</summary>
    public override string ToString()
    {
        return GetValue().ToString();
    }
}
