/// <summary>
/// メモリ上では鍵と混ぜて持つ整数. Value で普通に読み書きする.
/// </summary>
public class EntangledInt
{
	private const int KEY = 0x5A3C96E1;

	private int entangled;

	public EntangledInt()
	{
		Value = 0;
	}

	public EntangledInt(int _value)
	{
		Value = _value;
	}

	/// <summary>
	/// The setter stores value XOR KEY; the getter XORs again, and since x^k^k = x, the original
	/// comes back.
	/// </summary>
	public int Value
	{
		get { return entangled ^ KEY; }
		set { entangled = value ^ KEY; }
	}
}
