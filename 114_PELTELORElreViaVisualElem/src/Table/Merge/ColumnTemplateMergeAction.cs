/*
 * Writes a stored column configuration into the owner's template subelement named by a key,
 * copying only settings from two whitelists. Execute looks up the subelement by _stTemplateKey and
 * deletes its members. It then writes each string path of the stored configuration that passes
 * IsTransferrableSetting, under the prefix made of the key plus a dot. Basic settings cover static
 * text properties, colors, look and texts, and always pass. The complete set covers
 * variable-driven colors, look, state and text changes, and passes only when complete preservation
 * was requested. The source and target indices serve only the properties and ToString; Execute
 * does not use them.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Text;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElem.Table.VisualEditActions;

namespace PELTELOR.ElreVia.VisualElem.Table.Merge
{
	internal sealed class ColumnTemplateMergeAction : AbstractColumnAction
	{
		/// <summary>
		/// Keys-only string sets; a duplicate Add here would throw during static initialization and
		/// leave the type unusable.
		/// </summary>
		private static readonly Hashtable BASIC_SETTINGS = new Hashtable();
		private static readonly Hashtable COMPLETE_SETTINGS = new Hashtable();
		
		static ColumnTemplateMergeAction()
		{

			// Unlike the column paths in ColumnMergeAction, these have no leading dot, because
			// Execute supplies the dot after the template key.
			BASIC_SETTINGS.Add("m_pStaticTextProperties..Font", null);
			BASIC_SETTINGS.Add("m_pStaticTextProperties..HorizontalAlignment", null);
			BASIC_SETTINGS.Add("m_pStaticTextProperties..VerticalAlignment", null);
			BASIC_SETTINGS.Add("m_StaticColors.AlarmColors.dwFillColor", null);
			BASIC_SETTINGS.Add("m_StaticColors.AlarmColors.dwFrameColor", null);
			BASIC_SETTINGS.Add("m_StaticColors.NormalColors.dwFillColor", null);
			BASIC_SETTINGS.Add("m_StaticColors.NormalColors.dwFrameColor", null);
			BASIC_SETTINGS.Add("m_StaticElementLook.dwFillFlags", null);
			BASIC_SETTINGS.Add("m_StaticElementLook.dwFrameFlags", null);
			BASIC_SETTINGS.Add("m_StaticElementLook.iLineWidth", null);
			BASIC_SETTINGS.Add("m_StaticTexts.pstText", null);
			BASIC_SETTINGS.Add("m_StaticTexts.pstToolTip", null);
			BASIC_SETTINGS.Add("m_StaticType", null);

			COMPLETE_SETTINGS.Add("m_pColorVariables..ColorVars.AlarmColors.dwFillColor", null);
			COMPLETE_SETTINGS.Add("m_pColorVariables..ColorVars.AlarmColors.dwFrameColor", null);
			COMPLETE_SETTINGS.Add("m_pColorVariables..ColorVars.NormalColors.dwFillColor", null);
			COMPLETE_SETTINGS.Add("m_pColorVariables..ColorVars.NormalColors.dwFrameColor", null);
			COMPLETE_SETTINGS.Add("m_pColorVariables..ToggleColor", null);
			COMPLETE_SETTINGS.Add("m_pDynamicText..stTextIndex", null);
			COMPLETE_SETTINGS.Add("m_pDynamicText..stTextList", null);
			COMPLETE_SETTINGS.Add("m_pDynamicText..stTooltipIndex", null);
			COMPLETE_SETTINGS.Add("m_pLookVariables..LookVars.dwFillFlags", null);
			COMPLETE_SETTINGS.Add("m_pLookVariables..LookVars.dwFrameFlags", null);
			COMPLETE_SETTINGS.Add("m_pLookVariables..LookVars.iLineWidth", null);
			COMPLETE_SETTINGS.Add("m_pStateVariables..State.bInvisible", null);
			COMPLETE_SETTINGS.Add("m_pTextChanges..pVarText", null);
			COMPLETE_SETTINGS.Add("m_pTextChanges..pVarTooltip", null);
			COMPLETE_SETTINGS.Add("m_pTextPropChanges..FontProperties.CharSet", null);
			COMPLETE_SETTINGS.Add("m_pTextPropChanges..FontProperties.Color", null);
			COMPLETE_SETTINGS.Add("m_pTextPropChanges..FontProperties.Flags", null);
			COMPLETE_SETTINGS.Add("m_pTextPropChanges..FontProperties.Height", null);
			COMPLETE_SETTINGS.Add("m_pTextPropChanges..FontProperties.Name", null);
		}

		int _iSourceIndex									= 0;
		int _iTargetIndex									= 0;
		bool _bCompletePreserve	= false;
		ColumnConfiguration _columnConfiguration = null;
		/// <summary>
		/// Names the owner's subelement to write into and also forms the path prefix, so key "T"
		/// and path "m_StaticType" give "T.m_StaticType".
		/// </summary>
		string _stTemplateKey					= null;

		internal ColumnTemplateMergeAction(int iSourceIndex, int iTargetIndex, 
			ColumnConfiguration columnConfiguration, string stTemplateKey, bool bCompletePreserve) 
		{
			_iSourceIndex        = iSourceIndex;
			_iTargetIndex		 = iTargetIndex;
			_columnConfiguration = columnConfiguration;
			_stTemplateKey		 = stTemplateKey;
			_bCompletePreserve   = bCompletePreserve;
		}

		public override ColumnConfiguration Execute(GenericVisualElem owner, ColumnConfiguration columnConfiguration, Hashtable newSubelements)
		{
			// A null owner, or a key with no matching subelement, leaves everything untouched;
			// null is returned in every case.
			if (owner != null)
			{
				GenericVisualElem subElement = owner.GetSubelement(_stTemplateKey);
				if (subElement != null)
				{
					// The deletion runs first, and the writes below are applied to the subelement
					// after its members have been removed.
					subElement.DeleteVisualElemMembers();
					string stOPathPrefix = _stTemplateKey + ".";
					// Reads from the configuration given at construction; the columnConfiguration
					// argument of Execute is not consulted.
					WriteColumnConfiguration(subElement, stOPathPrefix, _columnConfiguration);
				}
			}

			return null;
		}

		/// <summary>
		/// Determines whether a given configuration setting is preserved if the corresponding option is activated.
		/// </summary>
		private bool IsTransferrableSetting(string stTruncatedPath)
		{
			bool isTransferrableSetting = BASIC_SETTINGS.ContainsKey(stTruncatedPath);
			// For example, "m_pDynamicText..stTextList" is only a complete setting, so it is
			// copied only with _bCompletePreserve set, while "m_StaticType" is always copied.
			if (!isTransferrableSetting && _bCompletePreserve)
			{
				isTransferrableSetting = COMPLETE_SETTINGS.ContainsKey(stTruncatedPath);
			}
			return isTransferrableSetting;
		}

		/// <summary>
		/// Writes all member values of a column configuration with a prefixed string.
		/// </summary>
		/// <param name="subElement">Element to write to.</param>
		/// <param name="stColumnRootPath">Path prefix of the written members.</param>
		/// <param name="columnConfiguration">Configuration to read from.</param>
		private void WriteColumnConfiguration(
			GenericVisualElem subElement,
			string stColumnRootPath,
			ColumnConfiguration columnConfiguration)
		{
			ICollection paths = columnConfiguration.GetPaths();
			object value = null;
			string stPath = null;
			StringBuilder sb = null;
			IVisualElemMember vem = null;
			foreach (object pathObj in paths)
			{
				// Entries that are not strings are skipped.
				if (pathObj is string)
				{
					stPath = (string)pathObj;
					if (IsTransferrableSetting(stPath))
					{
						value = columnConfiguration.GetValue(stPath);
						sb = new StringBuilder();
						sb.Append(stColumnRootPath).Append(stPath);
						// The member is looked up on the subelement rather than the owner, using
						// the prefixed path; a null result drops that setting silently.
						vem = subElement.GetVisualElemMember(sb.ToString(), true, value);
						if (vem != null)
						{
							vem.Value = value;
						}
					}
				}
			}
		}

		internal int SourceIndex
		{
			get
			{
				return _iSourceIndex;
			}
		}

		internal int TargetIndex
		{
			get
			{
				return _iTargetIndex;
			}
		}

		public override string ToString()
		{
			return string.Format("ColumnTemplateMergeAction: Write column {0}",_iTargetIndex);
		}
	}
}
