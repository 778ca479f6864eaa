/*
 * Computes the CRC-32 of a string's UTF-8 bytes with a 256-entry table built on first call,
 * starting from all ones and inverting the result.
 */
using System.Text;

/// <summary>
/// CRC32 チェックサム.
/// </summary>
public class CRC32
{
	private static uint[] table;

	public static uint Compute(string _text)
	{
		if (table == null) {
			table = new uint[256];
			for (uint i = 0; i < 256; i++) {
				uint c = i;
				for (int k = 0; k < 8; k++) {
					c = ((c & 1) != 0) ? (0xEDB88320 ^ (c >> 1)) : (c >> 1);
				}
				table[i] = c;
			}
		}
		uint crc = 0xFFFFFFFF;
		foreach (byte b in Encoding.UTF8.GetBytes(_text)) {
			crc = table[(crc ^ b) & 0xFF] ^ (crc >> 8);
		}
		return crc ^ 0xFFFFFFFF;
	}
}
