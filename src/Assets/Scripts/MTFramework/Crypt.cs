/*
 * Keeps values in memory XOR-masked with a random key, and the key is replaced on every write.
 * CryptInt and CryptString unmask on each read, and CryptString reuses CryptInt's shared random
 * source for its keys. CryptArray wraps each element of a source array in its own crypt object.
 */
namespace Evlelia
{
	/// <summary>
	/// メモリ上で値を隠しておく入れ物
	/// </summary>
	public interface ICrypt<T>
	{
		T value { get; set; }
	}

	/// <summary>
	/// 暗号化int: 乱数の鍵とXORして持つ
	/// </summary>
	public class CryptInt : ICrypt<int>
	{
		private static System.Random f_random = new System.Random();

		private int f_key;
		private int f_crypted;

		public CryptInt()
		{
			// Goes through the setter so a key exists from the start. Reading before any other
			// write returns 0.
			value = 0;
		}

		public int value
		{
			// XOR with the same key undoes the mask: value 5 with key 3 is stored as 6, and 6 ^ 3
			// gives 5.
			get { return f_crypted ^ f_key; }
			set {
				// 書くたびに鍵を変える
				f_key = NewKey();
				f_crypted = value ^ f_key;
			}
		}

		internal static int NewKey()
		{
			// Keys run from 1 to int.MaxValue - 1, so a key is never 0.
			return f_random.Next(1, int.MaxValue);
		}
	}

	/// <summary>
	/// 暗号化string: 1文字ずつ鍵とXORして持つ(nullはnullのまま)
	/// </summary>
	public class CryptString : ICrypt<string>
	{
		private int f_key;
		private char[] f_crypted;

		public string value
		{
			get {
				if (f_crypted == null) {
					return null;
				}
				return new string(_Xor(f_crypted, f_key));
			}
			set {
				f_key = CryptInt.NewKey();
				// A null value stays null, and the getter returns null for it.
				f_crypted = (value == null) ? null : _Xor(value.ToCharArray(), f_key);
			}
		}

		private static char[] _Xor(char[] chars, int key)
		{
			char[] result = new char[chars.Length];
			for (int i = 0; i < chars.Length; i++) {
				// Each position uses key + i cut to 16 bits, so equal characters are stored
				// differently. The same routine masks and unmasks.
				result[i] = (char)(chars[i] ^ (char)(key + i));
			}
			return result;
		}
	}

	/// <summary>
	/// 暗号化配列: 値をひとつずつ TCrypt に入れて持つ
	/// </summary>
	public class CryptArray<TCrypt, T> where TCrypt : ICrypt<T>, new()
	{
		private TCrypt[] f_values;

		/// <summary>
		/// values は null でもよい(空の配列になる)
		/// </summary>
		public CryptArray(T[] values)
		{
			// A null source gives an empty array.
			int length = (values == null) ? 0 : values.Length;
			f_values = new TCrypt[length];
			for (int i = 0; i < length; i++) {
				f_values[i] = new TCrypt();
				f_values[i].value = values[i];
			}
		}
	}
}
