/*
 * Edits an I/O connection cell through a modal dialog rather than in place. BeginEdit runs the
 * dialog and keeps the chosen connection in m_ioc, and AcceptEdit later returns that value. The
 * two calls must therefore come in that order on the shared Singleton.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Composer
{
	class IoConnectionEditor : ITreeTableViewEditor
	{
		public static IoConnectionEditor Singleton = new IoConnectionEditor();

		private IIoConnection m_ioc;

		public object AcceptEdit(TreeTableViewNode node, Control control)
		{
			return m_ioc;
		}

		public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			// The dialog has already closed by the time a control is returned, so the edit is
			// complete at once. Clearing m_ioc makes a cancelled edit yield null.
			bEditComplete = true;
			m_ioc = null;
			IoNode nd = (IoNode)node.View.GetModelNode(node);

			// Replacing an automatic mapping needs a Yes from the user; any other answer abandons
			// the edit.
			if (nd.Mapping is IoAutoMapping) {
				if (SystemInstances.Engine.MessageService.Prompt(Strings.DevGen_IODialog_Prompt, PromptChoice.YesNo, PromptResult.Yes) != PromptResult.Yes)
					return null;
			}

			var dlgModel = new IoConnectionDialogModel();
			using (var iodlg = new IoConnectionDialog(dlgModel)) {
				Guid gdApp = DetermineModuleInstanceApp(nd);
				dlgModel.Initialize(gdApp, nd.GetModuleInstance(), nd.Decl, nd.Connection, nd.GetToplevel, nd.Repository);
				DialogResult dr = iodlg.ShowDialog(node.View);
				if (dr == DialogResult.OK) {
					m_ioc = dlgModel.Connection;
					return new TextBox {
						Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Rectangle),
						Text = IoConnectionRenderer.DisplayConnection(nd, m_ioc)
					};
				}
			}
			return null;
		}

		static Guid DetermineModuleInstanceApp(IoNode nd)
		{
			IModuleInstanceObject mioInst = nd.GetModuleInstance();
			// The application is found from the toplevel instance's home location; an empty
			// location or a failed lookup gives Guid.Empty.
			IModuleInstanceObject mioToplevel = GenH.GetToplevelInst(mioInst);
			string stAppPath = GenH.GetHomeLocationTL(mioToplevel);
			if (stAppPath != "") {
				try {
					return GenH.FindAppByPath(mioToplevel.MetaObject.ProjectHandle, stAppPath);
				} catch {
				}
			}
			return Guid.Empty;
		}

		public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
		{
			return true;
		}
	}
}
