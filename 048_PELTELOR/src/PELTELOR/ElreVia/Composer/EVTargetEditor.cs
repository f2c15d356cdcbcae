/*
 * Edits an embedded visu's target in a tree table cell by opening the module-instance input
 * assistant instead of letting the user type. BeginEdit runs the assistant, turns the picked
 * absolute path into one relative to the row's instance, stores it in m_stTarget and shows it in a
 * text box. AcceptEdit later returns that stored value and ignores the control, so each AcceptEdit
 * depends on the BeginEdit before it on the same object.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls;
using System.Windows.Forms;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
	internal class EVTargetEditor : ITreeTableViewEditor
	{
		#region Constants and Consts

		public static EVTargetEditor Singleton = new EVTargetEditor();

		#endregion

		#region Membership

		/// <summary>
		/// Shared between BeginEdit and AcceptEdit; because Singleton is one shared object, this
		/// holds only the most recent edit.
		/// </summary>
		private string m_stTarget;

		public EVTargetEditor()
		{
		}

		#endregion

		#region Implementation of ITreeTableViewEditor

		public object AcceptEdit(TreeTableViewNode node, Control control)
		{
			return m_stTarget;
		}

		public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, 
			char cImmediate, ref bool bEditComplete)
		{
			bEditComplete = true;
			// Cleared first so no target from an earlier edit survives into this one.
			m_stTarget = "";
			int nProj = Common.PrimaryProject().Handle;
			string stTarget = VisuInpH.InvokeModuleInstInputAssistant(nProj, node.View);
			if(stTarget != null)
			{
				EmbeddedVisuNode evNode = (EmbeddedVisuNode)node.View.GetModelNode(node);
				m_stTarget = NormalizeTarget(nProj, evNode.Instance, stTarget);
				return new TextBox
							{
								Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Main),
								Text = m_stTarget
						};
			}
			else
				return null;
		}

		private static string NormalizeTarget(int nProj, IModuleInstance mi, string stTarget)
		{
			// An empty target passes through unchanged; the renderer shows it as the next-ancestor
			// text.
			if(stTarget == "")
				return stTarget;

			// The picked string is resolved from the project's top level as a path split on '/',
			// then re-expressed relative to the row's own instance.
			IModuleInstance miTarget = PathH.FollowAbsolutePath(GenH.GetToplevelU(nProj),
				new DPath(stTarget, '/'));

			return PathH.GetRelativePath(mi, miTarget).ToString("/");
		}

		public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
		{
			return true;
		}

		#endregion
	}
}
