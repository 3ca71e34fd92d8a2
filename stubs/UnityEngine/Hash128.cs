// Stand-in for UnityEngine.Hash128 (Unity engine): 128-bit hash kept as 16 bytes; parsed from and
// written as 32 hex digits (an empty or short string leaves the rest zero).

namespace UnityEngine
{
	public struct Hash128
	{
		private ulong _hi;
		private ulong _lo;

		public static Hash128 Parse(string hashString)
		{
			Hash128 h = default;
			for (int i = 0; i < 32 && hashString != null && i < hashString.Length; i++)
			{
				int v = System.Uri.IsHexDigit(hashString[i]) ? System.Uri.FromHex(hashString[i]) : 0;
				if (i < 16) h._hi |= (ulong)v << (4 * (15 - i));
				else h._lo |= (ulong)v << (4 * (31 - i));
			}
			return h;
		}

		public override string ToString() => _hi.ToString("x16") + _lo.ToString("x16");
	}
}
