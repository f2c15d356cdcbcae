// Stand-in for the platform's visual object plug-in: its search algorithms for visualizations by
// name (type guid {A27D413D-...}) and their caching variant ({BDF35711-...}, which caches nothing
// here). A visualization is named by its object name; it is searched through the object manager
// among the visual objects of the searching project, then of the open library projects (named by
// their display name, the project's id). A visualization below an application is found only from
// that application; one outside any application from everywhere. The platform's namespaces of
// library visualizations are not known: a name stays unqualified.
using System;
using System.Linq;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualObject
{
    [TypeGuid("{A27D413D-C3A5-4A98-8CD6-CAD2D059DA44}")]
    public class VisualObjectSearchAlgorithms : IVisualObjectSearchAlgorithms3
    {
        public string GetVisualizationPath(object projectHandle, object objectGuid)
        {
            return SystemInstances.ObjectMgr.GetMetaObjectStub((int)projectHandle, (Guid)objectGuid).Name;
        }

        public string GetVisualizationPathWithContext(object projectHandle, object objectGuid, int nProjectHandleApp, Guid gdApp)
        {
            return GetVisualizationPath(projectHandle, objectGuid);
        }

        public string GetObjectPathWithContext(object projectHandle, object objectGuid, object handle, Guid appContext)
        {
            return GetVisualizationPath(projectHandle, objectGuid);
        }

        public bool FindVisualization(string stPath, out int nProjectHandle, out Guid gdObject)
        {
            IProject primary = SystemInstances.Engine.Projects.PrimaryProject;
            nProjectHandle = -1;
            gdObject = Guid.Empty;
            return primary != null && FindVisualization(stPath, primary.Handle, Guid.Empty, ref nProjectHandle, ref gdObject);
        }

        public bool FindVisualization(string stStartVisu, int nProjectHandleVisuMan, out int nStartProjectHandle, out Guid startVisuGuid)
        {
            nStartProjectHandle = -1;
            startVisuGuid = Guid.Empty;
            return FindVisualization(stStartVisu, nProjectHandleVisuMan, Guid.Empty, ref nStartProjectHandle, ref startVisuGuid);
        }

        public bool FindVisualization(string stObjectName, int nSearchingProjectHandle, Guid gdVisuSearchApplication, ref int iProjHandle, ref Guid gdObj)
        {
            if (string.IsNullOrEmpty(stObjectName))
                return false;
            Guid gdApp = OwningApplication(nSearchingProjectHandle, gdVisuSearchApplication);
            var projects = new[] { nSearchingProjectHandle }.Concat(SystemInstances.Engine.Projects.Projects
                .Where(p => p.Library && p.Handle != nSearchingProjectHandle).Select(p => p.Handle));
            foreach (int nHandle in projects)
            {
                foreach (Guid guid in SystemInstances.ObjectMgr.GetAllObjects(nHandle))
                {
                    IMetaObjectStub mos = SystemInstances.ObjectMgr.GetMetaObjectStub(nHandle, guid);
                    if (typeof(IVisualObject).IsAssignableFrom(mos.ObjectType) && string.Equals(mos.Name, stObjectName.Trim(), StringComparison.OrdinalIgnoreCase))
                    {
                        Guid gdVisuApp = OwningApplication(nHandle, mos.ParentObjectGuid);
                        if (gdVisuApp == Guid.Empty || (nHandle == nSearchingProjectHandle && gdVisuApp == gdApp))
                        {
                            iProjHandle = nHandle;
                            gdObj = guid;
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        public string GetLibraryDisplayName(int nLibraryHandle)
        {
            IProject project = SystemInstances.Engine.Projects.GetProjectByHandle(nLibraryHandle);
            return project == null ? null : project.Id;
        }

        /// <summary>The application that is the object or lies above it; empty when there is none.</summary>
        static Guid OwningApplication(int nProjectHandle, Guid gdObject)
        {
            while (gdObject != Guid.Empty && SystemInstances.ObjectMgr.ExistsObject(nProjectHandle, gdObject))
            {
                IMetaObjectStub mos = SystemInstances.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdObject);
                if (typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType))
                    return gdObject;
                gdObject = mos.ParentObjectGuid;
            }
            return Guid.Empty;
        }
    }

    /// <summary>The caching variant, which the frame selection and the data sources ask for.</summary>
    [TypeGuid("{BDF35711-9D78-4929-A9B3-FBEA729D6915}")]
    public class CachingVisualObjectSearchAlgorithms : VisualObjectSearchAlgorithms
    {
    }
}
