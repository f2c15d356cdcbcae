/*
 * Compares the libraries of two library manager objects by name and turns the result into a flat
 * list of root rows for a tree table, one row per name, marked Addition (left only), Deletion
 * (right only), Change or Equal. The constructor does all comparing and counting once. After that,
 * callers only read the rows, step between non-Equal rows and set each row's accept state.
 * ApplyAcceptions then replays the decided rows onto a left object, using the right object kept
 * from construction, so each accepted item ends up as it is on the right side.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.LibManEditor
{
	class LibManDiffModel : AbstractTreeTableModel
	{
		#region construction and destruction

		internal LibManDiffModel(ILibManObject lmoLeft, ILibManObject lmoRight)
		{
			// Builds the two-column layout first, so SingleColumnDisplay reads false right after
			// construction.
			SynchronizeColumns(false);

			IDictionary<string, ILibManItem> dctLeft = CollectItems(lmoLeft);
			IDictionary<string, ILibManItem> dctRight = CollectItems(lmoRight);

			LList<LibManDiffNode> lstNodes = new LList<LibManDiffNode>();
			foreach (KeyValuePair<string, ILibManItem> entry in dctLeft)
			{
				ILibManItem lmiLeft = entry.Value;
				ILibManItem lmiRight;

				// A missing key leaves lmiRight null, which marks the name as present only on the
				// left.
				dctRight.TryGetValue(entry.Key, out lmiRight);

				if (lmiRight == null)
				{
					lstNodes.Add(new LibManDiffNode(this, lmiLeft, null, DiffState.Addition));
					_nAdditionsCount++;
				}
				else if (!ItemEquals(lmiLeft, lmiRight))
				{
					lstNodes.Add(new LibManDiffNode(this, lmiLeft, lmiRight, DiffState.Change));
					_nChangesCount++;
				}
				else
				{
					lstNodes.Add(new LibManDiffNode(this, lmiLeft, lmiRight, DiffState.Equal));
				}
			}
			// Second pass picks up names only the right side has; names on both sides were handled
			// above, so each name yields exactly one row.
			foreach (KeyValuePair<string, ILibManItem> entry in dctRight)
			{
				if (!dctLeft.ContainsKey(entry.Key))
				{
					lstNodes.Add(new LibManDiffNode(this, null, entry.Value, DiffState.Deletion));
					_nDeletionsCount++;
				}
			}

			// Rows are ordered by name ignoring case, so for example "Beta", "abc" and "able" come
			// out as "abc", "able", "Beta".
			lstNodes.Sort(delegate(LibManDiffNode node1, LibManDiffNode node2)
			{
				return String.Compare(node1.InternalName, node2.InternalName, true);
			});

			foreach (LibManDiffNode node in lstNodes)
			{
				UnderlyingModel.AddRootNode(node);
			}

			// Kept only for ApplyAcceptions, which copies items out of it.
			_lmoRight = lmoRight;
		}



		/// <summary>
		/// After this runs, column 0 always exists; the right-name column is removed for
		/// single-column mode and re-added when going back to two columns, and calling it with the
		/// mode already in place changes nothing.
		/// </summary>
		private void SynchronizeColumns(bool bSingleColumn)
		{
			if (UnderlyingModel.ColumnCount == 0)
				UnderlyingModel.AddColumn(String.Empty, HorizontalAlignment.Left, LibManDiffNodeRenderer.Singleton,
					NoopTreeTableViewEditor.Singleton, false);

			if (bSingleColumn && UnderlyingModel.ColumnCount > 1)
				UnderlyingModel.RemoveColumn(LibManDiffNode.COLIDX_RIGHTNAME);
			else if (!bSingleColumn && UnderlyingModel.ColumnCount == 1)
				UnderlyingModel.AddColumn(String.Empty, HorizontalAlignment.Left, LibManDiffNodeRenderer.Singleton,
					NoopTreeTableViewEditor.Singleton, false);
		}

		#endregion

		#region methods (change counters)

		internal int ChangesCount
		{
			get
			{
				return _nChangesCount;
			}
		}

		internal int AdditionsCount
		{
			get
			{
				return _nAdditionsCount;
			}
		}

		internal int DeletionsCount
		{
			get
			{
				return _nDeletionsCount;
			}
		}

		#endregion

		#region methods (misc)

		/// <summary>
		/// True as soon as any row has a state other than Undecided, Equal rows included.
		/// </summary>
		internal bool IsDirty()
		{
			for (int i = 0; i < Sentinel.ChildCount; i++)
			{
				LibManDiffNode node = Sentinel.GetChild(i) as LibManDiffNode;

				if (node != null && node.AcceptState != AcceptState.Undecided)
					return true;
			}

			return false;
		}

		/// <summary>
		/// Each decided row makes the left object match the right for that name: Change swaps the
		/// left item for a clone of the right one, Addition removes the left-only item, Deletion
		/// adds a clone of the right-only item, and Equal rows do nothing. Any state other than
		/// Undecided counts as accepted here.
		/// </summary>
		internal void ApplyAcceptions(ILibManObject lmoLeft)
		{
			Debug.Assert(lmoLeft != null);

			for (int i = 0; i < Sentinel.ChildCount; i++)
			{
				LibManDiffNode node = Sentinel.GetChild(i) as LibManDiffNode;

				if (node != null && node.AcceptState != AcceptState.Undecided)
				{
					switch (node.DiffState)
					{
						case DiffState.Change:
							{
								ILibManItem lmiLeft = FindItem(node.InternalName, lmoLeft);
								lmoLeft.Remove(lmiLeft);
								ILibManItem lmiRight = FindItem(node.InternalName, _lmoRight);
								lmoLeft.Add(lmiRight.Clone() as ILibManItem);
								break;
							}
						case DiffState.Addition:
							{
								ILibManItem lmiLeft = FindItem(node.InternalName, lmoLeft);
								lmoLeft.Remove(lmiLeft);
								break;
							}
						case DiffState.Deletion:
							{
								ILibManItem lmiRight = FindItem(node.InternalName, _lmoRight);
								lmoLeft.Add(lmiRight.Clone() as ILibManItem);
								break;
							}
						default:
							break;
					}
				}
			}
		}

		/// <summary>
		/// Linear search over all libraries by exact Name; returns null when none matches.
		/// </summary>
		private static ILibManItem FindItem(string stInternalName, ILibManObject lmo)
		{
			Debug.Assert(lmo != null);

			foreach (ILibManItem lmi in lmo.GetAllLibraries(false))
				if (lmi.Name == stInternalName)
					return lmi;

			return null;
		}
		#endregion

		#region methods (collect and compare)

		private static IDictionary<string, ILibManItem> CollectItems(ILibManObject lmo)
		{
			Debug.Assert(lmo != null);

			LDictionary<string, ILibManItem> dct = new LDictionary<string, ILibManItem>();

			foreach (ILibManItem lmi in lmo.GetAllLibraries(false))
			{
				// A later item with an already seen name overwrites the earlier one, so duplicate
				// names collapse to the last item listed.
				dct[lmi.Name] = lmi;
			}

			return dct;
		}

		/// <summary>
		/// Items are equal when name, namespace, extended attributes, default resolution and
		/// parameter values all match; parameter values are compared by key set and by the text of
		/// each expression, not by object identity.
		/// </summary>
		private static bool ItemEquals(ILibManItem lmiLeft, ILibManItem lmiRight)
		{
			Debug.Assert(lmiLeft != null);
			Debug.Assert(lmiRight != null);

			// name
			if (lmiLeft.Name != lmiRight.Name)
				return false;


			// get the rest
			string stNamespaceLeft;
			IDictionary<string, IExpression> parametersLeft;
			ExtendedLibManItemAttributes attribsLeft;
			string stResolutionLeft;
			GetItemInfo(lmiLeft, out stNamespaceLeft, out parametersLeft, out attribsLeft, out stResolutionLeft);
			string stNamespaceRight;
			IDictionary<string, IExpression> parametersRight;
			ExtendedLibManItemAttributes attribsRight;
			string stResolutionRight;
			GetItemInfo(lmiRight, out stNamespaceRight, out parametersRight, out attribsRight, out stResolutionRight);

			// namespace
			if (stNamespaceLeft != stNamespaceRight)
				return false;

			// attributes
			if (!Object.Equals(attribsLeft, attribsRight))
				return false;

			// resolution
			if (stResolutionLeft != stResolutionRight)
				return false;

			// parameters
			if (parametersLeft != null)
			{
				if (parametersRight == null)
					return false;

				// Both directions are checked: this loop finds keys missing or differing on the
				// right, the next finds keys only the right has. For example left {a: 1} and right
				// {a: 1, b: 2} pass this loop but fail the next.
				foreach (KeyValuePair<string, IExpression> parameter in parametersLeft)
				{
					if (!parametersRight.ContainsKey(parameter.Key))
						return false;
					IExpression exprLeft = parameter.Value;
					IExpression exprRight = parametersRight[parameter.Key];
					if (exprLeft != null)
					{
						if (exprRight == null)
							return false;
						if (exprLeft.ToString() != exprRight.ToString())
							return false;
					}
					else if (exprRight != null)
						return false;
				}

				foreach (KeyValuePair<string, IExpression> parameter in parametersRight)
				{
					if (!parametersLeft.ContainsKey(parameter.Key))
						return false;
				}
			}
			else
			{
				// A null left map counts as equal to a null or empty right map.
				if (parametersRight != null && parametersRight.Count > 0)
					return false;
			}

			return true;
		}

		/// <summary>
		/// Fills in defaults so plain items compare cleanly: items that are not ILibManItem3 get an
		/// empty parameter map, and non-placeholders get an empty resolution, so a placeholder with
		/// an empty resolution matches a plain item on that field.
		/// </summary>
		private static void GetItemInfo(ILibManItem lmi, out string stNamespace, out IDictionary<string, IExpression> parameterValues, out ExtendedLibManItemAttributes attributes, out string stDefaultResolution)
		{
			Debug.Assert(lmi != null);

			stNamespace = lmi.Namespace;
			parameterValues = lmi is ILibManItem3 ? ((ILibManItem3)lmi).GetParameterValues() : new Dictionary<string, IExpression>();
			attributes = ExtendedLibManItemAttributes.CreateFromItem(lmi);
			stDefaultResolution = lmi is IPlaceholderLibManItem ? ((IPlaceholderLibManItem)lmi).DefaultResolution : String.Empty;
		}

		#endregion

		#region methods (iteration through diffs)

		/// <summary>
		/// Walks forward over Equal rows and returns the next row of any other state, or null when
		/// none follows; the start row itself is never returned.
		/// </summary>
		internal LibManDiffNode GetNextDiff(LibManDiffNode currentNode)
		{
			if (currentNode == null)
				throw new ArgumentNullException("currentNode");

			do
			{
				currentNode = GetNextNode(currentNode);
			} while (currentNode != null && currentNode.DiffState == DiffState.Equal);

			return currentNode;
		}


		internal LibManDiffNode GetPreviousDiff(LibManDiffNode currentNode)
		{
			if (currentNode == null)
				throw new ArgumentNullException("currentNode");

			do
			{
				currentNode = GetPreviousNode(currentNode);
			} while (currentNode != null && currentNode.DiffState == DiffState.Equal);

			return currentNode;
		}


		/// <summary>
		/// Looks only at root rows under Sentinel, matching the flat list the constructor builds,
		/// and returns null past the last row.
		/// </summary>
		private LibManDiffNode GetNextNode(LibManDiffNode currentNode)
		{
			if (currentNode == null)
				throw new ArgumentNullException("currentNode");

			int nIndex = Sentinel.GetIndex(currentNode);
			nIndex++;
			if (nIndex >= 0 && nIndex < Sentinel.ChildCount)
				return Sentinel.GetChild(nIndex) as LibManDiffNode;
			else
				return null;
		}


		private LibManDiffNode GetPreviousNode(LibManDiffNode currentNode)
		{
			if (currentNode == null)
				throw new ArgumentNullException("currentNode");

			int nIndex = Sentinel.GetIndex(currentNode);
			nIndex--;
			if (nIndex >= 0 && nIndex < Sentinel.ChildCount)
				return Sentinel.GetChild(nIndex) as LibManDiffNode;
			else
				return null;
		}

		#endregion

		#region methods (acception status)

		/// <summary>
		/// Sets every row, Equal rows included.
		/// </summary>
		internal void SetAllAccepted(AcceptState acceptState)
		{
			for (int i = 0; i < Sentinel.ChildCount; i++)
			{
				LibManDiffNode node = Sentinel.GetChild(i) as LibManDiffNode;
				if (node != null)
					node.AcceptState = acceptState;
			}
		}

		internal bool IsEverythingAccepted()
		{
			for (int i = 0; i < Sentinel.ChildCount; i++)
			{
				LibManDiffNode node = Sentinel.GetChild(i) as LibManDiffNode;
				if (node != null && node.AcceptState == AcceptState.Undecided)
					return false;
			}

			return true;
		}

		/// <summary>
		/// Counts rows of the given diff state that are still Undecided.
		/// </summary>
		internal int GetAcceptionCount(DiffState diffState)
		{
			int nCount = 0;

			for (int i = 0; i < Sentinel.ChildCount; i++)
			{
				LibManDiffNode node = Sentinel.GetChild(i) as LibManDiffNode;
				if (node != null && node.DiffState == diffState && node.AcceptState == AcceptState.Undecided)
					nCount++;

			}

			return nCount;
		}
		#endregion

		#region attributes

		/// <summary>
		/// Set only by the constructor; later accept states do not change them.
		/// </summary>
		private int _nChangesCount;
		private int _nAdditionsCount;
		private int _nDeletionsCount;
		
		// remember info re. right LM, in order to be able to apply acceptions later
		private ILibManObject _lmoRight;

		#endregion

		public bool SingleColumnDisplay
		{
			get
			{
				return UnderlyingModel.ColumnCount == 1;
			}
			set
			{
				SynchronizeColumns(value);
			}
		}
	}
}
