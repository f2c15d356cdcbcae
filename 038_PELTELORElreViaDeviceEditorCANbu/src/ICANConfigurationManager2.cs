/*
 * Extends the base contract with factories that bind SDO and PDO managers to a meta object, and
 * with events for automatic PDO mapping and implicit SDO generation.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
	[ReleasedInterface]
	public interface ICANConfigurationManager2 : ICANConfigurationManager
	{
        ISDOManager CreateSDOManager(IMetaObject metaObject);
	    IPDOManager CreatePDOManager (IMetaObject metaObject); 

		event EventHandler<AutoPDOMappingGenerationEventArgs> AutoPDOMappingGeneration;
		event EventHandler<ImplicitSDOGenerationEventArgs> ImplicitSDOGeneration;
	}
}
