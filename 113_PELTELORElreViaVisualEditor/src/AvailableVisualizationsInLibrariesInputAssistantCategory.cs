/*
 * Lists the visualizations available from libraries as a flat input assistant category. GetItems
 * passes the requesting project handle and object guid to VisualizationCollector and returns its
 * library pool items unchanged.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// <see cref="PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory"/> for visualization from libraries.
	/// </summary>
	[TypeGuid("{0CA12F01-4BE6-4D03-92DA-A403EF548192}")]
	public class AvailableVisualizationsInLibrariesInputAssistantCategory :
	PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory
	{
		/// <summary>
		/// see <see cref="PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory.GetItems"/>
		/// </summary>
		public PELTELOR.ElreVia.InputAssistant.IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
		{
			return CollectItems(nProjectHandle, objectGuid);
		}

		/// <summary>
		/// see <see cref="PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory.Name"/>
		/// </summary>
		public string Name
		{
			get { return _name;}
			set { _name = value;}
		}
		/// <summary>
		/// see <see cref="PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory.EnableStructuredView"/>
		/// </summary>
		public bool EnableStructuredView
		{
			// With no structured view, the library items are offered as one flat list.
			get {return false;}
		}

		#region additional methodes

		private VisualizationInputAssistantItem[] CollectItems(int nRequestingProjHandle, Guid gdrequestingObj)
		{
			VisualizationCollector collector = new VisualizationCollector(nRequestingProjHandle, gdrequestingObj);
			return collector.CollectLibraryPoolItems();			
		}
		#endregion additional methodes

		/// <summary>
		/// The default display name is fetched from the resource strings when the instance is
		/// created and can be overwritten through Name.
		/// </summary>
		string _name = SystemInstances.Engine.ResourceManager.GetString(typeof(Strings), "VisualizationsLibraries");
	}
}
