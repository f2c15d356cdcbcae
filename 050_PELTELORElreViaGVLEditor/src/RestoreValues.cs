/*
 * Adds a command that restores the stored values of an extended persistent GVL in the focused
 * editor. It is shown only when Common.ExtendedPersistent holds, and enabled only while the editor
 * has an online application. It runs through ExecuteBatch with no arguments. The object is fetched
 * for modification, and a false result from RestoreValues is reported as an error.
 */
using System;
using System.Drawing;
using System.Security.Cryptography.X509Certificates;
using System.Security.Permissions;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Controls;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.GVLEditor
{
    /// <exclude/>
    [TypeGuid("{9FBE59CA-5228-4342-9118-B73CBB065EA4}")]
    [SuppressMessage("AP.Patterns", "Pat002", Justification = "No F1 help available")]
    public class RestoreValues : IStandardCommand
    {
        /// <summary>
        /// Batch name words; BatchCommand returns this same array instance each time.
        /// </summary>
        private static readonly string[] BATCH_COMMAND = new string[] { "Restore", "values"};

        public string[] CreateBatchArguments()
        {
            // The command takes no batch arguments, so this is always empty.
            return new string[0];
        }

        #region IVNCommand Members

        public void AddedToUI()
        {
        }

        public void RemovedFromUI()
        {
        }

        public Guid Category
        {
            get
            {
                return GVLCommands.TheGuid;
            }
        }

        public string Name
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetString( typeof(Strings), "Command_Restore_Name" );
            }
        }

        public string Description
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetString( typeof( Strings ), "Command_Restore_Desc" );
            }
        }

        public string ToolTipText
        {
            get
            {
                return Description;
            }
        }

        public Icon SmallIcon
        {
            get
            {
                return null;
            }
        }

        public Icon LargeIcon
        {
            get
            {
                return SmallIcon;
            }
        }

        public bool Enabled
        {
            get
            {
                GVLEditor wnd = Common.FocusedGVLEditor;
                if (wnd == null)
                    return false;
                // Enabled only when the editor's online state names an application other than
                // Guid.Empty.
                return !wnd.OnlineState.OnlineApplication.Equals( Guid.Empty );
            }
        }

        public bool IsVisible( bool bContextMenu )
        {
            // The context-menu flag is ignored; visibility depends only on the focused GVL being
            // extended persistent.
            return Common.ExtendedPersistent;
        }

        #endregion

        #region IBatchExecutable Members

        public string[] BatchCommand
        {
            get
            {
                return BATCH_COMMAND;
            }
        }

        public void ExecuteBatch(string[] arguments)
        {
            // A null array throws, and any non-empty array throws BatchTooManyArgumentsException
            // with an expected count of 0.
            if (arguments == null)
            {
                throw new ArgumentNullException("arguments");
            }

            if (arguments.Length != 0)
            {
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
            }

            GVLEditor wnd = Common.FocusedGVLEditor;
            // With no focused editor or no object, the command does nothing.
            if (wnd == null)
            {
                return;
            }

            // Fetched with modification rights, whereas SaveActualValues only reads the object.
            IMetaObject gvlObject = wnd.GetObjectToModify();
            if (gvlObject == null)
            {
                return;
            }

            // Objects that are not IPersistentGVLObject2 are skipped without a message.
            if (gvlObject.Object is IPersistentGVLObject2)
            {
                bool retVal = (gvlObject.Object as IPersistentGVLObject2).RestoreValues();
                if (retVal == false)
                {
                    string strMsg = APEnvironment.Engine.ResourceManager.GetString( typeof(Strings), "ErrMes_Restore_Failed" );
                    // The false result is passed along as the message's third argument.
                    APEnvironment.MessageService.Error( strMsg, "ErrMes_Restore_Failed", retVal );
                }
            }
        }
        #endregion
    }
}
