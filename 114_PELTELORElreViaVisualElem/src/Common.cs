/*
 * Static helpers used by the visualization element code. They pack a major/minor pair into one
 * comparable number and read that number from the active visualization profile. They also report
 * whether every open project that supplies visualization structures or elements has finished
 * loading, and test whether an object exists in any open project. Another walks an object's parent
 * chain to find its enclosing device and application. All state comes from the environment's
 * project list and object manager; nothing is cached here.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.ObjectCommands;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.STObject;
using System.Runtime.InteropServices;


namespace PELTELOR.ElreVia.VisualElem
{
    public abstract class Common
    {
        /// <summary>
        /// Places major in the high 16 bits and minor in the low 16 bits, so packed values order
        /// first by major and then by minor. Example: major 3, minor 5 gives 0x00030005, which is
        /// 196613. Each part is cut to 16 bits first, so 70000 becomes 4464 and -1 becomes 65535.
        /// </summary>
        public static uint LanguageModelVersion(int major, int minor)
        {
            // major = high word = version
            uint retVal = (ushort)major;
            retVal <<= 16;
            // minor = low word = release
            retVal |= (ushort)minor;
            return retVal;
        }

        public static uint CurrentLanguageModelVersionOr0
        {
            get
            {
                // Yields 0 when there is no primary project, when the active profile does not
                // implement IVisualizationProfile3, or when it carries no language model version;
                // 0 stands for no known version here.
                if (APEnvironment.Engine.Projects.PrimaryProject != null)
                {
                    IVisualizationProfile3 prof = APEnvironment.VisualProfileMgr.ActiveProfile as IVisualizationProfile3;
                    IVersionInfo vers = prof != null ? prof.ProfileInfo2.LanguageModelVersionInfo : null;
                    if (vers != null)
                        return LanguageModelVersion(vers.MajorVersion, vers.MinorVersion);
                }
                return 0;
            }
        }


        /// <summary>
        /// True when no open project is both unfinished in loading and a supplier of visualization
        /// structures or elements; with no open projects it is true. Projects unrelated to
        /// visualization never hold the result back.
        /// </summary>
        public static bool ProjectLoadFinishedForVisu
        {
            get
            {
                int bIsProjectLoaded;
                IProjects projects = APEnvironment.Engine.Projects;
                foreach (IProject project in projects.Projects)
                {
                    if (APEnvironment.ObjectMgr.IsLoadProjectFinished(project.Handle, out bIsProjectLoaded))
                    {
                        // Ok, Project is loading / has loaded
                        continue;
                    }
                    // Perform a check whether this project is related to visualization, e.g.
                    // has included a visu library that provides visu structures / elements.
                    // Project might be completely unrelated to visualization.
                    if (HaveToLoadProject(project.Handle))
                        return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Reads the project info object and reports true only when one of the two visualization
        /// properties is present and holds a boxed bool true. A missing info object, absent
        /// properties, false, or a value of another type such as a string all give false.
        /// </summary>
        static private bool HaveToLoadProject(int iProjHandle)
        {
            if (APEnvironment.ObjectMgr.ExistsObject(iProjHandle, Guids.ProjectInfoObject))
            {
                IMetaObject metaProjInfo = APEnvironment.ObjectMgr.GetObjectToRead(iProjHandle, Guids.ProjectInfoObject);
                Debug.Assert(metaProjInfo != null);
                IProjectInfoObject projInfoObject = (IProjectInfoObject)metaProjInfo.Object;
                Debug.Assert(projInfoObject != null);
                if (projInfoObject.ContainsValue(Common.VisuLibProperties.ProvidesVisuStructures))
                {
                    object oValue = projInfoObject.GetValue(Common.VisuLibProperties.ProvidesVisuStructures);
                    if (oValue.GetType() == typeof(bool) && ((bool)oValue) == true)
                        return true;
                }
                if (projInfoObject.ContainsValue(Common.VisuLibProperties.ProvidesElements))
                {
                    object oValue = projInfoObject.GetValue(Common.VisuLibProperties.ProvidesElements);
                    if (oValue.GetType() == typeof(bool) && ((bool)oValue) == true)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Asks the object manager of each open project in turn and stops at the first one that
        /// holds the guid; false when no project holds it or none is open.
        /// </summary>
        public static bool ExistsObject(Guid objGuid)
        {
            IProjects projects = APEnvironment.Engine.Projects;
            foreach (IProject project in projects.Projects)
            {
                int iProjHandle = project.Handle;
                if (APEnvironment.ObjectMgr.ExistsObject(iProjHandle, objGuid))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the guid of the nearest device object at or above the given object, and sets
        /// gdApplication to the nearest application object met before that device. Example: an
        /// application A below device D gives D and A; starting at D itself gives D and an empty
        /// application. A negative handle, an empty guid, a missing object, or a broken or
        /// device-less chain gives Guid.Empty, though gdApplication may already hold an application
        /// found on the way.
        /// </summary>
        public static Guid GetDeviceGuid(int nProjectHandle, Guid guid, out Guid gdApplication)
        {
            gdApplication = Guid.Empty;
            if (nProjectHandle < 0 || guid == Guid.Empty || !APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, guid))
                return Guid.Empty;
            IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guid);
            if (metaObject == null)
                return Guid.Empty;
            if (metaObject.Object is IDeviceObject)
                return metaObject.ObjectGuid;
            if(metaObject.Object is IApplicationObject)
                gdApplication = metaObject.ObjectGuid;
            while (metaObject.ParentObjectGuid != Guid.Empty)
            {
                // Parents are looked up with the current object's own project handle, and a parent
                // that no longer exists ends the walk.
                if (!APEnvironment.ObjectMgr.ExistsObject(metaObject.ProjectHandle, metaObject.ParentObjectGuid))
                    return Guid.Empty;
                metaObject = APEnvironment.ObjectMgr.GetObjectToRead(metaObject.ProjectHandle, metaObject.ParentObjectGuid);
                if (metaObject == null)
                    return Guid.Empty;
                // Only the first application met on the way up is kept, so the closest one wins
                // over any further up.
                if (gdApplication == Guid.Empty && metaObject.Object is IApplicationObject)
                    gdApplication = metaObject.ObjectGuid;
                if (metaObject.Object is IDeviceObject)
                    return metaObject.ObjectGuid;
            }
            return Guid.Empty;
        }

        #region VisuLibProperties

        /// <summary>
        /// Names of the project info properties that HaveToLoadProject checks; the class is
        /// abstract with a protected constructor and only carries these constants.
        /// </summary>
        public abstract class VisuLibProperties
        {
            protected VisuLibProperties()
            {
            }

            public static readonly string ProvidesVisuStructures = "VisuStructural";
            public static readonly string ProvidesElements = "VisuElements";
        }

        #endregion

    }
}
