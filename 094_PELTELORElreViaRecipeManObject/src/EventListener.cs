/*
 * Keeps recipe definition and recipe manager objects consistent with the project by reacting to
 * object manager and engine events. Once all system instances exist, OnAllSystemInstancesAvailable
 * subscribes handlers for three events: object removal, object addition and primary project
 * switch. On a project switch, every recipe definition and recipe manager in the new project is
 * checked for required language model guid entries. Missing entries are added on a writable copy,
 * which is then saved, and failures from all objects are gathered into one error message. Adding
 * such objects triggers a guid update, plus library insertion for a recipe manager with recipes in
 * the PLC; removing them refreshes the parent's language model or unloads the recipe management
 * library.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

using PELTELOR.ElreVia.RecipeManObject;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.RecipeManObject
{
    [PELTELOR.ElreVia.Core.Components.SystemInterfaceAttribute("PELTELOR.ElreVia.RecipeManObject.EventListener")]
    [TypeGuid("{98F4DE1E-6348-4B1B-A593-B044264B5809}")]
    class EventListener : PELTELOR.ElreVia.Core.Components.ISystemInstanceRequiresInitialization
    {
        #region ISystemInstanceRequiresInitialization Member

        /// <summary>
        /// Subscribes the handlers that keep recipe objects in step with object removal, object
        /// addition and project switches.
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            // initialize other member
            APEnvironment.ObjectMgr.ObjectRemoved += new ObjectRemovedEventHandler(this.OnObjectMgr_ObjectRemoved);
            APEnvironment.ObjectMgr.ObjectAdded += new ObjectEventHandler(this.OnObjectMgr_ObjectAdded);
            // add to revert guid changes (if possible) if project is closed without saving changes done within main application object
            APEnvironment.Engine.Projects.PrimaryProjectSwitched += new PrimaryProjectSwitchedEventHandler(OnEngine_PrimaryProjectSwitched);
        }

        private void OnEngine_PrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            // A null new project means no project is active any more, so nothing is checked.
            if (newProject != null)
            {
                // Pairs each failing object's full name with its exception message, so one failing
                // object does not stop the loop over the remaining objects.
                List<KeyValuePair<string, string>> failures = new List<KeyValuePair<string, string>>();

                foreach (Guid objectGuid in APEnvironment.ObjectMgr.GetAllObjects(newProject.Handle))
                {
                    IMetaObjectStub failMetaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(newProject.Handle, objectGuid);
                    // Set only when a writable copy was opened. The finally block saves it even if
                    // a later step threw, so entries added before the exception are kept.
                    IMetaObject metaToBeSaved = null;

                    try
                    {
                        if (typeof(RecipeDefinitionObject).IsAssignableFrom(failMetaStub.ObjectType))
                        {
                            // Checks run on the readable copy. A writable copy is requested only
                            // when an entry is missing, so objects that are already complete are
                            // never opened for modification or saved.
                            RecipeDefinitionObject recDefReadable = (RecipeDefinitionObject)APEnvironment.ObjectMgr.GetObjectToRead(failMetaStub.ProjectHandle, failMetaStub.ObjectGuid).Object;
                            RecipeDefinitionObject recDef = null;

                            // Both calls share recDef by ref: the first call that finds a missing
                            // entry opens the writable copy and the second reuses it. For example,
                            // if "prvFillDataServerStructures" is present and "NameSET" is
                            // missing, only the second call opens the object.
                            CreateRecipeDefGuidIfNecessary(recDefReadable, "prvFillDataServerStructures", ref recDef);
                            CreateRecipeDefGuidIfNecessary(recDefReadable, "NameSET", ref recDef);

                            // Any entry whose name starts with this prefix counts. The match
                            // ignores case because stored keys and the prefix are both
                            // upper-cased.
                            if (!recDefReadable.LanguageModelGuids.ContainsByPrefix("REC_DS_PRG__"))
                            {
                                if (recDef == null)
                                {
                                    recDef = (RecipeDefinitionObject)APEnvironment.ObjectMgr.GetObjectToModify(failMetaStub.ProjectHandle, failMetaStub.ObjectGuid).Object;
                                }
                                recDef.LanguageModelGuids.AddGuid(RecipeDefinitionObject.Methods.DataServerAwarenessPrgNameWithNewGuid);
                            }

                            if (recDef != null)
                            {
                                metaToBeSaved = recDef.MetaObject;
                            }
                        }
                        else if (typeof(RecipeManObject).IsAssignableFrom(failMetaStub.ObjectType))
                        {
                            RecipeManObject recManReadable = (RecipeManObject)APEnvironment.ObjectMgr.GetObjectToRead(failMetaStub.ProjectHandle, failMetaStub.ObjectGuid).Object;
                            RecipeManObject recMan = null;
                            // should exist as a Pou is located with this name
                            if (!recManReadable.LanguageModelGuids.Contains("GVL_RecipeManagement_3300"))
                            {
                                if (recMan == null)
                                {
                                    recMan = (RecipeManObject)APEnvironment.ObjectMgr.GetObjectToModify(failMetaStub.ProjectHandle, failMetaStub.ObjectGuid).Object;
                                }
                                recMan.LanguageModelGuids.AddGuid("GVL_RecipeManagement_3300");
                            }
                            if (recMan != null)
                            {
                                metaToBeSaved = recMan.MetaObject;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // The object's name is resolved again from the stub, because the cast or
                        // the read itself may be what failed.
                        failures.Add(new KeyValuePair<string, string>(APEnvironment.ObjectMgr.GetFullName(failMetaStub.ProjectHandle, failMetaStub.ObjectGuid), ex.Message));
                    }
                    finally
                    {
                        if (metaToBeSaved != null)
                        {
                            APEnvironment.ObjectMgr.SetObject(metaToBeSaved, true, null);
                        }
                    }
                }

                if (failures.Count > 0)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append(Strings.UpdateRecipeGuidsFailed);
                    sb.Append(Environment.NewLine);
                    sb.Append(Environment.NewLine);
                    for (int failInd = 0; failInd < failures.Count; failInd++)
                    {
                        sb.Append(String.Format("• {0} ({1})", failures[failInd].Key, failures[failInd].Value));
                        sb.Append(Environment.NewLine);

                        // The check follows the append, so at most 12 entries (indices 0 to 11)
                        // are listed before "• <...>" is added and the loop stops. This also
                        // happens when there are exactly 12 failures.
                        if (failInd > 10)
                        {
                            sb.Append("• <...>");
                            sb.Append(Environment.NewLine);
                            break;
                        }
                    }

                    // All failures from one project switch are reported in a single error message.
                    APEnvironment.MessageService.Error(sb.ToString(), "RecipeManObject_InternalProjectUpdate_Error");
                }
            }
        }

        /// <summary>
        /// Adds stMethodName to the language model guids when the readable object lacks it (the
        /// match ignores case). The writable copy is opened only on first need and handed back
        /// through recDefWritable, so several additions end up in one object that the caller saves
        /// once.
        /// </summary>
        private void CreateRecipeDefGuidIfNecessary(RecipeDefinitionObject recDefReadable, string stMethodName, ref RecipeDefinitionObject recDefWritable)
        {
            Debug.Assert(recDefReadable != null, "recDefReadable != null");
            Debug.Assert(stMethodName != null, "stMethodName != null");

            if (!recDefReadable.LanguageModelGuids.Contains(stMethodName))
            {
                if (recDefWritable == null)
                {
                    recDefWritable = (RecipeDefinitionObject)APEnvironment.ObjectMgr.GetObjectToModify(recDefReadable.MetaObject.ProjectHandle, recDefReadable.MetaObject.ObjectGuid).Object;
                }
                recDefWritable.LanguageModelGuids.AddGuid(stMethodName);
            }
        }

        /// <summary>
        /// Removing a recipe definition refreshes its parent's language model. Removing a recipe
        /// manager that has a parent unloads the recipe management library from the owning
        /// application's library manager.
        /// </summary>
        private void OnObjectMgr_ObjectRemoved(object sender, ObjectRemovedEventArgs e)
        {
            // check if recipe def object or recipe man object or half removed
            if (e.MetaObject.Object is IRecipeDefinitionObject)
            {
                // The parent may already be gone, for example when it is removed together with its
                // children. In that case no language model update is attempted.
                if (APEnvironment.ObjectMgr.ExistsObject(e.MetaObject.ProjectHandle, e.MetaObject.ParentObjectGuid))
                {
                    ((IEngine2)APEnvironment.Engine).UpdateLanguageModel(e.MetaObject.ProjectHandle, e.MetaObject.ParentObjectGuid);
                }
            }
            else if (e.MetaObject.Object is IRecipeManObject && e.MetaObject.ParentObjectGuid != Guid.Empty)
            {
                // Guid.Empty means no application library manager was found, and nothing is
                // unloaded.
                Guid guidApp = Common.GetApplicationLibMan(e.MetaObject.ProjectHandle, e.MetaObject.ParentObjectGuid);

                if (guidApp != Guid.Empty)
                {
                    // iterate over the added objects since therein could be the new application object
                    ILibManItem recipeManLibManItem = Common.FindRecipeManagementLibraryInLibMan(e.MetaObject.ProjectHandle, guidApp);
                    if (recipeManLibManItem != null)
                    {
                        // remove "RecipeManagement" literally from LibMan if recipe management pou container is removed
                        APEnvironment.LibraryLoader.UnloadSystemLibrary(recipeManLibManItem.Name, e.MetaObject.ProjectHandle, e.MetaObject.ParentObjectGuid);
                    }
                }
            }
        }

        /// <summary>
        /// Runs for every added object, but acts only on recipe definitions and recipe managers.
        /// Guid-update failures are reported after all other steps have run.
        /// </summary>
        private void OnObjectMgr_ObjectAdded(object sender, ObjectEventArgs e)
        {
            IMetaObjectStub metaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            bool bUpdateGuidsFailure = false;
            string stUpdateGuidsFailurePouName = string.Empty;
            string stUpdateGuidsFailureMessage = string.Empty;

            if (typeof(IRecipeDefinitionObject).IsAssignableFrom(metaStub.ObjectType) ||
                typeof(IRecipeManObject).IsAssignableFrom(metaStub.ObjectType))
            {
                CommandHelper.DoUpdateGuidsIfNecessary(metaStub, out bUpdateGuidsFailure, out stUpdateGuidsFailurePouName, out stUpdateGuidsFailureMessage);
                // neue Library einspielen
                if (typeof(IRecipeManObject).IsAssignableFrom(metaStub.ObjectType))
                {
                    // Defaults to true, so a recipe manager without a parent, or one that cannot
                    // be read, still gets the library. A readable manager gets it only if it is an
                    // IRecipeManObject3 with RecipesInPlc set.
                    bool bRecipeManHasInPou = true;
                    if (metaStub.ParentObjectGuid != Guid.Empty)
                    {
                        IMetaObject metaObjRead = APEnvironment.ObjectMgr.GetObjectToRead(metaStub.ProjectHandle, metaStub.ObjectGuid);
                        if (metaObjRead != null)
                        {
                            IRecipeManObject3 recMan = metaObjRead.Object as IRecipeManObject3;
                            bRecipeManHasInPou = recMan != null && recMan.RecipesInPlc;
                        }
                    }
                    // Only if recipeman has recipes in plc a recipe management library is necessary on the target.
                    if (bRecipeManHasInPou)
                        Common.TryToInsertRecipeLibrary(e.ProjectHandle, e.ObjectGuid);
                }
            }
            // Set only by DoUpdateGuidsIfNecessary. The message pattern receives the failing POU
            // name, the failure text and the name of the update-guids command.
            if (bUpdateGuidsFailure)
            {
                Debug.Assert(stUpdateGuidsFailurePouName != null);

                string stMessage = String.Format(Strings.UpdateGuidsDuringAddFailed_ErrorPattern, stUpdateGuidsFailurePouName, stUpdateGuidsFailureMessage, CommandHelper.UpdateGuidsCommandName);
                APEnvironment.MessageService.Error(stMessage, "RecipeManObject_ObjectAdded_Error");
            }
        }
        #endregion
    }
}
