using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Reporting;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.TextList
{
	/// <summary>
	/// Command that compares text IDs used in visualisations and visualisation user groups with the
	/// global text list, saving any mismatches to a report file chosen by the user.
	/// </summary>
	[TypeGuid("{297B936C-BA12-438c-AE3F-D65E24B1E369}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_check_visualization_text_ids.htm")]
    [AssociatedOnlineHelpTopic("core.Textlist.Textlistcommands.chm::/check_visualization_text_ids.htm")]
	/// <summary>
	/// Summary description for CheckTextIdsCommand.
	/// </summary>
	public class CheckTextIdsCommand : IStandardCommand
	{
		#region Batch related attributes and members

		private readonly static string[] BATCH_COMMAND = new string[] { "textlist", "checktextids" };

		/// <summary>
		/// Create the batch arguments from the current state of the command user interface.
		/// </summary>
		/// <returns>
		/// The array of batch arguments.
		/// </returns>
		public String[] CreateBatchArguments()
		{
            return new string[0];
		}

		#endregion
		
		#region ICommand Members

		public string ToolTipText
        {
			get
            {
                return Name;
			}
		}

        public bool IsVisible(bool bContextMenu)
        {
            return TextListCommandHelper.TextListEditorActive;
        }

		public Icon LargeIcon
		{
			get
			{
				return this.SmallIcon;
			}
		}
		#endregion

		#region IStandardCommand Members

		public string Description
		{
			get
			{
                return Strings.TextListCheckTextIds_Description;
			}
		}

        public string Name
        {
            get
            {
                return Strings.TextListCheckTextIds_Name;
            }
        }

        public bool Enabled
        {
            get
            {
                TextListEditor textListEditor = TextListCommandHelper.CurrentTextListEditor;
                // Enabled only for the object named exactly "GlobalTextList"; the name comparison
                // is case-sensitive.
                if (textListEditor != null && APEnvironment.ObjectMgr.GetMetaObjectStub(textListEditor.ProjectHandle, textListEditor.ObjectGuid).Name.Equals("GlobalTextList"))
                {
                    return true;
                }
                return false;
            }
        }

		/// <summary>
		/// Execute the command in the batch context.
		/// </summary>
		/// <param name="arguments">
		/// The arguments as specified at the command line or in the batch file.
		/// </param>
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
                throw new ArgumentNullException("arguments");
			// Accepts zero arguments, meaning the open editor, or one argument holding an
			// application GUID.
			if (arguments.Length > 1)
                throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);
			Guid applicationGuid = Guid.Empty;
			// find out TextList of currently edited application
			TextListEditor textListEditor = null;
			
			ITextListObject textList=null;
			IMetaObject metaObject=null;
			if (arguments.Length == 0)
			{
				textListEditor = TextListCommandHelper.CurrentTextListEditor;
			}
			// only one argument: the application guid
			if (arguments.Length == 1)
			{
				// A GUID that fails to parse becomes Guid.Empty, so the command does nothing
				// rather than raising an error.
				try
				{
					applicationGuid = new Guid(arguments[0]);
				}
				catch
				{
					applicationGuid = Guid.Empty;
				}
			}
			// With neither an open editor nor a valid GUID, the command returns silently.
			if (applicationGuid != Guid.Empty || textListEditor != null)
			{
				// An open text list editor takes precedence; the GUID argument only applies when
				// no editor is found.
				if (textListEditor == null)//no global textlist is open
				{
					if (applicationGuid != Guid.Empty)//Application Guid parameter
					{
						IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, applicationGuid);
						// The GUID must name a text list object; otherwise textList and metaObject
						// stay null and are still passed to the check below.
						if (typeof(ITextListObject).IsAssignableFrom(mos.ObjectType))
						{
							metaObject = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);
							textList = metaObject.Object as ITextListObject;
						}
					}
				}
				else//global textlist is open
				{
					textList = textListEditor.CurrentTextList;
					metaObject = textListEditor.GetObjectToRead();
				}
				// Open editors are saved first so the check reads their current, unsaved state.
				APEnvironment.Engine.EditorManager.SaveAllEditors(true);
				TextListCommandHelper.CheckTextIdsInVisualizations(textList, metaObject);
			}	
		}
		#endregion

		#region IIntegratedComponent Members

		public void AddedToUI()
		{
		}

		#endregion

		#region IUIComponent Members

		public Icon SmallIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(
						this.GetType(),
                        @"PELTELOR.ElreVia.TextList.Resources.ImportSmall.ico");
			}
		}

		public void RemovedFromUI()
		{
		}

		/// <summary>
		/// Category for this component.
		/// </summary>
		public Guid Category
		{
			get
			{
				return TextListCommandCategory.Guid;
			}
		}

		#endregion

		#region IBatchCapable Members

		/// <summary>
		/// The name(s) of the batch command.
		/// </summary>
		public string[] BatchCommand
		{
			get
			{
				return CheckTextIdsCommand.BATCH_COMMAND;
			}
		}

		#endregion
	}
}
