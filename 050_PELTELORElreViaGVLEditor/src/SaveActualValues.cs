/*
 * Adds a command that saves the actual values of an extended persistent GVL in the focused editor.
 * Visibility and enabling follow the same rules as RestoreValues: shown only for an extended
 * persistent GVL, and enabled only while the editor has an online application. ExecuteBatch reads
 * the object and maps the integer result of SaveActualValues to user messages. A result of -1
 * shows an error, 1 shows a cancellation notice, and any other value shows nothing.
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
    [TypeGuid("{88B99E55-2D0D-4385-8329-104DA9403895}")]
    [SuppressMessage("AP.Patterns", "Pat002", Justification = "No F1 help available")]
    public class SaveActualValues : IStandardCommand
    {
        /// <summary>
        /// Batch name words; BatchCommand returns this same array instance each time.
        /// </summary>
        private static readonly string[] BATCH_COMMAND = new string[] { "Save", "acutal", "values"};

        public string[] CreateBatchArguments()
        {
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
                return APEnvironment.Engine.ResourceManager.GetString( typeof(Strings), "Command_Save_Name" );
            }
        }

        public string Description
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetString( typeof( Strings ), "Command_Save_Desc" );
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
            // The context-menu flag is ignored.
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
            // Null throws ArgumentNullException, and any argument at all throws
            // BatchTooManyArgumentsException, because the expected count is 0.
            if (arguments == null)
            {
                throw new ArgumentNullException("arguments");
            }

            if (arguments.Length != 0)
            {
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
            }

            GVLEditor wnd = Common.FocusedGVLEditor;
            // Without a focused editor or a readable object, the command does nothing.
            if (wnd == null)
            {
                return;
            }

            // Only read access is requested, unlike RestoreValues, which asks for modification
            // rights.
            IMetaObject gvlObject = wnd.GetObjectToRead();
            if (gvlObject == null)
            {
                return;
            }

            if (gvlObject.Object is IPersistentGVLObject2)
            {
                IPersistentGVLObject2 persGVL = gvlObject.Object as IPersistentGVLObject2;
                // Return codes: -1 is a failure and 1 is a cancellation. Any other value, for
                // example 0, falls through both branches and passes without a message.
                int ErrorRetVal = -1;
                int NormalRetValCanceled = 1;

                int retVal = persGVL.SaveActualValues();
                string strMsg = string.Empty;
                if (retVal == ErrorRetVal)
                {
                    strMsg = APEnvironment.Engine.ResourceManager.GetString( typeof(Strings), "ErrMes_Save_Failed" );
                    APEnvironment.MessageService.Error( strMsg, "ErrMes_Save_Failed", retVal );
                }
                else if (retVal == NormalRetValCanceled)
                {
                    strMsg = APEnvironment.Engine.ResourceManager.GetString( typeof( Strings ), "ErrMess_Save_Cancelled" );
                    // A cancellation is shown as information rather than as an error; the return
                    // value goes along as the third argument.
                    APEnvironment.MessageService.Information( strMsg, "ErrMess_Save_Cancelled", retVal );
                }
            }
        }
        #endregion
    }
}
