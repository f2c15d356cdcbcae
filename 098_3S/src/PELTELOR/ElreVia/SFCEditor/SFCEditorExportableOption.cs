/*
 * Describes one exportable branch of user-root option storage: a localized display name plus a
 * one-segment path under that root.
 */
#region Using Directives

using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;

#endregion

namespace PELTELOR.ElreVia.SFCEditor {
	[TypeGuid("{CC1E28E8-989C-4CE7-8461-23023DFA3A8F}")]
	public class SFCEditorExportableOption : IExportableOption {
		/// <summary>
		/// Shared by all instances and returned as is from Path, so its single element must stay
		/// unchanged.
		/// </summary>
		static readonly string[] PATH = new string[] { OptionsHelper.SUB_KEY };

		#region IExportableOption Members

		public string Name {
			get {
				return Strings.GetString("ExportableOption_SFCEditor");
			}
		}

		public IEnumerable<string> Path {
			get { return PATH; }
		}

		public OptionRoot Root {
			get {
				return OptionRoot.User;
			}
		}

		#endregion
	}
}
