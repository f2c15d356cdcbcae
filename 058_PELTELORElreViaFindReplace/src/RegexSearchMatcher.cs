/*
 * Matches search text as a .NET regular expression. The constructor builds one Regex, wrapped in
 * \b anchors for whole words and case-insensitive unless case must match. NextMatch returns the
 * next hit from an offset, together with its replacement text.
 */
using System;
using System.Text.RegularExpressions;

namespace PELTELOR.ElreVia.FindReplace
{
	internal class RegexSearchMatcher : ISearchMatcher
	{
		public RegexSearchMatcher(string stFindWhat, string stReplaceWith, bool bMatchCase, bool bMatchWholeWord)
		{
			if (stFindWhat == null)
				throw new ArgumentNullException("stFindWhat");
			if (stReplaceWith == null)
				throw new ArgumentNullException("stReplaceWith");

			_stFindWhat = stFindWhat;
			_stReplaceWith = stReplaceWith;
			_bMatchCase = bMatchCase;
			_bMatchWholeWord = bMatchWholeWord;

			if (_bMatchWholeWord)
				stFindWhat = @"\b" + stFindWhat + @"\b";

			if (_bMatchCase)
				_regex = new Regex(stFindWhat, RegexOptions.Singleline);
			else
				_regex = new Regex(stFindWhat, RegexOptions.IgnoreCase | RegexOptions.Singleline);
		}

		#region ISearchMatcher Members

		public bool NextMatch(string stBlock, ref int nOffset, out int nLength, out string stReplacement)
		{
			if (stBlock == null)
				throw new ArgumentNullException("stBlock");

			Match match;
			try
			{
				// Any exception from Match, such as an offset past the end of the block, is
				// treated as no match.
				match = _regex.Match(stBlock, nOffset);
			}
			catch
			{
				match = null;
			}

			if (match != null && match.Success)
			{
				nOffset = match.Index;
				nLength = match.Length;

				// Note: we do an additional's _regex.Replace because match.Result exands back references
				// etc. this does not conform to the regex rules.
				stReplacement = _regex.Replace(stBlock.Substring(nOffset, nLength), _stReplaceWith);

				//Note: Regex.Split cannot handle zero length matches
				if (nLength == 0)
					nLength = 1;

				// A zero-width hit, for example "x*" on "abc" at offset 0, now reports length 1.
				// Its replacement was already computed from the empty substring.
				return true;
			}
			else
			{
				// On a miss the out values are still set, and nOffset is left unchanged.
				nLength = 0;
				stReplacement = string.Empty;
				return false;
			}
		}

		#endregion


		private string _stFindWhat;
		private string _stReplaceWith;
		private bool _bMatchCase;
		private bool _bMatchWholeWord;
		private Regex _regex;
	}
}
