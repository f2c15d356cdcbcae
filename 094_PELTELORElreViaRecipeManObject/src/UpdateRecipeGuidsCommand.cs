/*
 * Offers a command, in the UI and as the batch command recipes updateguids, that asks recipe
 * manager and recipe definition objects to update their GUIDs when their comparison GUID collides
 * with another object of the same type. ExecuteBatch walks every object of the primary project and
 * calls CommandHelper.DoUpdateGuidsIfNecessary for each matching one. That helper checks for a
 * collision, updates the GUIDs and writes the object back. Failures come back through out
 * parameters rather than exceptions, are collected by object name, and are reported together in
 * one error message at the end.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.RecipeManObject
{
    [TypeGuid("{2CB3FD15-500C-4A2A-B018-F6C4EE04AB94}")]
    public class UpdateRecipeGuidsCommand : IStandardCommand
    {
        #region ICommand implementation

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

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
                return CommandHelper.RecipeCommandCategory;
            }
        }

        public string Name
        {
            get
            {
                return CommandHelper.UpdateGuidsCommandName;
            }
        }

        public string Description
        {
            get
            {
                return Strings.UpdateGuidsCommand_Description;
            }
        }

        public string ToolTipText
        {
            get
            {
                return Name;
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
                return true;
            }
        }

        public bool IsVisible(bool bContextMenu)
        {
            // Never shown in context menus, and only while a primary project is open, because
            // ExecuteBatch reads that project's handle.
            return !bContextMenu && APEnvironment.Engine.Projects.PrimaryProject != null;
        }

        #endregion

        #region ICommandBatchExecution implementation

        /// <summary>
        /// The batch command is addressed by these two words in order; the same array is also
        /// passed to the argument-count exception.
        /// </summary>
        private static readonly string[] BATCH_COMMAND = { "recipes", "updateguids" };

        public string[] BatchCommand
        {
            get 
            {
                return BATCH_COMMAND;
            }
        }

        public void ExecuteBatch(string[] arguments)
        {
            // The command takes no arguments: null is an error, and any other count than 0 raises
            // BatchTooManyArgumentsException with an expected count of 0.
            if (arguments == null)
            {
                throw new ArgumentNullException("arguments");
            }
            else if (arguments.Length != 0)
            {
                throw new BatchTooManyArgumentsException(BATCH_COMMAND, arguments.Length, 0);
            }

            int iApplicationHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            Guid[] rgguids = APEnvironment.ObjectMgr.GetAllObjects(iApplicationHandle);



            List<string> objectsAffectedError = new List<string>();
            foreach (Guid guid in rgguids)
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(iApplicationHandle, guid);
                // IsAssignableFrom also accepts subtypes of either interface; other objects are
                // skipped by their stub's type without being loaded.
                if (typeof(IRecipeManObject).IsAssignableFrom(mos.ObjectType) ||
                    typeof(IRecipeDefinitionObject).IsAssignableFrom(mos.ObjectType))
                {
                    bool bError = false;
                    string error, errorObj;

                    CommandHelper.DoUpdateGuidsIfNecessary(mos, out bError, out errorObj, out error);

                    // Only the object's dotted name goes into the report.
                    if (bError)
                    {
                        objectsAffectedError.Add(errorObj);
                    }
                }

            }

            if (objectsAffectedError.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(Strings.UpdateRecipeGuidsFailed_Start);
                sb.Append(Environment.NewLine);
                sb.Append(Environment.NewLine);
                // The twelfth entry (i = 11) is the last name written; after it the marker is
                // added and the loop ends. With 20 failures the message lists 12 names and then
                // the marker; with exactly 12 the marker still follows the last name.
                for (int i = 0; i < objectsAffectedError.Count; i++)
                {
                    sb.Append("• ");
                    sb.Append(objectsAffectedError[i]);
                    sb.Append(Environment.NewLine);

                    if (i > 10)
                    {
                        sb.Append("• <...>");
                        sb.Append(Environment.NewLine);
                        break;
                    }
                }
                APEnvironment.MessageService.Error(sb.ToString(), "RecipeManObject_UpdateRecipeGuids_Error");
            }
        }
        #endregion
    }

    internal static class CommandHelper
    {
        public static readonly Guid RecipeCommandCategory = new Guid("{737B5CAB-CA01-49B1-B766-1C41D35645DF}");

        public static string UpdateGuidsCommandName
        {
            get
            {
                return Strings.UpdateGuidsCommand_Name;
            }
        }

        /// <summary>
        /// Updates one object's GUIDs when another object of exactly the same type shares its
        /// comparison GUID. It reports failure through the out parameters instead of throwing,
        /// which lets the batch loop go on with the other objects.
        /// </summary>
        public static void DoUpdateGuidsIfNecessary(IMetaObjectStub mos, out bool bError, out string stErrorObj, out string stError)
        {
            bError = false;
            stError = string.Empty;
            stErrorObj = string.Empty;

            IMetaObject moMod = null;
            try
            {
                // The object must implement IUpdateableGuids. Otherwise the cast throws, and the
                // catch records that as this object's error.
                Guid guidToCheck = ((IUpdateableGuids)APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object).GetComparisonGuid();

                bool bSomeDefinedVarsHaveSameGuid = false;
                Guid[] all = APEnvironment.ObjectMgr.GetAllObjects(mos.ProjectHandle);
                foreach (Guid g in all)
                {
                    // Compares exact runtime types, so a recipe definition is never checked
                    // against a recipe manager object.
                    if (APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, g).ObjectType != mos.ObjectType)
                    {
                        continue;
                    }

                    // Skips the object itself, whose comparison GUID would always match.
                    if (g == mos.ObjectGuid)
                    {
                        continue;
                    }

                    IUpdateableGuids igu = (IUpdateableGuids)(APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, g).Object);
                    // One match is enough, so the scan stops at the first colliding object.
                    if (guidToCheck == igu.GetComparisonGuid())
                    {
                        bSomeDefinedVarsHaveSameGuid = true;
                        break;
                    }
                }
                if (bSomeDefinedVarsHaveSameGuid)
                {
                    // Only a colliding object is opened for modification; with no collision
                    // nothing is written back.
                    moMod = APEnvironment.ObjectMgr.GetObjectToModify(mos.ProjectHandle, mos.ObjectGuid);
                    Debug.Assert(moMod != null);
                    ((IUpdateableGuids)moMod.Object).UpdateGuids();
                }
            }
            catch (Exception e)
            {
                bError = true;
                stErrorObj = APEnvironment.ObjectMgr.GetDottedFullName(mos.ProjectHandle, mos.ObjectGuid);
                stError = e.Message;
            }
            finally
            {
                // Runs even when UpdateGuids throws, so an object opened for modification is
                // always handed back through SetObject. moMod stays null if GetObjectToModify
                // failed or was never reached.
                if (moMod != null)
                {
                    APEnvironment.ObjectMgr.SetObject(moMod, true, null);
                }
            }
        }
    }
}
