using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.FindReplace
{
	/// <summary>
	/// The search that the find and replace commands and views share: what is searched for and how,
	/// where (the filter), and the last match, from which the next search goes on. The objects are
	/// searched through their searchable text blocks (IFindReplace), the object's own or else those
	/// of its embedded objects.
	/// </summary>
	public class FindReplace
	{
		public static readonly FindReplace Singleton = new FindReplace();

		public FindReplace()
		{
			Filter = Common.Filter_ActiveEditor;
			ReplaceWith = string.Empty;
		}

		public ISearchFilter Filter { get; set; }

		public string FindWhat { get; set; }

		public string ReplaceWith { get; set; }

		public bool MatchCase { get; set; }

		public bool MatchWholeWord { get; set; }

		public bool UseRegularExpressions { get; set; }

		public bool SearchUp { get; set; }

		/// <summary>The match found last, or null.</summary>
		internal Match LastMatch { get; private set; }

		/// <summary>
		/// Finds the match behind the last one (before it when searching up), starting over at the
		/// other end when there is none, and shows it in the editor of its object.
		/// </summary>
		public bool FindNext()
		{
			List<Match> matches = FindAll();
			Match last = LastMatch;
			Match next = SearchUp
				? matches.LastOrDefault(m => last == null || m.CompareTo(last) < 0) ?? matches.LastOrDefault()
				: matches.FirstOrDefault(m => last == null || m.CompareTo(last) > 0) ?? matches.FirstOrDefault();
			LastMatch = next;
			if (next == null)
			{
				APEnvironment.Engine.MessageService.Information(string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "SearchTextNotFound"), FindWhat));
				return false;
			}
			Show(next);
			return true;
		}

		/// <summary>
		/// Replaces the last match when it is still there, then finds the next one behind the
		/// replacement.
		/// </summary>
		public bool Replace()
		{
			Match last = LastMatch;
			if (last != null && FindAll().Any(m => m.CompareTo(last) == 0 && m.Length == last.Length))
			{
				ReplaceInObject(new[] { last });
				last.Offset += Math.Max(last.Replacement.Length, 1) - 1;
			}
			return FindNext();
		}

		/// <summary>Replaces every match and returns how many there were.</summary>
		public int ReplaceAll()
		{
			List<Match> matches = FindAll();
			foreach (IGrouping<int, Match> objectMatches in matches.GroupBy(m => m.ObjectIndex))
				ReplaceInObject(objectMatches);
			LastMatch = null;
			APEnvironment.Engine.MessageService.Information(string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "OccurrencesReplaced"), matches.Count));
			return matches.Count;
		}

		/// <summary>Every match in the objects of the filter, in search order.</summary>
		internal List<Match> FindAll()
		{
			var matches = new List<Match>();
			if (string.IsNullOrEmpty(FindWhat) || Filter == null)
				return matches;
			ISearchMatcher matcher = UseRegularExpressions
				? new RegexSearchMatcher(FindWhat, ReplaceWith ?? string.Empty, MatchCase, MatchWholeWord)
				: new SimpleSearchMatcher(FindWhat, ReplaceWith ?? string.Empty, MatchCase, MatchWholeWord, false);
			int nProjectHandle = Filter.ProjectHandle;
			Guid[] objectGuids = Filter.GetObjectGuids();
			for (int nObject = 0; nObject < objectGuids.Length; nObject++)
			{
				IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuids[nObject]);
				IFindReplace[] parts = SearchableParts(metaObject.Object);
				for (int nPart = 0; nPart < parts.Length; nPart++)
				{
					SearchableTextBlock[] blocks = parts[nPart].GetSearchableTextBlocks() ?? new SearchableTextBlock[0];
					for (int nBlock = 0; nBlock < blocks.Length; nBlock++)
					{
						string stText = blocks[nBlock].Text ?? string.Empty;
						int nOffset = 0;
						int nLength;
						string stReplacement;
						while (nOffset < stText.Length && matcher.NextMatch(stText, ref nOffset, out nLength, out stReplacement) && nOffset >= 0)
						{
							matches.Add(new Match(nProjectHandle, nObject, objectGuids[nObject], nPart, nBlock, blocks[nBlock], nOffset, nLength, stReplacement));
							nOffset += Math.Max(nLength, 1);
						}
					}
				}
			}
			return matches;
		}

		/// <summary>
		/// The object when it can be searched (its text blocks then cover its embedded objects),
		/// else those of its embedded objects that can.
		/// </summary>
		static IFindReplace[] SearchableParts(IObject obj)
		{
			if (obj is IFindReplace)
				return new[] { (IFindReplace)obj };
			if (obj == null || obj.EmbeddedObjects == null)
				return new IFindReplace[0];
			return obj.EmbeddedObjects.OfType<IFindReplace>().ToArray();
		}

		/// <summary>Replaces matches of one object, from the last to the first so that none moves the others.</summary>
		static void ReplaceInObject(IEnumerable<Match> matches)
		{
			Match first = matches.First();
			IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToModify(first.ProjectHandle, first.ObjectGuid);
			bool bCommit = false;
			try
			{
				IFindReplace[] parts = SearchableParts(metaObject.Object);
				foreach (Match match in matches.OrderByDescending(m => m.Part).ThenByDescending(m => m.Block).ThenByDescending(m => m.Offset))
					parts[match.Part].Replace(match.Position, match.Length, match.Replacement);
				bCommit = true;
			}
			finally
			{
				APEnvironment.ObjectMgr.SetObject(metaObject, bCommit, null);
			}
		}

		static void Show(Match match)
		{
			IFrame frame = APEnvironment.Engine.Frame;
			if (frame == null)
				return;
			IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(match.ProjectHandle, match.ObjectGuid);
			IEditorView view = frame.OpenEditorView(mos, Guid.Empty, null);
			if (view != null)
				view.Select(match.Position, match.Length);
		}

		/// <summary>A place where the search text was found.</summary>
		internal class Match : IComparable<Match>
		{
			readonly SearchableTextBlock _block;

			public Match(int nProjectHandle, int nObjectIndex, Guid objectGuid, int nPart, int nBlock, SearchableTextBlock block, int nOffset, int nLength, string stReplacement)
			{
				ProjectHandle = nProjectHandle;
				ObjectIndex = nObjectIndex;
				ObjectGuid = objectGuid;
				Part = nPart;
				Block = nBlock;
				_block = block;
				Offset = nOffset;
				Length = nLength;
				Replacement = stReplacement;
			}

			public int ProjectHandle { get; private set; }

			public int ObjectIndex { get; private set; }

			public Guid ObjectGuid { get; private set; }

			/// <summary>The searchable part of the object: the object itself or one of its embedded objects.</summary>
			public int Part { get; private set; }

			public int Block { get; private set; }

			/// <summary>The offset in the text of the block.</summary>
			public int Offset { get; set; }

			public int Length { get; private set; }

			public string Replacement { get; private set; }

			/// <summary>The position in the object: the id of the block's position the offset lies in and the offset from there.</summary>
			public long Position
			{
				get
				{
					if (_block.PositionIds == null || _block.PositionOffsets == null)
						return Offset;
					int i = _block.PositionOffsets.Length - 1;
					while (i > 0 && _block.PositionOffsets[i] > Offset)
						i--;
					return i < 0 ? Offset : PositionHelper.CombinePosition(_block.PositionIds[i], Offset - _block.PositionOffsets[i]);
				}
			}

			public int CompareTo(Match other)
			{
				int n = ObjectIndex.CompareTo(other.ObjectIndex);
				if (n == 0)
					n = Part.CompareTo(other.Part);
				if (n == 0)
					n = Block.CompareTo(other.Block);
				return n != 0 ? n : Offset.CompareTo(other.Offset);
			}
		}
	}
}
