using System;
using System.Collections;
using System.Text;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.RecipeManObject;

namespace PELTELOR.ElreVia.RecipeManObject
{
	#region Helper classes - SearchableTextBlock 

	/// <summary>
	/// Builds one search text from fragments, recording each fragment's start offset and its
	/// position id at the same list index.
	/// </summary>
	public class SearchableTextBlockHelper
	{
		// text for search index
		private System.Text.StringBuilder _sbTemp = new StringBuilder();
		// list of offsets of meta data added so far (position of word within searach string)
		private ArrayList _alOffsets = new ArrayList();
		// list of ids of added meta data, index corresponds to index where data found in _alOffsets
		private ArrayList _alPositions = new ArrayList();

		public SearchableTextBlockHelper()
		{
		}
		
		/// <summary>
		/// Add meta data to be searchable. Positon parameter is
		/// used to identify found information.
		/// </summary>
		/// <param name="st"></param>
		/// <param name="lPos"></param>
		public void AddText(string st, long lPos)
		{
			// This branch adds 0, which equals _sbTemp.Length while the list is empty, so both
			// branches store the current length.
			if (_alOffsets.Count == 0)
			{
				// new entry
				_alOffsets.Add(0);
			}
			else
			{
				_alOffsets.Add(_sbTemp.Length);
			}
			_alPositions.Add(lPos);
			// Each fragment is followed by a space. Example: "ab" then "c" gives "ab c " with
			// offsets 0 and 3.
			_sbTemp.AppendFormat("{0} ", st);
		}

		/// <summary>
		/// Return SearchableTextBlock struct built from information added so
		/// far.
		/// </summary>
		public SearchableTextBlock GetTextBlock()
		{
			// The offset and position lists must stay the same length; AddText always adds to
			// both.
			System.Diagnostics.Debug.Assert(_alPositions.Count == _alOffsets.Count);
			SearchableTextBlock stb = new SearchableTextBlock();
			stb.Text = _sbTemp.ToString();
			stb.PositionOffsets = new int[_alOffsets.Count];
			_alOffsets.CopyTo(stb.PositionOffsets);
			stb.PositionIds = new long[_alPositions.Count];
			_alPositions.CopyTo(stb.PositionIds);
			return stb;
		}
	}

	#endregion
}
