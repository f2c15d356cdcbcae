/*
 * Inserts a CFC item into the item list at a position derived from where it lies on its page, so
 * the list order follows the drawing from top to bottom and left to right. The first Redo computes
 * the position from the other elements on the selected page, and later calls reuse it. Undo
 * removes the item at that index.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// Adds a CFC element in a "topologic" manner. It is in between the last and the next element.
	/// </summary>
	class TopologicalInsertAction : AbstractAction
	{
		ICFCItem _item;
		/// <summary>
		/// Stays -1 until the first Redo fixes the insert index; later Redo and Undo calls reuse
		/// that index.
		/// </summary>
		int _index = -1;
		bool _alwaysAssignNewIds;

		#region Constructors

		public TopologicalInsertAction (IHost host, ICFCItem item, bool alwaysAssignNewIds = false, bool useElementPageId = false) :
			base (host)
		{
			if (host == null)
				throw new ArgumentNullException ("host");
			if (item == null)
				throw new ArgumentNullException ("item");
			_item = item;
			_alwaysAssignNewIds = alwaysAssignNewIds;
			_bUseElementPageId = useElementPageId;
			AssignPageId (item);
		}

		#endregion

		#region IAction Members

		public override string Description
		{
			get
			{
				return string.Empty;
			}
		}

		public override object Undo ()
		{
			ICFCImplementationObject impl = GetModifiableImplementationObject ();
			impl.Items.RemoveAt (_index);
			// Undo relies on the index fixed by Redo and removes whatever item is at that
			// position.
			_item.OwningList = null;
			return new long[] {
				_item.Id
			};
		}

		public override object Redo ()
		{
			ICFCImplementationObject impl = GetModifiableImplementationObject ();
			Debug.Assert (impl != null);
			long nSelected;
			// Unless exactly one page is selected, nSelected is -1 and only elements whose
			// OwningPageId is -1 are compared.
			if (_host.SelectedPageIds == null || _host.SelectedPageIds.Length != 1)
				nSelected = -1;
			else
			{
				if (_bUseElementPageId && _item is ICFCElement2)
					nSelected = ((ICFCElement2)_item).OwningPageId;
				else
					nSelected = _host.SelectedPageIds[0];
			}
			if (_index < 0)
			{
				if (impl.Items.Count == 0)
					_index = 0;
				else
				{
					int nLeftSelected, nRightSelected;
					nLeftSelected = nRightSelected = -1;
					int nTopSelected, nTopSelectedPosLeft;
					nTopSelected = nTopSelectedPosLeft = -1;
					int nTopDistance = -1;
					int nTop, nTopSelectedIndex, nLeftSelectedIndex;
					nTopSelectedIndex = 0;
					nLeftSelectedIndex = -1;
					nTop = int.MaxValue;
					for (int n = 0; n < impl.Items.Count; n++)
					{
						ICFCElement2 elem = impl.Items[n] as ICFCElement2;
						if (elem != null && elem.OwningPageId == nSelected)
						{

							int nLeft = elem.Bounds.X;
							// A positive nTop means the element lies below the item; zero means it
							// is on the same row.
							nTop = elem.Bounds.Y - _item.Bounds.Y;
							if (nTop > 0)
							{
								// nTopSelected and nTopSelectedPosLeft follow the nearest element
								// below. nTopDistance and nTopSelectedIndex do the same but break
								// equal distances by the smaller X.
								if (nTop < nTopSelected || nTopSelected < 0)
								{
									nTopSelected = nTop;
									nTopSelectedPosLeft = n;
								}
								if (nTop < nTopDistance || nTopDistance < 0 || (nTop == nTopDistance && nLeft < nLeftSelected))
								{
									if (nTop == nTopDistance)
									{
										if (nLeft < nLeftSelected)
											nTopSelectedIndex = n;
									}
									else
										nTopSelectedIndex = n;
									nTopDistance = nTop;
									nLeftSelected = nLeft;
								}
							}
							// A same-row element sets nTopSelected to 0, and the nearest element
							// to its right (nXDiff > 0) is recorded.
							if (nTop == 0)
							{
								nTopSelected = 0;
								int nXDiff = nLeft - _item.Bounds.X;
								if (nXDiff > 0 && (nXDiff < nRightSelected || nRightSelected < 0))
								{
									nRightSelected = nXDiff;
									nLeftSelectedIndex = n;
								}
							}
						}
					}
					// Example: item at (100,50), page elements at index 5 (160,50) and index 7
					// (0,90). Index 5 is 60 to the right on the same row, so _index becomes 5 and
					// the item goes before it, even though index 7 lies below.
					if (nTopSelected > 0)
					{
						if (nTopDistance > 0)
						{
							_index = nTopSelectedIndex;
						}
						else
						{
							_index = nTopSelectedPosLeft;
						}
					}
					else if (nTopSelected == 0)
					{
						if (nRightSelected > 0)
						{
							_index = nLeftSelectedIndex;
						}
						else if (nTopDistance > 0)
						{
							_index = nTopSelectedIndex;
						}
						else
							_index = -1;
					}
					else
						_index = -1;
				}
				// When no element lies to the right or below, the item goes to the end of the
				// list, or after the selected page's entry up to the next ICFCPage.
				if (_index == -1)
				{
					if (nSelected == -1)
						_index = impl.Items.Count;
					else
					{
						// Starts after the position Items.IndexOf gives for the selected page id,
						// then advances past non-page items to the next ICFCPage or to the end of
						// the list.
						_index = impl.Items.IndexOf (nSelected) + 1;
						while (_index < impl.Items.Count)
						{
							if (impl.Items[_index] is ICFCPage)
								break;
							_index++;
						}
					}
				}
			}
			Debug.Assert (_index >= 0);
			ICFCItem item = CreateCloneOfPrototypeItem<ICFCItem> (_item, impl, _alwaysAssignNewIds);
			impl.Items.Insert (_index, item);
			// Only the first Redo may assign new ids; every later redo passes false.
			_alwaysAssignNewIds = false;
			// Returns the prototype's Id; it is not read from the inserted clone.
			return new long[] {
				_item.Id
			};
		}

		#endregion

	}
}
