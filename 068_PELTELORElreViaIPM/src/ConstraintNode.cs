/*
 * Represents one plug-in as a leaf row that is shown against the version constraint of the model's
 * selected profile. GetValue calls GetConstraintInfo on every read. That method looks up the
 * profile by the model's SelectedProfile name, reads the profile's constraint for this plug-in
 * GUID, and has the constraint pick a version from the plug-in cache; the results are then
 * formatted per column. CompareTo orders rows by the title the model supplies. The node has no
 * children and rejects all edits.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.IPM
{
	internal class ConstraintNode : ITreeTableNode, IComparable
	{
		public ConstraintNode(ConstraintsModel model, Guid plugInGuid)
		{
			if (model == null)
				throw new ArgumentNullException("model");

			_model = model;
			_plugInGuid = plugInGuid;
		}

		public Guid PlugInGuid
		{
			get { return _plugInGuid; }
		}

		#region IComparable 成员

		/// <summary>
		/// obj must be a ConstraintNode, because it is cast directly. Titles are compared ordinally
		/// ignoring case, so "Editor" and "EDITOR" compare as equal (0).
		/// </summary>
		public int CompareTo(Object obj)
		{
			string stTitle = _model.GetPlugInTitle(_plugInGuid);
			string stTitleToCompare = _model.GetPlugInTitle(((ConstraintNode)obj).PlugInGuid);

			return String.Compare(stTitle, stTitleToCompare, StringComparison.OrdinalIgnoreCase);
		}

		#endregion

		#region ITreeTableNode 成员

		public int ChildCount
		{
			get { return 0; }
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			return null;
		}

		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		public bool HasChildren
		{
			get { return false; }
		}

		public ITreeTableNode Parent
		{
			get { return null; }
		}

		/// <summary>
		/// Values are recomputed on each call rather than cached, so a change of the selected
		/// profile shows up on the next read without rebuilding the node.
		/// </summary>
		public object GetValue(int nColumnIndex)
		{
			string stVersionConstraint;
			string stEffectiveVersion;
			bool bMatch = GetConstraintInfo(out stVersionConstraint, out stEffectiveVersion);

			switch (nColumnIndex)
			{
				case COLUMNINDEX_PLUGIN:
					string stPlugInTitle = _model.GetPlugInTitle(_plugInGuid);

					// Icon choice: with no profile or no constraint, the exclude icon is used. If
					// a constraint exists and yields a version, the component icon is used. If a
					// constraint exists but no version matched, the effective version stays empty
					// and the no-match icon is used.
					Image image = IMAGE_EXCLUDE;
					if (bMatch)
						image = stEffectiveVersion.Length > 0 ? IMAGE_COMPONENT : IMAGE_COMPONENTNOMATCH;

					return new IconLabelTreeTableViewCellData(image, stPlugInTitle);
				case COLUMNINDEX_VERSION_CONSTRAINT:
					return stVersionConstraint;
				case COLUMNINDEX_EFFECTIVE_VERSION:
					return stEffectiveVersion;
				case COLUMNINDEX_GUID:
					return _plugInGuid;
				default:
					// Only column indices 0 to 3 are valid.
					throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}

		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public void SetValue(int nColumnIndex, object value)
		{
			// Always throws, which agrees with IsEditable returning false for every column.
			throw new InvalidOperationException("This node is read-only.");
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			// do nothing
		}

		#endregion

		/// <summary>
		/// Returns true only when both the profile and its constraint for this plug-in exist. Both
		/// out strings start empty, so a null SelectedProfile or a missing profile yields false
		/// with two empty strings.
		/// </summary>
		private bool GetConstraintInfo(out string stVersionConstraint, out string stEffectiveVersion)
		{
			string stProfileName = _model.SelectedProfile;
			Profile profile = stProfileName != null ? ComponentManager.Singleton.ProfileList.GetProfile(stProfileName) : null;

			stVersionConstraint = String.Empty;
			stEffectiveVersion = String.Empty;

			if (profile != null)
			{
				VersionConstraint versionConstraint = profile.GetVersionConstraint(_plugInGuid);
				if (versionConstraint != null)
				{
					stVersionConstraint = versionConstraint.ToString();

					// find matching plug-in of highest version
					System.Collections.Generic.IEnumerable<Version> versions = ComponentManager.Singleton.PlugInCache.GetPlugInVersions(_plugInGuid);
					System.Diagnostics.Debug.Assert(versions != null);
					// A null result leaves the effective version empty while the method still
					// returns true; GetValue reads that combination as a constraint with no match.
					Version version = versionConstraint.FindVersionFast(versions);
					if (version != null)
					{
						stEffectiveVersion = version.ToString();
					}

					return true; // profile and version constraint are available
				}
			}

			return false; // profile and/or version constraint are not available
		}

		/// <summary>
		/// These indices must follow the column order that ConstraintsModel's constructor adds:
		/// plug-in, version constraint, effective version, Guid.
		/// </summary>
		private const int COLUMNINDEX_GUID = 3;
		private const int COLUMNINDEX_EFFECTIVE_VERSION = 2;
		private const int COLUMNINDEX_PLUGIN = 0;
		private const int COLUMNINDEX_VERSION_CONSTRAINT = 1;
		private static readonly Image IMAGE_COMPONENT = ResourceHelper.LoadBitmap(typeof(ConstraintNode), "PELTELOR.ElreVia.IPM.Resources.Component.bmp");
		private static readonly Image IMAGE_COMPONENTNOMATCH = ResourceHelper.LoadBitmap(typeof(ConstraintNode), "PELTELOR.ElreVia.IPM.Resources.ComponentNoMatch.bmp");
		private static readonly Image IMAGE_EXCLUDE = ResourceHelper.LoadBitmap(typeof(ConstraintNode), "PELTELOR.ElreVia.IPM.Resources.Exclude.bmp");
		private ConstraintsModel _model;
		private Guid _plugInGuid;
	}
}
