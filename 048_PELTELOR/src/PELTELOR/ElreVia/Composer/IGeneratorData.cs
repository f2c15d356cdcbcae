using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using static PELTELOR.ElreVia.Core.SystemInstances;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Utilities;

using XC = System.Xml.XmlConvert;
using X = System.Xml.XmlDocument;
using System.Windows.Forms.Design;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Composer
{
	public interface IGeneratorData : IObject
	{
		IGeneratorPipeline GeneratorPipeline {get; set;}
		/// <summary>
		/// One hash is kept per gdInstance.
		/// </summary>
		void SetGeneratorHash(Guid gdInstance, byte[] hashCode);
		byte[] GetGeneratorHash(Guid gdInstance);
		/// <summary>
		/// The bool reports the outcome of the removal.
		/// </summary>
		bool RemoveGeneratorHash(Guid gdInstance);
		void ClearGeneratorHash();
		/// <summary>
		/// Tests for emptiness without going through GeneratorHashes.
		/// </summary>
		bool IsGeneratorHashEmpty();
		/// <summary>
		/// The same hashes exposed as a Dictionary keyed by instance guid.
		/// </summary>
		Dictionary<Guid, byte[]> GeneratorHashes { get; }
		
		/// <summary>
		/// Saves the serialized object devices stored by the generator
		/// </summary>
		GenDevStoredDevices StoredDevices { get; set;}

		/// <summary>
		/// Reading the module declarations fills a fresh module repository, so modules and
		/// generators no longer declared drop out.
		/// </summary>
		bool IgnorePreviouslyUnknownModulesGenerators { get; set; }
	}
}
