/*
 * Loads system objects lazily and builds diff viewers for device objects. LazySystemInstance
 * fetches a system object by its type's full name on first access to Value. DeviceObjectCompare
 * accepts device objects and explicit connectors and returns a new diff view that is already
 * initialized.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceObject
{
	#region LazySystemInstance
	
    /// <summary>
    /// Lazy loading for system objects.
    /// </summary>
    /// <typeparam name="T">The system object to be loaded.</typeparam>
	internal class LazySystemInstance<T> : Lazy<T> {
		/// <summary>
        /// Default constructor with default system object factory.
        /// Note: System resources are only available after system is loaded.
        /// </summary>
        internal LazySystemInstance() : base(CreateInstance) {}

        /// <summary>
        /// Lazy&lt;T&gt; calls this on first access to Value. A returned object that is not a T
        /// throws InvalidCastException at that point, not at construction.
        /// </summary>
        private static T CreateInstance() {
            return (T)ComponentManager.Singleton.InstanceFactory.GetSystemInstance(typeof(T).FullName);
        }
    }
	#endregion
}
namespace PELTELOR.ElreVia.DeviceObject {
		#region DeviceObject Compare
		[TypeGuid("{83132DD3-7AE4-43df-A185-69E1AA5ADEE3}")]
	public class DeviceObjectCompare : PELTELOR.ElreVia.ProjectCompare.IEmbeddedDiffViewerFactory {
		
		#region IEmbeddedDiffViewerFactory Members

		public bool AcceptsObjectType (Type objectType, Type[] embeddedObjectTypes) {
			// IsAssignableFrom is true when objectType is the interface itself or any type
			// implementing it.
			if (typeof(IDeviceObject).IsAssignableFrom(objectType) ||
                typeof(IExplicitConnector).IsAssignableFrom(objectType))
            {
				return true;
			}
			return false;				
		}

		public IEmbeddedDiffViewer Create (int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, string stLeftLabel, string stRightLabel) {
			// Each call makes a new view, which gets all arguments unchanged and is initialized
			// before the caller sees it.
			DeviceObjectDiffView diffView = new DeviceObjectDiffView();
            diffView.Initialize(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, stLeftLabel, stRightLabel);
			return diffView;
		}
		#endregion
	}
		#endregion
}
