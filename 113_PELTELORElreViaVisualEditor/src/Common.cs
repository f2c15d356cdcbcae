/*
 * Gives editor code one place to reach shared services through ComponentManager.Singleton.
 * Repositories and the profile manager are looked up as system instances keyed by an interface's
 * full name, while factories, source positions and search algorithms are requested by a Guid from
 * Guids. The numbered source-position methods take the object from CreateSourcePosition and try to
 * cast it with `as`, so callers get null when the object lacks the newer interface.
 * IsApplicationOnline and GetQualifiedName combine these lookups with the object, online and
 * search services to answer questions about an application or a visualization.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.VisuGenerated;

using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.ApplicationObject;

namespace PELTELOR.ElreVia.VisualEditor
{
    internal abstract class Common
    {
        public static IVisualElementRepository VisualElementRepository
        {
            // The direct cast throws InvalidCastException if the registered instance does not
            // implement IVisualElementRepository.
            get { return (IVisualElementRepository)ComponentManager.Singleton.InstanceFactory.GetSystemInstance(typeof(IVisualElementRepository).FullName); }
        }

        public static IVisualElementRepository2 VisualElementRepository2
        {
            // Uses the same key as VisualElementRepository, so both return the same registered
            // instance. The `as` cast gives null when that instance lacks
            // IVisualElementRepository2, so callers must check for null.
            get { return ComponentManager.Singleton.InstanceFactory.GetSystemInstance(typeof(IVisualElementRepository).FullName) as IVisualElementRepository2; }
        }

        public static IVisualizationProfileManager VisualProfileManager
        {
            get { return (IVisualizationProfileManager)ComponentManager.Singleton.InstanceFactory.GetSystemInstance(typeof(IVisualizationProfileManager).FullName); }
        }

        /// <summary> Return the the IEC Visualization implementation component:
        /// </summary>
        public static IVisualisationFactory VisualizationIECFactory
        {
            // Requested by Guid through CreateInstance rather than fetched as a system instance by
            // interface name.
            get { return (IVisualisationFactory)ComponentManager.Singleton.CreateInstance(Guids.VisualizationIecImplementation); }
        }

        public static IVisualizationStylesRepository VisualStylesRepository
        {
            get { return (IVisualizationStylesRepository)ComponentManager.Singleton.InstanceFactory.GetSystemInstance(typeof(IVisualizationStylesRepository).FullName); }
        }

        public static IVisualSourcePosition CreateSourcePosition()
        {
            return (IVisualSourcePosition)ComponentManager.Singleton.CreateInstance(Guids.VisualSourcePosition);
        }

        public static IStyleUtilities StyleUtilities
        {
			// Unlike the system-instance getters, `as` returns null instead of throwing when the
			// created object lacks IStyleUtilities.
			get { return ComponentManager.Singleton.CreateInstance(Guids.StyleUtilities) as IStyleUtilities; }
        }

        public static IVisualSourcePosition2 CreateSourcePosition2()
        {
            // Each call makes its own CreateSourcePosition request. The result is null when the
            // object does not implement IVisualSourcePosition2.
            return CreateSourcePosition() as IVisualSourcePosition2;
        }

        public static IVisualSourcePosition3 CreateSourcePosition3()
        {
            return CreateSourcePosition() as IVisualSourcePosition3;
        }

        public static IVisualSourcePosition5 CreateSourcePosition5()
        {
            // Goes through CreateSourcePosition3, so the object must implement both
            // IVisualSourcePosition3 and IVisualSourcePosition5. If either cast fails, the result
            // is null.
            return CreateSourcePosition3() as IVisualSourcePosition5;
        }

		/// <summary>
		/// Returns true and writes appState only when the application is logged in; on every false
		/// path appState keeps the value the caller passed.
		/// </summary>
		public static bool IsApplicationOnline(Guid appguid, ref ApplicationState appState)
		{
			// An empty Guid returns false before any object or online lookup is made.
			if (appguid == Guid.Empty)
			{
				return false;
			}

			// The application is read from the primary project only. An object that is not an
			// IApplicationObject leads to false.
			IApplicationObject appObj = SystemInstances.ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle, appguid).Object as IApplicationObject;
			if (appObj != null)
			{
				// The online application is looked up by the object's meta-object Guid, not
				// directly by appguid.
				IOnlineApplication oa = SystemInstances.OnlineMgr.GetApplication(appObj.MetaObject.ObjectGuid);
				if (oa != null && oa.IsLoggedIn)
				{
					appState = oa.ApplicationState;
					return true;
				}

				return false;
			}

			return false;
		}

        public static string GetQualifiedName(IMetaObjectStub mosVisu, int iSearchingProjectHandle, Guid gdSearchingApp)
        {
            // Only mosVisu is checked; the searching project handle and application Guid are
            // passed through unchanged.
            if (mosVisu == null)	throw new ArgumentNullException("mosVisu");

            // The direct cast requires the created search object to implement
            // IVisualObjectSearchAlgorithms2.
            IVisualObjectSearchAlgorithms2 visuSearchAlgo =(IVisualObjectSearchAlgorithms2)ComponentManager.Singleton.CreateInstance(Guids.VisualObjectSearchAlgorithms);
            return visuSearchAlgo.GetVisualizationPathWithContext(mosVisu.ProjectHandle, mosVisu.ObjectGuid, iSearchingProjectHandle, gdSearchingApp);
        }

		/// <summary>
		/// Generic form of the Guid-based creation; the cast throws if the created object is not a
		/// T.
		/// </summary>
		internal static T CreateInstance<T>(Guid guid)
		{
			return (T)ComponentManager.Singleton.CreateInstance(guid);
		}
	}
}
