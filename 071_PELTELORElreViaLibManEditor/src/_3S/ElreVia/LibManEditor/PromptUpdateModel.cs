/*
 * Shows the libraries that have updates as a flat, four-column list, with one root
 * PromptUpdateNode for each UpdateInformation. When the list is null or empty, a single
 * PromptUpdateDummyNode reports that everything is up to date. Only the action column can be
 * edited, as a fixed-choice list: item 0 means no update, and each later item is one available
 * version or a hard-coded replacement. A change in that cell is written back into the
 * UpdateInformation the caller passed in, and the model raises a change event.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManEditor
{
	/// <summary>
	/// PromptUpdateModel
	/// </summary>
	/// <remarks>
	///		<tags type="internal-topic">class</tags>
	/// </remarks>
	///
	
	
	internal class PromptUpdateModel : AbstractTreeTableModel
	{
		/// <summary>
		/// These indices must match the order of the AddColumn calls in the constructor.
		/// </summary>
		internal const int COLIDX_LIBRARY = 0;
		internal const int COLIDX_CURRENTVERSION = 1;
		internal const int COLIDX_RECOMMENDED_VERSION = 2;
		internal const int COLIDX_UPDATEACTION = 3;

		/// <summary>The columns by what they show: the library, its current and its new version.</summary>
		internal static class PromptUpdateModelColumns
		{
			/// <summary>
			/// Aliases for the first three columns; there is no alias for the action column.
			/// </summary>
			internal const int Name = COLIDX_LIBRARY;
			internal const int Current = COLIDX_CURRENTVERSION;
			internal const int Version = COLIDX_RECOMMENDED_VERSION;
		}
		
		
		internal PromptUpdateModel(ICollection<UpdateInformation> updateList)
		{
			UnderlyingModel.AddColumn(Strings.Library, HorizontalAlignment.Left,
				LabelTreeTableViewRenderer.NormalString,
				TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(Strings.CurrentVersion, HorizontalAlignment.Left,
				LabelTreeTableViewRenderer.NormalString,
				TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(Strings.RecommendedVersion, HorizontalAlignment.Left,
				LabelTreeTableViewRenderer.NormalString,
				TextBoxTreeTableViewEditor.TextBox, false);
			// The only column with a generic, prompting renderer and editor;
			// PromptUpdateNode.IsEditable allows edits only here.
			UnderlyingModel.AddColumn(Strings.UpdateAction, HorizontalAlignment.Left,
				GenericCellTreeTableViewRenderer.Generic,
				GenericCellTreeTableViewEditor.Prompt, true);
			
			if(updateList != null && updateList.Count > 0)
			{
				foreach (UpdateInformation updateInformation in updateList)
					UnderlyingModel.AddRootNode(new PromptUpdateNode(this, updateInformation));
			}
			else
				UnderlyingModel.AddRootNode(new PromptUpdateDummyNode());
		}
	}

	/// <summary>
	/// A leaf row for one library: it has no parent and no children, and it holds a reference to
	/// the UpdateInformation it edits.
	/// </summary>
	internal class PromptUpdateNode : ITreeTableNode
	{
		private PromptUpdateModel _model;
		private UpdateInformation _updateInformation;

		private string _stTitleAndCompany;
		private AbstractVersion _currentVersion;


		internal PromptUpdateNode(PromptUpdateModel model, UpdateInformation updateInformation)
		{
			if(model == null) throw new System.ArgumentNullException("model");
			_model = model;
			
			if(updateInformation == null) throw new System.ArgumentNullException("updateInformation");
			_updateInformation = updateInformation;

            string libName, company;

            // Names starting with '#' cannot be parsed as "title, version (company)". They get a
            // NewestVersion, the company "?" and the name without the '#', so "#Foo" is shown as
            // "Foo (?)".
            if (!updateInformation.DisplayName.StartsWith("#"))
            {
			    // The parse result is not checked; libName and company are whatever the parse
			    // leaves.
			    Common.ParseDisplayName(updateInformation.DisplayName, out libName, out _currentVersion, out company);
			}
			else
			{
				_currentVersion = new NewestVersion();
                company = "?";
                libName = updateInformation.DisplayName.Substring(1);
			}
            _stTitleAndCompany = string.Format("{0} ({1})", libName, company);
		}

		public int ChildCount
		{
			get
			{
				return 0;
			}
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			throw new System.ArgumentOutOfRangeException("nIndex");
		}

		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case PromptUpdateModel.COLIDX_LIBRARY:
					return _stTitleAndCompany;
				case PromptUpdateModel.COLIDX_CURRENTVERSION:
					return _currentVersion;
				case PromptUpdateModel.COLIDX_RECOMMENDED_VERSION:
					{
						// Shows the hard-coded replacement name when one is set; otherwise it
						// shows AvailableUpdateVersions[0], the same entry SetNewestVersion picks.
						if(_updateInformation.AvailableUpdateVersions.Length > 0)
						{
							if (_updateInformation.HardCodedLibDisplayName != string.Empty)
							{
								return _updateInformation.HardCodedLibDisplayName;
							}
							else
								return _updateInformation.AvailableUpdateVersions[0];
						}
						else
							return string.Empty;
					}
				case PromptUpdateModel.COLIDX_UPDATEACTION:
					{
						LList<string> items = new LList<string>();
						int nSelected = 0;
						items.Add(Strings.DoNotUpdate + "                                                                           ");
						// With a hard-coded replacement there is a single update item, and it is
						// preselected only when the selected version is NEWEST_VERSION.
						if (_updateInformation.HardCodedLibDisplayName != string.Empty)
						{
							items.Add(string.Format(Strings.UpdateToVersion, _updateInformation.HardCodedLibDisplayName));
							if (_updateInformation.SelectedUpdateVersion == LibVersionSelectionControl.NEWEST_VERSION)
								nSelected = 1;
						}
						else
						{
			            	// Item i+1 stands for AvailableUpdateVersions[i], and item 0 means no
			            	// update. With versions [3.5, 3.4] and 3.4 selected, nSelected is 2.
			            	// System.Version overloads ==, so versions are compared by value.
			            	for (int i = 0; i < _updateInformation.AvailableUpdateVersions.Length; i++)
			            	{
			                	System.Version version = _updateInformation.AvailableUpdateVersions[i];
			                	items.Add(string.Format(Strings.UpdateToVersion, version));
			                	if (version == _updateInformation.SelectedUpdateVersion)
			                    	nSelected = i + 1;
			            	}
						}
			            return new FixedChoiceCellTreeTableViewCellData(nSelected, items);
					}
				default:
					throw new System.ArgumentOutOfRangeException("nColumnIndex");
			}
		}

		public bool HasChildren
		{
			get
			{
				return false;
			}
		}

		public bool IsEditable(int nColumnIndex)
		{
			return nColumnIndex == PromptUpdateModel.COLIDX_UPDATEACTION;
		}

		public ITreeTableNode Parent
		{
			get
			{
				return null;
			}
		}

		public void SetValue(int nColumnIndex, object value)
		{
			if (nColumnIndex != PromptUpdateModel.COLIDX_UPDATEACTION)
				throw new System.InvalidOperationException("This cell is not editable.");
			FixedChoiceCellTreeTableViewCellData data = value as FixedChoiceCellTreeTableViewCellData;
			if (data == null)
				throw new System.ArgumentException("value");
			// Selection 0, or one past the item count, clears the selection, meaning no update.
			// Otherwise Selection 2 picks AvailableUpdateVersions[1]. In the hard-coded case,
			// Selection 1 stores AvailableUpdateVersions[0].
			if (data.Selection == 0 || data.Selection > data.Items.Count)
				this._updateInformation.SelectedUpdateVersion = null;
			else
				this._updateInformation.SelectedUpdateVersion = this._updateInformation.AvailableUpdateVersions[data.Selection - 1];
			// Raises the change event so the view reads the cells again.
			_model.RaiseChanged(new TreeTableModelEventArgs(null, -1, this));
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			throw new System.ArgumentOutOfRangeException("nIndex1");
		}

		/// <summary>
		/// Picks AvailableUpdateVersions[0]. It returns true only when that changed the selection
		/// and raised the change event; it returns false when no versions exist or the first one is
		/// already selected.
		/// </summary>
		public bool SetNewestVersion()
		{
			if (_updateInformation.AvailableUpdateVersions.Length > 0
				&& _updateInformation.SelectedUpdateVersion != _updateInformation.AvailableUpdateVersions[0])
			{
				_updateInformation.SelectedUpdateVersion = _updateInformation.AvailableUpdateVersions[0];
				_model.RaiseChanged(new TreeTableModelEventArgs(null, -1, this));
				return true;
			}
			else
			{
				return false;
			}
		}
	}

	/// <summary>
	/// The single read-only row shown when there is nothing to update: a message in the first
	/// column and empty cells elsewhere.
	/// </summary>
	internal class PromptUpdateDummyNode : ITreeTableNode
	{
		public int ChildCount
		{
			get
			{
				return 0;
			}
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			throw new System.ArgumentOutOfRangeException("nIndex");
		}

		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case PromptUpdateModel.COLIDX_LIBRARY:
					return Strings.AllLibrariesAreUpToDate;
				case PromptUpdateModel.COLIDX_CURRENTVERSION:
				case PromptUpdateModel.COLIDX_RECOMMENDED_VERSION:
					return string.Empty;
				case PromptUpdateModel.COLIDX_UPDATEACTION:
                    // An empty choice list with a selection of -1, so nothing can be picked.
                    return new FixedChoiceCellTreeTableViewCellData(-1, new LList<string>());
				default:
					throw new System.ArgumentOutOfRangeException("nColumnIndex");
			}
		}

		public bool HasChildren
		{
			get
			{
				return false;
			}
		}

		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public ITreeTableNode Parent
		{
			get
			{
				return null;
			}
		}

		public void SetValue(int nColumnIndex, object value)
		{
			throw new System.InvalidOperationException("This node is read-only.");
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			throw new System.ArgumentOutOfRangeException("nIndex1");
		}
	}
}
