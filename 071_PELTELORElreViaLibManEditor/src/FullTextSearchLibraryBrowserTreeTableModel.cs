/*
 * Runs a debounced, case-insensitive full-text search over the libraries reported by the managed
 * library manager's library browser. SetSearchString only records the text and the time it
 * arrived. HandleTimerTick, called repeatedly, starts DoSetSearchString once 500 ms pass without a
 * newer string. The search matches library titles and then, recursively, the names and comments of
 * eligible nodes, collecting hits in a ResultSet that keeps one entry per title, company and
 * object guid. The root nodes are then filled with up to 500 results: exact matches first, then
 * partial, then comment matches. As an IProgressCallback the model also shows index-generation
 * progress as text rows.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.LibManEditor
{
	internal sealed class FullTextSearchLibraryBrowserTreeTableModel
		: AbstractLibraryBrowserTreeTableModel
		, IProgressCallback
	{
		/// <summary>
		/// Pending search text; null means nothing is waiting for the timer.
		/// </summary>
		private string _delayedFindWhat;
		/// <summary>
		/// DateTime ticks of the last SetSearchString call, used to measure the 500 ms quiet
		/// period.
		/// </summary>
		private long _delayTicks;
		/// <summary>
		/// Fetched lazily on the first search and reused afterwards; this model is passed to it as
		/// the progress callback.
		/// </summary>
		private ILibraryBrowser _libraryBrowser;

		internal FullTextSearchLibraryBrowserTreeTableModel(
			LibraryBrowserControl2.FilterCallback filterCallback, LibraryBrowserControl2.BlacklistCallback blacklistCallback,
			bool advanced,
			Action beginUpdateAction, Action endUpdateAction
			)
			: base(
				Strings.ColumnMatch, Strings.ColumnLibrary,
				filterCallback, blacklistCallback,
				advanced,
				beginUpdateAction, endUpdateAction
				)
		{
		}

		/// <summary>
		/// Each call restarts the delay, so typing "t", "ti", "tim" within 500 ms triggers only one
		/// search, for "tim".
		/// </summary>
		internal void SetSearchString(string findWhat)
		{
			this._delayedFindWhat = findWhat;
			this._delayTicks = DateTime.Now.Ticks;
		}

		/// <summary>
		/// Returns without touching the view when no library browser is available or the text is
		/// empty or whitespace; otherwise it rebuilds all root nodes.
		/// </summary>
		private void DoSetSearchString(string findWhat)
		{
			if (this._libraryBrowser == null)
			{
				this._libraryBrowser = ((IManagedLibraryManager9)APEnvironment.ManagedLibraryMgr).GetLibraryBrowser(this, true);
			}

			if (this._libraryBrowser == null)
			{
				return;
			}

			if (String.IsNullOrWhiteSpace(findWhat))
			{
				return;
			}
			// Lowercasing here and lowercasing every candidate text makes the plain Contains test
			// in GetMatchQuality case-insensitive.
			findWhat = findWhat.ToLower();

			try
			{
				this.BeginUpdate();
				this.UnderlyingModel.ClearRootNodes();

				ResultSet result = new ResultSet();
				foreach (ILibraryBrowserLibrary libraryBrowserLibrary in this._libraryBrowser.Libraries)
				{
					IManagedLibraryRepository libraryRepository;
					IManagedLibrary library = APEnvironment.ManagedLibraryMgr.FindLibrary(libraryBrowserLibrary.Name, out libraryRepository);
					if (library == null)
					{
						continue;
					}

					// Libraries the filter callback rejects for the current advanced mode are
					// skipped entirely, including their nodes.
					if (this.FilterCallback != null
						&& !this.FilterCallback(library, this.Advanced)
						)
					{
						continue;
					}

					String libraryTitle;
					AbstractVersion libraryVersionRange; // we're using exact versions anyway
					String libraryCompany;
					// A title match is only recorded when the display name parses; the node search
					// below runs either way, using whatever the parse returned.
					if (Common.ParseDisplayName(libraryBrowserLibrary.Name, out libraryTitle, out libraryVersionRange, out libraryCompany))
					{
						MatchQuality libraryMatchQuality = GetMatchQuality(libraryTitle.ToLower(), findWhat);
						switch (libraryMatchQuality)
						{
							case MatchQuality.None:
								break;

							case MatchQuality.Partial:
								result.Add(new FullTextSearchLibraryResultTreeTableNode(
									libraryTitle,
									((ExactVersion)libraryVersionRange).ToVersion(),
									libraryCompany,
									FullTextSearchMatchType.Partial
									));
								break;

							case MatchQuality.Full:
								result.Add(new FullTextSearchLibraryResultTreeTableNode(
									libraryTitle,
									((ExactVersion)libraryVersionRange).ToVersion(),
									libraryCompany,
									FullTextSearchMatchType.Exact
									));
								break;
						}
					}
					// The search stops once 500 exact matches are held; partial and comment hits
					// do not count toward this limit.
					if (result.ExactMatchCount >= MAX_RESULTS)
					{
						break;
					}

					FindInLibrary(
						result,
						libraryBrowserLibrary.Name,
						libraryTitle,
						((ExactVersion)libraryVersionRange).ToVersion(),
						libraryCompany,
						libraryBrowserLibrary.Nodes,
						findWhat
						);

					if (result.ExactMatchCount >= MAX_RESULTS)
					{
						break;
					}
				}

				// The final list holds at most 500 rows in priority order. For example, with 480
				// exact, 30 partial and 10 comment hits, it shows all 480 exact and the first 20
				// partial hits, and no comment hits. The post-decrement keeps counting below zero,
				// so later rows are simply skipped.
				int todoCount = MAX_RESULTS;
				// Clears again because progress callbacks made during the search may have filled
				// the root nodes with status text.
				this.UnderlyingModel.ClearRootNodes();
				foreach (var node in result)
				{
					if (node.Match == FullTextSearchMatchType.Exact)
					{
						if (todoCount-- > 0)
						{
							this.UnderlyingModel.AddRootNode(node);
						}
					}
				}
				foreach (var node in result)
				{
					if (node.Match == FullTextSearchMatchType.Partial)
					{
						if (todoCount-- > 0)
						{
							this.UnderlyingModel.AddRootNode(node);
						}
					}
				}
				foreach (var node in result)
				{
					if (node.Match == FullTextSearchMatchType.Comment)
					{
						if (todoCount-- > 0)
						{
							this.UnderlyingModel.AddRootNode(node);
						}
					}
				}
				// Puts a single "no results" row in place of an empty view.
				if (this.UnderlyingModel.Sentinel.ChildCount == 0)
				{
					this.UnderlyingModel.AddRootNode(new FullTextSearchTextTreeTableNode(null, Strings.NoResultsFound));
				}
			}
			finally
			{
				this.EndUpdate();
			}
		}
		/// <summary>
		/// Expected to be called periodically; the pending text is cleared before the search runs,
		/// so each stored string is searched at most once.
		/// </summary>
		internal override void HandleTimerTick()
		{
			if (this._delayedFindWhat != null)
			{
				if (DateTime.Now.Ticks - this._delayTicks > 500 * TimeSpan.TicksPerMillisecond)
				{
					var findWhat = this._delayedFindWhat;
					this._delayedFindWhat = null;
					this._delayTicks = 0;

					this.DoSetSearchString(findWhat);
				}
			}
		}

		/// <summary>
		/// Only raises the flag that Aborting reports to the progress source.
		/// </summary>
		internal override void Cancel()
		{
			this._aborting = true;
		}

		/// <summary>
		/// Set of search hits that keeps one entry per key: library title, company and object guid.
		/// When a duplicate arrives, CompareQuality decides which version stays, and
		/// ExactMatchCount is updated on every change. Only adding, removing, clearing, lookup and
		/// enumeration are implemented; the set algebra members throw NotSupportedException.
		/// </summary>
		private sealed class ResultSet
			: ISet<AbstractFullTextSearchLibraryBrowserTreeTableNode>
		{
			/// <summary>
			/// The key ignores both version and match type, so hits on the same object in several
			/// versions of a library collide.
			/// </summary>
			private sealed class EqualityComparer
				: IEqualityComparer<AbstractFullTextSearchLibraryBrowserTreeTableNode>
			{
				public bool Equals(AbstractFullTextSearchLibraryBrowserTreeTableNode x, AbstractFullTextSearchLibraryBrowserTreeTableNode y)
				{
					if (x.LibraryTitle != y.LibraryTitle)
					{
						return false;
					}
					if (x.LibraryCompany != y.LibraryCompany)
					{
						return false;
					}
					if (x.ObjectGuid != y.ObjectGuid)
					{
						return false;
					}

					return true;
				}
				/// <summary>
				/// Mixes the same three fields that Equals compares, so equal keys hash alike.
				/// </summary>
				public int GetHashCode(AbstractFullTextSearchLibraryBrowserTreeTableNode obj)
				{
					return typeof(AbstractFullTextSearchLibraryBrowserTreeTableNode).GetHashCode()
						^ obj.LibraryTitle.GetHashCode()
						^ obj.LibraryCompany.GetHashCode()
						^ obj.ObjectGuid.GetHashCode()
						;
				}
			}

			/// <summary>
			/// Maps each key to its stored node; TryGetValue is used to find the node currently
			/// held for an equal key.
			/// </summary>
			private LDictionary<AbstractFullTextSearchLibraryBrowserTreeTableNode, AbstractFullTextSearchLibraryBrowserTreeTableNode> _inner;

			internal int ExactMatchCount
			{
				get;
				private set;
			}

			internal ResultSet()
			{
				EqualityComparer eqcmp = new EqualityComparer();
				this._inner = new LDictionary<AbstractFullTextSearchLibraryBrowserTreeTableNode, AbstractFullTextSearchLibraryBrowserTreeTableNode>(eqcmp);
			}

			#region Modifying members

			/// <summary>
			/// A new key is stored and counted. For an existing key, previous.CompareQuality(item)
			/// decides the outcome. Equal or Better keeps the stored node and returns false. Worse
			/// or Different replaces it, moving ExactMatchCount from the old node's match type to
			/// the new one. For example, an exact hit at version 1.0 replaced by a partial hit at
			/// 2.0 lowers the count by one.
			/// </summary>
			public bool Add(AbstractFullTextSearchLibraryBrowserTreeTableNode item)
			{
				AbstractFullTextSearchLibraryBrowserTreeTableNode previous;
				this._inner.TryGetValue(item, out previous);

				if (previous == null)
				{
					// add totally new element
					this._inner[item] = item;

					if (item.Match == FullTextSearchMatchType.Exact)
					{
						this.ExactMatchCount++;
					}
					return true;
				}

				// item already present
				switch (previous.CompareQuality(item))
				{
					case FullTextSearchQualityComparison.Equal:
						// keep original
						return false;

					case FullTextSearchQualityComparison.Different:
					case FullTextSearchQualityComparison.Worse:
						// only one entry per key can be held, so replace previous and keep the count in step
						this._inner.Remove(previous);
						this._inner[item] = item;

						if (previous.Match == FullTextSearchMatchType.Exact)
						{
							this.ExactMatchCount--;
						}
						if (item.Match == FullTextSearchMatchType.Exact)
						{
							this.ExactMatchCount++;
						}
						return true;

					case FullTextSearchQualityComparison.Better:
						// keep original
						return false;

					default:
						return false;
				}
			}
			public void ExceptWith(IEnumerable<AbstractFullTextSearchLibraryBrowserTreeTableNode> other)
			{
				throw new NotSupportedException();
			}
			public void IntersectWith(IEnumerable<AbstractFullTextSearchLibraryBrowserTreeTableNode> other)
			{
				throw new NotSupportedException();
			}
			/// <summary>
			/// The ICollection form discards the bool that says whether the item was kept.
			/// </summary>
			void ICollection<AbstractFullTextSearchLibraryBrowserTreeTableNode>.Add(AbstractFullTextSearchLibraryBrowserTreeTableNode item)
			{
				this.Add(item);
			}
			public void Clear()
			{
				this._inner.Clear();
				this.ExactMatchCount = 0;
			}
			/// <summary>
			/// Removes whatever node is stored under an equal key, even if it differs in version or
			/// match type, and lowers the exact count if that node was exact.
			/// </summary>
			public bool Remove(AbstractFullTextSearchLibraryBrowserTreeTableNode item)
			{
				AbstractFullTextSearchLibraryBrowserTreeTableNode previous;
				this._inner.TryGetValue(item, out previous);

				if (previous == null)
				{
					return false;
				}

				this._inner.Remove(previous);
				if (previous.Match == FullTextSearchMatchType.Exact)
				{
					this.ExactMatchCount--;
				}
				return true;
			}

			#endregion

			public bool IsProperSubsetOf(IEnumerable<AbstractFullTextSearchLibraryBrowserTreeTableNode> other)
			{
				throw new NotSupportedException();
			}
			public bool IsProperSupersetOf(IEnumerable<AbstractFullTextSearchLibraryBrowserTreeTableNode> other)
			{
				throw new NotSupportedException();
			}
			public bool IsSubsetOf(IEnumerable<AbstractFullTextSearchLibraryBrowserTreeTableNode> other)
			{
				throw new NotSupportedException();
			}
			public bool IsSupersetOf(IEnumerable<AbstractFullTextSearchLibraryBrowserTreeTableNode> other)
			{
				throw new NotSupportedException();
			}
			public bool Overlaps(IEnumerable<AbstractFullTextSearchLibraryBrowserTreeTableNode> other)
			{
				throw new NotSupportedException();
			}
			public bool SetEquals(IEnumerable<AbstractFullTextSearchLibraryBrowserTreeTableNode> other)
			{
				throw new NotSupportedException();
			}
			public void SymmetricExceptWith(IEnumerable<AbstractFullTextSearchLibraryBrowserTreeTableNode> other)
			{
				throw new NotSupportedException();
			}
			public void UnionWith(IEnumerable<AbstractFullTextSearchLibraryBrowserTreeTableNode> other)
			{
				throw new NotSupportedException();
			}

			#region Collection

			/// <summary>
			/// Stricter than the key lookup: the stored node must also have the same display name,
			/// and so the same version, as the item.
			/// </summary>
			public bool Contains(AbstractFullTextSearchLibraryBrowserTreeTableNode item)
			{
				AbstractFullTextSearchLibraryBrowserTreeTableNode previous;
				this._inner.TryGetValue(item, out previous);

				if (previous == null)
				{
					return false;
				}

				if (previous.LibraryDisplayName != item.LibraryDisplayName)
				{
					return false;
				}
				if (previous.ObjectGuid != item.ObjectGuid)
				{
					return false;
				}

				return true;
			}
			/// <summary>
			/// Copies the keys, which are the same node objects as the stored values.
			/// </summary>
			public void CopyTo(AbstractFullTextSearchLibraryBrowserTreeTableNode[] array, int arrayIndex)
			{
				this._inner.Keys.CopyTo(array, arrayIndex);
			}
			public int Count
			{
				get
				{
					return this._inner.Count;
				}
			}
			public bool IsReadOnly
			{
				get
				{
					return false;
				}
			}

			#endregion

			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
			{
				return this._inner.Keys.GetEnumerator();
			}
			public IEnumerator<AbstractFullTextSearchLibraryBrowserTreeTableNode> GetEnumerator()
			{
				return this._inner.Keys.GetEnumerator();
			}
		}

		private const int MAX_RESULTS = 500;
		private bool _aborting;

		/// <summary>
		/// Full means the search text equals the whole candidate text; Partial means it occurs
		/// somewhere inside it.
		/// </summary>
		private enum MatchQuality
		{
			None,
			Partial,
			Full,
		}
		/// <summary>
		/// Both arguments must already be lowercase. For example, "timer" against "timer" is Full,
		/// against "mytimers" is Partial, and against "tmr" is None.
		/// </summary>
		private static MatchQuality GetMatchQuality(string lowerText, string lowerFindWhat)
		{
			if (lowerText.Contains(lowerFindWhat))
			{
				if (lowerText.Length == lowerFindWhat.Length)
				{
					return MatchQuality.Full;
				}
				return MatchQuality.Partial;
			}
			return MatchQuality.None;
		}

		/// <summary>
		/// Walks the node tree depth-first, skipping hidden nodes, nodes without a language model
		/// and nodes excluded from the build; a skipped node's subtree is not searched.
		/// </summary>
		private static void FindInLibrary(ResultSet result, string libraryDisplayName, string libraryTitle, System.Version libraryVersion, string libraryCompany, ILibraryBrowserNode[] nodes, string findWhat)
		{
			foreach (var node in nodes)
			{
				if (node.IsHidden)
				{
					continue;
				}

				if (!node.ProvidesLanguageModel)
				{
					continue;
				}

				ILibraryBrowserNode2 node2 = node as ILibraryBrowserNode2;
				if (node2 != null && node2.IsExcludedFromBuild)
				{
					continue;
				}

				// A name match and a comment match on the same node build hits with the same key,
				// so ResultSet decides which of them is kept.
				MatchQuality nameMatch = GetMatchQuality(node.Name.ToLower(), findWhat);
				switch (nameMatch)
				{
					case MatchQuality.Partial:
						result.Add(new FullTextSearchObjectResultTreeTableNode(
							libraryTitle,
							libraryVersion,
							libraryCompany,
							node,
							FullTextSearchMatchType.Partial
							));
						break;

					case MatchQuality.Full:
						result.Add(new FullTextSearchObjectResultTreeTableNode(
							libraryTitle,
							libraryVersion,
							libraryCompany,
							node,
							FullTextSearchMatchType.Exact
							));
						break;
				}
				// Checked after every possible addition so that the whole recursion unwinds as
				// soon as 500 exact matches are reached.
				if (result.ExactMatchCount >= MAX_RESULTS)
				{
					return;
				}

				// A missing comment is treated as empty, which can never contain the non-empty
				// search text.
				MatchQuality commentMatch = GetMatchQuality((node.Comment ?? string.Empty).ToLower(), findWhat);
				switch (commentMatch)
				{
					case MatchQuality.Partial:
					case MatchQuality.Full:
						result.Add(new FullTextSearchObjectResultTreeTableNode(
							libraryTitle,
							libraryVersion,
							libraryCompany,
							node,
							FullTextSearchMatchType.Comment
							));
						break;
				}
				if (result.ExactMatchCount >= MAX_RESULTS)
				{
					return;
				}

				FindInLibrary(result, libraryDisplayName, libraryTitle, libraryVersion, libraryCompany, node.Nodes, findWhat);
				if (result.ExactMatchCount >= MAX_RESULTS)
				{
					return;
				}
			}
		}

		#region " IProgressCallback "

		/// <summary>
		/// Always reports that it can be aborted; the setter ignores any value.
		/// </summary>
		public bool Abortable
		{
			get
			{
				return true;
			}
			set
			{
			}
		}
		public bool Aborting
		{
			get
			{
				return this._aborting;
			}
		}

		/// <summary>
		/// Starts a new task: the item counter restarts at zero and the view is redrawn.
		/// </summary>
		public void NextTask(string stTask, int nItemsTotal, string stItemsUnit)
		{
			this._task = stTask;
			this._current = 0;
			this._total = nItemsTotal;
			this._unit = stItemsUnit;
			this._currentItem = String.Empty;

			this.UpdateProgress();
		}
		public void TaskProgress(string stItem)
		{
			this._currentItem = stItem;
			this._current++;

			this.UpdateProgress();
		}
		/// <summary>
		/// Advances the counter by the given increment rather than by one.
		/// </summary>
		public void TaskProgress(string stItem, int nItemsCompletedIncrement)
		{
			this._currentItem = stItem;
			this._current += nItemsCompletedIncrement;

			this.UpdateProgress();
		}
		public void Finish()
		{
			// don't care
		}

		private string _task;
		private int _current;
		private int _total;
		private string _unit;
		private string _currentItem;

		/// <summary>
		/// Replaces all root nodes with eight fixed status rows. The percentage uses integer
		/// division, for example 3 of 12 gives 25; a total of zero shows 0 and avoids dividing by
		/// zero.
		/// </summary>
		private void UpdateProgress()
		{
			try
			{
				this.BeginUpdate();
				this.UnderlyingModel.ClearRootNodes();

				int percent = this._total > 0 ? 100 * this._current / this._total : 0;
				this.UnderlyingModel.AddRootNode(new FullTextSearchTextTreeTableNode(Strings.GeneratingFulltextSearchIndex, null));
				this.UnderlyingModel.AddRootNode(new FullTextSearchTextTreeTableNode(String.Format(Strings.ProcessingLibrary, this._currentItem), null));
				this.UnderlyingModel.AddRootNode(new FullTextSearchTextTreeTableNode(String.Format(Strings.GeneratingFulltextSearchIndexProgress, this._current, this._total, percent), null));
				this.UnderlyingModel.AddRootNode(new FullTextSearchTextTreeTableNode(String.Empty, null));
				this.UnderlyingModel.AddRootNode(new FullTextSearchTextTreeTableNode(Strings.OneTimeOperation1, null));
				this.UnderlyingModel.AddRootNode(new FullTextSearchTextTreeTableNode(Strings.OneTimeOperation2, null));
				this.UnderlyingModel.AddRootNode(new FullTextSearchTextTreeTableNode(Strings.OneTimeOperation3, null));
				this.UnderlyingModel.AddRootNode(new FullTextSearchTextTreeTableNode(Strings.OneTimeOperation4, null));
			}
			finally
			{
				this.EndUpdate();
			}
		}
		#endregion
	}
}
