/*
 * Builds the generated instance name for a visualization: a fixed global variable list prefix,
 * then the escaped Id of the library project that holds the visualization, if any, then the last
 * part of the qualified name. The visualization is found with search algorithms held in a shared
 * static cache. The cache drops the algorithms when a project loads or closes, or when a library
 * manager or device object is added, changed, moved or removed. It also builds new ones when the
 * primary project handle changes.
 */
using System;
using System.Text;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualElem
{
    //used by IO Mapping and Visu
    internal static class VisuInstanceNameBuilder
    {
        #region cached search algorithms
        /// <summary>
        /// Created once for the class, so its event subscriptions below serve every caller from
        /// then on.
        /// </summary>
        private static Cache s_SearchAlgosCache = new Cache();

        private class Cache
        {
            #region lifetime

            internal Cache()
            {
                // Each project or object change of interest only clears the cached algorithms; the
                // rebuild waits until Algorithms is next read.
                APEnvironment.ObjectMgr.ObjectAdded += new ObjectEventHandler(OnObjectAdded);
                APEnvironment.ObjectMgr.ObjectRemoved += new ObjectRemovedEventHandler(OnObjectRemoved);
                APEnvironment.ObjectMgr.ObjectModified += new ObjectModifiedEventHandler(OnObjectModified);
                APEnvironment.ObjectMgr.ObjectMoved += new ObjectMovedEventHandler(OnObjectMoved);
                APEnvironment.ObjectMgr.ProjectClosed += new ProjectClosedEventHandler(OnProjectClosed);
                APEnvironment.ObjectMgr.ProjectLoaded += new ProjectLoadedEventHandler(OnProjectLoaded);
            }
            #endregion

            #region properties
            /// <summary>
            /// the search algorithms to be used
            /// </summary>
            internal IVisualObjectSearchAlgorithms2 Algorithms
            {
                // Rebuilds when the cache was cleared, when no primary project exists, or when the
                // primary project differs from the one the algorithms were built for.
                get
                {
                    //In testAutomation it may happen, that _algorithm is reset because of other events than OnProjectLoaded.
                    //This would cause in very very rare cases a crash if the one project is still open but everything else if diferetn already 
                    //Therefore it also has to be checked wheter the current primary project handle is still the same.
                    if (_algorithm == null || APEnvironment.Engine.Projects.PrimaryProject == null ||
                        _algosPrimaryProjectHandle != APEnvironment.Engine.Projects.PrimaryProject.Handle)
                    {
                        _algorithm = APEnvironment.CreateCachingVisualizationAlgorithmHelper();
                        // Remembers which primary project the new algorithms belong to, so a later
                        // project switch forces a rebuild.
                        _algosPrimaryProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                    }
                    return _algorithm;
                }
            }


            #endregion

            #region privates
            private void Invalidate()
            {
                _algorithm = null;
            }

            private void OnProjectLoaded(Object sender, ProjectLoadedEventArgs e)
            {
                Invalidate();
            }

            private void OnProjectClosed(Object sender, ProjectClosedEventArgs e)
            {
                Invalidate();
            }

            private void OnObjectMoved(Object sender, ObjectMovedEventArgs e)
            {
                if (IsRelevantObject(e.ProjectHandle, e.ObjectGuid))
                {
                    Invalidate();
                }
            }

            private void OnObjectModified(Object sender, ObjectModifiedEventArgs e)
            {
                if (IsRelevantObject(e.ProjectHandle, e.ObjectGuid))
                {
                    Invalidate();
                }
            }

            private void OnObjectRemoved(Object sender, ObjectRemovedEventArgs e)
            {                
                // The removed object's type is taken from the object carried in the event
                // arguments instead of a lookup by Guid.
                if (IsRelevantObjectType(e.MetaObject.Object.GetType()))
                {
                    Invalidate();
                }
            }

            private void OnObjectAdded(Object sender, ObjectEventArgs e)
            {
                if (IsRelevantObject(e.ProjectHandle, e.ObjectGuid))
                {
                    Invalidate();
                }
            }

            /// <summary>
            /// Reads the object's type from its meta stub in the given project.
            /// </summary>
            private bool IsRelevantObject(int projectHandle, Guid objectGuid)
            {   
                IMetaObjectStub info = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
                return IsRelevantObjectType(info.ObjectType);
            }

            /// <summary>
            /// Only library manager objects and device objects affect the search results, so other
            /// changes keep the cache.
            /// </summary>
            private bool IsRelevantObjectType(System.Type type)
            {
                return typeof(PELTELOR.ElreVia.LibManObject.ILibManObject).IsAssignableFrom(type) ||
                        typeof(PELTELOR.ElreVia.DeviceObject.IDeviceObject).IsAssignableFrom(type);
            }
            #endregion

            #region fields
            private IVisualObjectSearchAlgorithms2 _algorithm;
            private int _algosPrimaryProjectHandle;
            #endregion
        }

        #endregion

        /// <summary>
        /// Returns "xxx" when the data lacks the fifth interface. The parent of the owning object
        /// serves as the application to search in, or Guid.Empty when the owning object doesn't
        /// exist.
        /// </summary>
        public static string BuildInstanceName(IInputCodeGenerationData data,
                                    string stQualifiedVisuName)
        {
            IInputCodeGenerationData5 data2 = data as IInputCodeGenerationData5;
            if (data2 == null)
            {
                return "xxx";
            }
            Guid parentObjGuid = Guid.Empty;
            if (APEnvironment.ObjectMgr.ExistsObject(data2.ProjectHandle, data2.OwningObject))
            {
                IMetaObjectStub metaObj = APEnvironment.ObjectMgr.GetMetaObjectStub(data2.ProjectHandle, data2.OwningObject);
                parentObjGuid = metaObj.ParentObjectGuid;
            }


            return BuildInstanceName(data2.ProjectHandle, parentObjGuid, stQualifiedVisuName);
        }

        private static string BuildInstanceName(int nProjectHandle,
                                    Guid gdSearchApplication,
                                    string stQualifiedVisuName)
        {
            // A null or empty qualified name gives an empty instance name without a search.
            if (String.IsNullOrEmpty(stQualifiedVisuName))
                return String.Empty;

            string[] nodes = stQualifiedVisuName.Split('.');

            string stLibId = null;

            // Now, try to find this visu object
            int nFoundProjectHandle = 0;
            Guid gdFoundObject = Guid.Empty;

            // A project handle other than the primary one uses the search without an application,
            // but only when the compiler version flag allows it; otherwise the search is limited
            // to the application found by the caller.
            bool found = false;
            // Only the primary project handle has visualization projects attached. Therefore this handle is defined in SPS Config
            // HACK: For compatibility to v35.1, we keep the old algorithm for that
            if (APEnvironment.Engine.Projects.PrimaryProject.Handle != nProjectHandle && CompilerVersions.GE_V35_2)
                found = s_SearchAlgosCache.Algorithms.FindVisualization(stQualifiedVisuName, nProjectHandle, out nFoundProjectHandle, out gdFoundObject);
            else // [CDS-38738]
                found = s_SearchAlgosCache.Algorithms.FindVisualization(stQualifiedVisuName, nProjectHandle, gdSearchApplication, ref nFoundProjectHandle, ref gdFoundObject);

            // A library Id is used only when the visualization was found in a library project; a
            // miss or a hit in an ordinary project gives a name without one.
            if (found)
            {
                IProject foundPro = APEnvironment.Engine.Projects.GetProjectByHandle(nFoundProjectHandle);
                if (foundPro != null && foundPro.Library) stLibId = foundPro.Id;
            }

            // Only the last dotted segment is used: "Lib.Folder.MyVisu" gives "MyVisu".
            return DoBuildInstanceName(stLibId, nodes[nodes.Length - 1]);
        }

        /// <summary>
        /// Example: library Id "My Lib, 1.0" and visualization "Main" give the prefix followed by
        /// "My_Lib__1_0Main".
        /// </summary>
        private static string DoBuildInstanceName(string stLibId, string stVisuName)
        {
            string stInstanceName = "__VisuInitInstantiation_Gvl.__VisuInitInstantiation_Instance.inst__";

            if (null != stLibId)
                stInstanceName += EscapeProjectId(stLibId) + stVisuName;
            else
                stInstanceName += stVisuName;
            return stInstanceName;
        }

        /// <summary>
        /// Replaces every character that is not a letter or digit with an underscore, so the length
        /// stays the same; any Unicode letter or digit is kept.
        /// </summary>
        private static string EscapeProjectId(string stProId)
        {
            // following the implementation of the 
            // CodeHelper::RemoveForbiddenCharacters method
            StringBuilder sb = new StringBuilder();
            foreach (char cChar in stProId)
            {
                if (Char.IsLetterOrDigit(cChar))
                    sb.Append(cChar);
                else
                    sb.Append('_');
            }
            return sb.ToString();
        }



    }
}
