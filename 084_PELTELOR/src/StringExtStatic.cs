using System;

/// <summary>
/// Stateless container for string helpers; its only member is static, so no instance is ever
/// needed.
/// </summary>
internal sealed class StringExtStatic
{
	#region FNV1a
	/// <summary>
	/// Returns 0 for null, so null never collides with a non-empty string's offset-basis start.
	/// </summary>
	internal static UInt32 ComputeStringHash(String s)
	{
		UInt32 acc = 0;

		if (s != null)
		{
			// Fowler/Noll/Vo (FNV) hash algorithm (32 bit version) with alternate XOR and multiply)
			// see https://www.ietf.org/mail-archive/web/ltru/current/msg01344.html
			acc = 2166136261;
			for (Int32 i = 0; i < s.Length; ++i)
			    acc = ((Char)s[i] ^ acc) * 16777619;
		}

		return acc; 
	}
	#endregion
}
