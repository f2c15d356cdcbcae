/*
 * Writes a stored column configuration back into the owner element, at the column found by the
 * target index, copying only whitelisted settings. Execute gets the column's root node and uses
 * its complete path as a prefix. Each string path in the configuration that passes
 * IsTransferrableSetting is appended to that prefix, and the owner's member at the combined path
 * receives the stored value. Basic settings always pass; the complete set passes only when
 * complete preservation was requested at construction.
 */
using System.Collections;
using System.Text;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElem.Table.VisualEditActions;

namespace PELTELOR.ElreVia.VisualElem.Table.Merge
{
	internal sealed class ColumnMergeAction : AbstractColumnAction
	{
		/// <summary>
		/// Both tables serve as string sets: only the keys are checked and the values stay null,
		/// and a duplicate Add in the static constructor would throw while the type is initialized.
		/// </summary>
		private static readonly Hashtable BASIC_SETTINGS = new Hashtable();
		private static readonly Hashtable COMPLETE_SETTINGS = new Hashtable();

		static ColumnMergeAction()
		{
			// Each path begins with a dot because it is appended straight to the column's complete
			// path, so root "C" plus ".Width" gives "C.Width".
			BASIC_SETTINGS.Add(".Width", null);
			BASIC_SETTINGS.Add(".Selected", null);
			BASIC_SETTINGS.Add(".UseTemplate", null);
			BASIC_SETTINGS.Add(".UseTextAlignmentInTitle", null);
			BASIC_SETTINGS.Add(".TextAlignment", null);

			COMPLETE_SETTINGS.Add(".m_sColumnVariable", null);
			COMPLETE_SETTINGS.Add(".Title.pstColumnTitle", null);
		}

		int _iTargetIndex					  = 0;
		bool _bCompletePreserve = false;
		/// <summary>
		/// Every written value comes from this configuration; Execute ignores the configuration
		/// passed to it as an argument.
		/// </summary>
		ColumnConfiguration _columnConfiguration = null;

		internal ColumnMergeAction(int iTargetIndex, ColumnConfiguration columnConfiguration, bool bCompletePreserve) 
		{
			_iTargetIndex = iTargetIndex;
			_columnConfiguration = columnConfiguration;
			_bCompletePreserve   = bCompletePreserve;
		}

		internal object GetConfigurationValue(string stPath)
		{
			return _columnConfiguration.GetValue(stPath);
		}

		public override ColumnConfiguration Execute(GenericVisualElem owner, ColumnConfiguration columnConfiguration, Hashtable newSubelements)
		{
			// If no root node exists for the target index, nothing is written, and null is still
			// returned.
			ITypeNode columnNode = GetColumnRootNode(owner, _iTargetIndex);
			if (columnNode != null)
			{
				string stColumnPath = columnNode.CompletePath;
				WriteColumnConfiguration(stColumnPath, owner, _columnConfiguration);
			}
			return null;
		}

		/// <summary>
		/// Determines whether a given configuration setting is preserved if the corresponding option is activated.
		/// </summary>
		private bool IsTransferrableSetting(string stTruncatedPath)
		{
			// For example, ".Title.pstColumnTitle" is not a basic setting, so it passes only when
			// _bCompletePreserve is true; ".Width" passes either way.
			bool isTransferrableSetting = BASIC_SETTINGS.ContainsKey(stTruncatedPath);
			if (!isTransferrableSetting && _bCompletePreserve)
			{
				isTransferrableSetting = COMPLETE_SETTINGS.ContainsKey(stTruncatedPath);
			}
			return isTransferrableSetting;
		}

		/// <summary>
		/// Writes all member values of a column configuration with a prefixed string.
		/// </summary>
		/// <param name="stColumnRootPath">Path of the column root element.</param>
		/// <param name="owner">Owner element</param>
		/// <param name="columnConfiguration">Configuration to read from.</param>
		private void WriteColumnConfiguration(
			string stColumnRootPath,
			GenericVisualElem owner,
			ColumnConfiguration columnConfiguration)
		{
			ICollection paths = columnConfiguration.GetPaths();
			object value = null;
			string stPath = null;
			StringBuilder sb = null;
			IVisualElemMember vem = null;
			foreach (object pathObj in paths)
			{
				// Entries from GetPaths that are not strings are skipped.
				if (pathObj is string)
				{
					stPath = (string)pathObj;
					if (IsTransferrableSetting(stPath))
					{
						value = columnConfiguration.GetValue(stPath);
						sb = new StringBuilder();
						sb.Append(stColumnRootPath).Append(stPath);
						// The value is assigned only when a member comes back; if the lookup
						// returns null, that setting is dropped without error.
						vem = owner.GetVisualElemMember(sb.ToString(), true, value);
						if (vem != null)
						{
							vem.Value = value;
						}
					}
				}
			}
		}


		public override string ToString()
		{
			return string.Format("ColumnMergeAction: Write column {0}",_iTargetIndex);
		}
	}
}
