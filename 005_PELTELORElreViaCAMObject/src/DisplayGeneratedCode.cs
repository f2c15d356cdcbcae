/*
 * Provides a command that shows the declaration code generated for the CAM object open in the
 * active editor. Enabled and ExecuteBatch both locate the object through GetCurrentCAMObject,
 * which reads from the active view's editor. The command applies only when that object is a
 * CAMObject and is never offered in context menus. Running it shows a modal GeneratedCode dialog
 * built from GetDeclarationSnippet and disposes the dialog after it closes.
 */
namespace PELTELOR.ElreVia.CAMObject
{
	#region Using Directives

	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Application;
    using PELTELOR.ElreVia.Core.ComponentModel;
	using PELTELOR.ElreVia.Core.Commands;
	using PELTELOR.ElreVia.Core.Dialogs;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.Messages;
	using PELTELOR.ElreVia.Core.Options;
    using PELTELOR.ElreVia.Core.Views;

	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.OnlineHelp;

	#endregion
	/// <summary>
	/// <p class="Description">
	/// Shows the code generated for the CAM object in the active editor.
	/// </p>
	/// </summary>
	[TypeGuid("{6A1E5D38-2D0D-4ed1-832E-E5CF622E38EB}")]
	[AssociatedOnlineHelpTopic("core_SoftMotion.chm::/display_generated_code.htm")]
    [AssociatedOnlineHelpTopic("core.CAMEditor.CAM.chm::/display_generated_code.htm")]
	public class DisplayGeneratedCode : IStandardCommand
	{

		#region IStandardCommand Members

		public void AddedToUI()
		{
		
		}

		public void RemovedFromUI()
		{
		
		}

		public string[] BatchCommand
		{
			get
			{
                return null;
			}
		}

		public Guid Category
		{
			get
			{
				return new Guid("{D5742EFC-F5E7-4afa-80AA-70F0D0946949}");
			}
		}

		public string Description
		{
			get
			{
                return APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.CAMObject.Strings), "DisplayGeneratedCode");
			}
		}

		public bool Enabled
		{
			get
            {
                IMetaObject metaObject = GetCurrentCAMObject();
                // Both checks matter because the editor may expose no readable object, or it may
                // hold an object of another type.
                return metaObject != null && metaObject.Object is CAMObject;
			}
		}

		public void ExecuteBatch(string[] arguments)
		{
            // This expects an editor with a readable object to be active, as Enabled checks. The
            // as-cast then gives null for non-CAM objects, and in that case no dialog is shown.
            CAMObject camObject = GetCurrentCAMObject().Object as CAMObject;
            if (camObject != null)
                using (GeneratedCode dlg = new GeneratedCode(camObject.GetDeclarationSnippet()))
                    dlg.ShowDialog();
		}

		public System.Drawing.Icon LargeIcon
		{
			get
			{
				return SmallIcon;
			}
		}

		public string Name
		{
			get
			{
                return APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.CAMObject.Strings), "DisplayGeneratedCode");
			}
		}

		public System.Drawing.Icon SmallIcon
		{
			get
			{
				return null;
			}
		}

		public string ToolTipText
		{
			get
			{
				return Name;
			}
		}

		public bool IsVisible(bool bContextMenu)
		{
			// For example, from a context menu this returns false even while Enabled is true.
			return !bContextMenu && Enabled;
		}

		public string[] CreateBatchArguments()
		{
			return new string[0];
		}

		#endregion

        #region Implementation

        /// <summary>
        /// Returns the object that the active editor exposes for reading. It returns null when the
        /// active view is not an IEditorView or has no editor.
        /// </summary>
        private IMetaObject GetCurrentCAMObject()
        {
            IView currentView = APEnvironment.Engine.Frame.ActiveView;
            if (currentView is IEditorView)
            {
                IEditorView v = currentView as IEditorView;
                if (v != null)
                {
                    IEditor editor = v.Editor;
                    if (editor != null)
                        return editor.GetObjectToRead();
                }
            }
            return null;
        }

        #endregion
    }
}
