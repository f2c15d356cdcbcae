/*
 * Declares a generator instance with its guid, settings, enable flag, cleanup action and stored
 * data, and a cloneable pipeline holding an ordered list of such instances.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Objects;
using static PELTELOR.ElreVia.Core.SystemInstances;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;



namespace PELTELOR.ElreVia.Composer
{
	public interface IGeneratorInst
	{
		Guid GeneratorGuid { get; }
		IGeneratorSettings Settings { get; set; }
		bool Enabled { get; set; }
		ICleanupAction CleanupAction { get; set; }
		IGenericObject StoredData { get; set; }
	}
	
	public interface IGeneratorPipeline : ICloneable
	{
		IList<IGeneratorInst> Generators { get; }
	}
}
