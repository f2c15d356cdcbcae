using System;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.LibManEditor
{
	/// <summary>
	/// This is a node in the <c>PlaceholderModel</c> tree.
	/// </summary>
	internal class PlaceholderNode : ITreeTableNode
	{
		/// <summary>
		/// Create a new node.
		/// </summary>
		internal PlaceholderNode(
			PlaceholderModel model,
			PlaceholderGroupNode parent,
			// the not-resolved name of the placeholder
			string stName,
			// the user's resolution, or null
			string stResolution,
			// the default resolution, or null
			string stDefaultResolution,
			// human-readable explanation of the resolution
			string stResolutionInfo
		)
		{
			// model is required because the Resolution setter raises change events through it;
			// parent may be null.
			if (null == model)
				throw new ArgumentNullException("model");
			if (null == stName)
				throw new ArgumentNullException("stName");
			// A null info becomes empty so ResolutionInfo never returns null.
			if (null == stResolutionInfo)
				stResolutionInfo = string.Empty;

			_model = model;
			_parent = parent;
			_stName = stName;
			// Original and current start equal, so Changed stays false until the setter assigns a
			// different value.
			_stOriginalResolution = stResolution;
			_stResolution = stResolution;
			_stDefaultResolution = stDefaultResolution;
			_stResolutionInfo = stResolutionInfo;
		}

		/// <summary>
		/// This placeholder's name.
		/// </summary>
		internal string Name { get { return _stName; } }

		/// <summary>
		/// This placeholder's resolution, or null.
		/// </summary>
		internal string Resolution
		{
			get { return _stResolution; }
			set
			{
				// String comparison is by value; assigning the same text raises no event.
				if (value != _stResolution)
				{
					_stResolution = value;
					_model.RaiseChanged(new TreeTableModelEventArgs(
						_parent,
						-1,
						this));
				}
			}
		}

		/// <summary>
		/// True iff this placeholder's resolution was changed by the user.
		/// </summary>
		internal bool Changed { get { return _stOriginalResolution != _stResolution; } }

		/// <summary>
		/// This placeholder's default resolution.
		/// May be null if there is no default resolution.
		/// </summary>
		internal string DefaultResolution { get { return _stDefaultResolution; } }

		/// <summary>
		/// Human-readable explanation of this placeholder's resolution.
		/// </summary>
		internal string ResolutionInfo { get { return _stResolutionInfo; } }


		/// <summary>
		/// This is a leaf: GetChild and SwapChildren always throw and GetIndex always returns -1.
		/// </summary>
		public int ChildCount { get { return 0; } }

		public ITreeTableNode GetChild(int nIndex)
		{
			throw new ArgumentOutOfRangeException("nIndex");
		}

		public int GetIndex(ITreeTableNode node)
		{
			return  -1;
		}

		/// <summary>
		/// Only column 0, the name, is defined; any other index throws.
		/// </summary>
		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case 0:
					return _stName;
				default:
					throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}

		public bool HasChildren { get { return false; } }

		/// <summary>
		/// Every cell is read-only, and SetValue always throws.
		/// </summary>
		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public ITreeTableNode Parent { get { return _parent; } }

		public void SetValue(int nColumnIndex, object value)
		{
			throw new InvalidOperationException("This cell is read-only.");
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			throw new ArgumentOutOfRangeException("nIndex1");
		}



		#region Fields

		/// <summary>
		/// Transforms property accesses to events.
		/// </summary>
		private PlaceholderModel _model;

		/// <summary>
		/// Parent node.
		/// </summary>
		private PlaceholderGroupNode _parent;

		/// <summary>
		/// The placeholder's not-resolved name (e.g. "Breaker").
		/// </summary>
		private string _stName;

		/// <summary>
		/// The placeholder's original resolution (e.g. "Breaker, 3.0.0.0").
		/// May be null if no resolution was found when the dialog was invoked.
		/// </summary>
		private string _stOriginalResolution;

		/// <summary>
		/// The placeholder's current resolution (e.g. "Breaker, 3.1.2.823").
		/// May be null if no resolution was found (neither when dialog was
		/// invoked, nor afterwards).
		/// </summary>
		private string _stResolution;

		/// <summary>
		/// The placeholder's default resolution (e.g. "Breaker, 3.0.0.0").
		/// May be null if no default resolution was found.
		/// </summary>
		private string _stDefaultResolution;

		/// <summary>
		/// Human-readable explanation for the current resolution (e.g.
		/// "selected by user").
		/// May be null.
		/// </summary>
		private string _stResolutionInfo;

		#endregion
	}
}
