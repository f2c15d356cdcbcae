/*
 * Finds the library projects that the primary project's library managers reference and finishes
 * loading those that provide visualization structures or elements. AllProjectHandlesToLoad matches
 * each library name to an open project by its id and keeps only projects with the language-model
 * attribute. HaveToLoadProjects reports whether any of those is still unfinished and flagged.
 * FinishLoadNeededVisuProjects calls the object manager's finish-load for every flagged one,
 * whether or not its loading has already finished.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics;


using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.VisualElem
{
    internal class ProjectLoadHelper
    {

        public void FinishLoadNeededVisuProjects()
        {
            int[] handles = AllProjectHandlesToLoad;

            ArrayList finisHandles = new ArrayList();
            foreach (int projectHandle in handles)
                if (HaveToLoadProject(projectHandle))
                    finisHandles.Add(projectHandle);

            foreach (int handle in finisHandles)
                APEnvironment.ObjectMgr.FinishLoadProject(handle);
        }



        /// <summary>
        /// A project counts only if its project info object exists and one of the two properties
        /// holds a boolean true. A missing object, a value of another type, or false gives false.
        /// </summary>
        private static bool HaveToLoadProject(int iProjHandle)
        {
            if (APEnvironment.ObjectMgr.ExistsObject(iProjHandle, Guids.ProjectInfoObject))
            {
                IMetaObject MO_ProjInfo = APEnvironment.ObjectMgr.GetObjectToRead(iProjHandle, Guids.ProjectInfoObject);
                Debug.Assert(null != MO_ProjInfo);
                IProjectInfoObject projInfo = (IProjectInfoObject)MO_ProjInfo.Object;
                Debug.Assert(null != projInfo);
                if (projInfo.ContainsValue(Common.VisuLibProperties.ProvidesVisuStructures))
                {
                    Object oPropValue = projInfo.GetValue(Common.VisuLibProperties.ProvidesVisuStructures);
                    // The exact type check means a value of any type other than bool is treated as
                    // not set.
                    if (oPropValue.GetType() == typeof(bool) && true == (bool)oPropValue)
                        return true;
                }
                if (projInfo.ContainsValue(Common.VisuLibProperties.ProvidesElements))
                {
                    Object oPropValue = projInfo.GetValue(Common.VisuLibProperties.ProvidesElements);
                    if (oPropValue.GetType() == typeof(bool) && true == (bool)oPropValue)
                        return true;
                }
            }
            return false;
        }

        public bool HaveToLoadProjects
        {
            get
            {
                int[] handles = AllProjectHandlesToLoad;

                foreach (int hndl in handles)
                {
                    int[] loadProjectAlreadyFinished = new int[1];
                    // Projects whose loading is already finished are skipped, so only unfinished,
                    // flagged projects make this true.
                    if (APEnvironment.ObjectMgr.IsLoadProjectFinished(hndl, out loadProjectAlreadyFinished[0]))
                        continue;

                    if (HaveToLoadProject(hndl))
                        return true;
                }
                return false;
            }
        }

        /// <returns>Never null. May be empty.</returns>
        private static int[] AllProjectHandlesToLoad
        {
            get
            {
                IProject sPrimaryProject = APEnvironment.Engine.Projects.PrimaryProject;
                // Keys are upper-cased library names and values are project handles. A name seen
                // again in any casing keeps its first handle, so "Lib" and "LIB" give one entry.
                Hashtable htLibName2SimpleProject = new Hashtable();

                if (null != sPrimaryProject)
                {

                    Guid[] guids = APEnvironment.ObjectMgr.GetAllObjects(sPrimaryProject.Handle);
                    foreach (Guid objectGuid in guids)
                    {
                        //Filter for Library Managers
                        IMetaObjectStub metaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(sPrimaryProject.Handle, objectGuid);
                        Debug.Assert(null != metaStub);
                        if (typeof(ILibManObject).IsAssignableFrom(metaStub.ObjectType))
                        {
                            IMetaObject metaObj = APEnvironment.ObjectMgr.GetObjectToRead(metaStub.ProjectHandle, metaStub.ObjectGuid);
                            Debug.Assert(null != metaObj);
                            ILibManObject LibMan = (ILibManObject)metaObj.Object;
                            Debug.Assert(null != LibMan);

                            ILibManItem[] aItems = LibMan.GetAllLibraries(true);

                            //get all items and look for projects
                            foreach (ILibManItem item in aItems)
                            {
                                // A library with no open project of that id, or one without the
                                // language-model attribute, is not stored. Such a library is
                                // looked up again each time it recurs.
                                if (!htLibName2SimpleProject.ContainsKey(item.Name.ToUpperInvariant()))
                                {
                                    IProject sProject = GetProjectById(item.Name);
                                    if (null == sProject)
                                        continue;

                                    if (!sProject.HasAttribute(ProjectAttributes.ProvidesLanguageModel))
                                        continue;

                                    htLibName2SimpleProject.Add(item.Name.ToUpperInvariant(), sProject.Handle);
                                }
                            }

                        }
                    }
                }
                // With no primary project, or no matching libraries, the table stays empty and an
                // empty array is returned.
                int[] handles = new int[htLibName2SimpleProject.Values.Count];
                htLibName2SimpleProject.Values.CopyTo(handles, 0);
                return handles;
            }
        }

        /// <summary>
        /// Returns the first open project whose Id equals stId ignoring case, or null if none
        /// matches.
        /// </summary>
        private static IProject GetProjectById(string stId)
        {
            IProject[] projects = APEnvironment.Engine.Projects.Projects;
            Debug.Assert(null != projects);
            foreach (IProject project in projects)
                if (0 == string.Compare(stId, project.Id, StringComparison.OrdinalIgnoreCase))
                    return project;
            return null;
        }


    }
}
