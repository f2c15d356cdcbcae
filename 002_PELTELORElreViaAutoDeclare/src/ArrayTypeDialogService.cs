using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.AutoDeclare
{
	/// <summary>
	/// Provides a service to show the array type dialog.<br/>
	/// </summary>
	[TypeGuid("{97E98211-CB1D-4607-9030-DF4499C7FB6B}")]
	public class ArrayTypeDialogService : IArrayTypeDialogService
	{
		#region IArrayTypeDialogService Members
		/// <summary>
		/// Invoke an array type dialog.<br/>
		/// </summary>
		public string Invoke(IWin32Window owner, string stType)
		{
			ArrayTypeDialog dlg = new ArrayTypeDialog();
			// Always uses the primary project with no object GUID, so the dialog gets no
			// surrounding context.
			dlg.Initialize(stType, APEnvironment.Engine.Projects.PrimaryProject.Handle, Guid.Empty);

			if (dlg.ShowDialog(owner) == DialogResult.OK)
			{
				// Returns the text the user chose in the dialog.
				return dlg.Result;
			}

			// Null means cancel, so callers can tell a cancel apart from an empty result.
			return null;
		}
		#endregion
	}
}
