/*
 * Plain-text matcher. NextMatch looks for the search string in a block, forwards or backwards from
 * a start offset, using ordinal comparison that ignores case unless case must match. For whole
 * words it rejects hits that touch a letter, digit or underscore. Each hit reports the search
 * string's length and the fixed replacement text.
 */
using System;

namespace PELTELOR.ElreVia.FindReplace
{
	internal class SimpleSearchMatcher: ISearchMatcher
	{
		public SimpleSearchMatcher(string stFindWhat, string stReplaceWith, bool bMatchCase, bool bMatchWholeWord, bool bSearchUp)
		{
			if (stFindWhat == null)
				throw new ArgumentNullException("stFindWhat");
			if (stReplaceWith == null)
				throw new ArgumentNullException("stReplaceWith");

			_stFindWhat = stFindWhat;
			_stReplaceWith = stReplaceWith;
			_bMatchCase = bMatchCase;
			_bMatchWholeWord = bMatchWholeWord;
			_bSearchUp = bSearchUp;
		}


		public bool NextMatch(string stBlock, ref int nOffset, out int nLength, out string stReplacement)
		{
			if (stBlock == null)
				throw new ArgumentNullException("stBlock");

			// Ordinal comparison compares characters by code, with no culture rules.
			StringComparison mode = _bMatchCase ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;

		retry:
			if(nOffset < 0 || nOffset >= stBlock.Length)
			{
				// An offset outside the block, including -1 after an upward retry passes the
				// start, ends the search with no match.
				nOffset = -1;
			}			
			else if (_bSearchUp)
			{
				// A block equal to the search text matches at 0, whatever the start offset.
				if(string.Equals(stBlock, _stFindWhat, mode))
				{
					nOffset = 0;
				}
				else
				{
					nOffset = stBlock.LastIndexOf(_stFindWhat, nOffset, mode);
				}
			}
			else
			{
				nOffset = stBlock.IndexOf(_stFindWhat, nOffset, mode);
			}

			// The length and replacement are also set on a miss.
			nLength = _stFindWhat.Length;
			stReplacement = _stReplaceWith;

			if (nOffset >= 0)
			{
				if(_bMatchWholeWord)
				{
					char cBefore = nOffset > 0 ? stBlock[nOffset-1] : ' ';
					// Positions outside the block count as a space, so hits at either edge pass.
					// For example, searching "foo_bar foo" forward from 0 for "foo": the hit at 0
					// fails on '_', and the retry finds 8.
					char cAfter = nOffset + _stFindWhat.Length <= stBlock.Length - 1 ? stBlock[nOffset + _stFindWhat.Length] : ' ';

					if(!IsWordDelimiter(cBefore) || !IsWordDelimiter(cAfter))
					{
						// A hit that is not a whole word moves the start one character in the
						// search direction and searches again. Each retry jumps back to the
						// search, so near-misses do not deepen the stack.
						if(_bSearchUp)
							nOffset--;
						else
							nOffset++;
						goto retry;
					}
				}

				return true;
			}
			else
			{
				return false;
			}
		}

		private bool IsWordDelimiter(char c)
		{
			// Letters, digits and underscores count as word characters; any other character
			// delimits a word.
			return (!char.IsLetterOrDigit(c)) && (c != '_');
		}

		private string _stFindWhat;
		private string _stReplaceWith;
		private bool _bMatchCase;
		private bool _bMatchWholeWord;
		private bool _bSearchUp;	
	}
}
