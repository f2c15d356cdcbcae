using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.AutoDeclare
{
	/// <summary>
	/// Provide a service to show the dialog of initial value.<br/>
	/// </summary>
	[TypeGuid("{B099B507-CD99-4274-BB21-10BFDDF19A05}")]
	public class InitValueDialogService : IInitValueDialogService
	{
		#region IInitValueDialogService Members
		/// <summary>
		/// Invoke this dialog.<br/>
		/// </summary>
		public string Invoke(IWin32Window owner, string stVariable, string stType, string stInitValue, IMetaObjectStub invokedBy)
		{
            InitValueDialog dlg = new InitValueDialog();
            // The calling object is passed on so the dialog can look up the type in that context.
            dlg.Initialize(stVariable, stType, stInitValue, invokedBy);

			if (dlg.ShowDialog(owner) == DialogResult.OK)
			{
                // Only an OK result returns the chosen value.
                return dlg.GetInitValue();
			}

            // Null means the user cancelled, which differs from choosing an empty initial value.
            return null;
		}
		#endregion
	}
}
