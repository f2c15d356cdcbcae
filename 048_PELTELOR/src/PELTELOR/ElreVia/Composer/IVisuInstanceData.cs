/*
 * Declares read access to a module instance's visualization data: the page visualization, a
 * nullable top-level tab flag and the embedded visualizations. The writable variant adds a setter
 * for each.
 */
using System.Collections.Generic;
using System.Xml;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

using XML = System.Xml.XmlElement;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.LanguageModelUtilities;
using static PELTELOR.ElreVia.Core.SystemInstances;

namespace PELTELOR.ElreVia.Composer
{
	public interface IVisuInstanceData : IInstanceData
	{
		string PageVisu { get; }
		bool? ToplevelTab { get; }
		ICollection<IEmbeddedVisuInfo> EmbeddedVisus { get; }
	}
	
	public interface IVisuInstanceDataW : IVisuInstanceData
	{
		void SetPageVisu(string stVisuPath);
		void SetToplevelTab(bool bValue);
		void SetEmbeddedVisus(IEnumerable<IEmbeddedVisuInfo> vds);
	}
}
