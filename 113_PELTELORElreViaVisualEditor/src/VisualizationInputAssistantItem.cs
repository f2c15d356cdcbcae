using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Description of IInputAssistantItem for representing
	/// a visualization
	/// </summary>
	public class VisualizationInputAssistantItem : IInputAssistantItem
	{
		#region fields
		IMetaObjectStub _mosVisu;
		string _stQualifiedName = string.Empty;
		string _stName = string.Empty;
		#endregion fields
		
		#region constructor
		/// <summary>
		/// Creates a new instance of VisualizationInputAssistantItem.
		/// </summary>
		/// <param name="stName">The name of the visualization.</param>
		/// <param name="stQualifiedName">The QualifiedName of the visualization.</param>
		/// <param name="mosVisu">The MetaObjectStub of the visualization.</param>
		public VisualizationInputAssistantItem(string stName, string stQualifiedName, IMetaObjectStub mosVisu)
		{
			if (mosVisu == null)
				throw new ArgumentNullException("mosVisu");
			// Rejects stubs of non-visual objects at construction.
			if (!typeof(IVisualObject).IsAssignableFrom(mosVisu.ObjectType))
				throw new ArgumentException("no visual object", "mosVisu");
			_stName = stName;
			_stQualifiedName = stQualifiedName;
			_mosVisu = mosVisu;
		}

		/// <summary>
		/// Creates a new instance of VisualizationInputAssistantItem.
		/// </summary>
		/// <param name="stName">The name of the visualization.</param>
		/// <param name="mosVisu">The MetaObjectStub of the visualization.</param>
		public VisualizationInputAssistantItem(string stName, IMetaObjectStub mosVisu) :
			this(stName, string.Empty, mosVisu)
		{
		}
		#endregion constructor
		
		#region IInputAssistantItem
		/// <summary>
		///  see <see cref="IInputAssistantItem.Selectable"/>
		/// </summary>
		public bool Selectable
		{
			get {return true;}
		}
		/// <summary>
		/// see <see cref="IInputAssistantItem.HtmlDocumentation"/>
		/// </summary>
		public string HtmlDocumentation
		{
			get {return null;}
		}
		/// <summary>
		/// see <see cref="IInputAssistantItem.GetItems"/>
		/// </summary>
		public IInputAssistantItem[] GetItems()
		{
			return null;
		}

		/// <summary>
		/// see <see cref="IInputAssistantItem.Name"/>
		/// </summary>
		public string Name
		{
			get {return _stName;}
		}
		/// <summary>
		/// see <see cref="IInputAssistantItem.Type"/>
		/// </summary>
		public string Type
		{
			get {return null;}
		}
		/// <summary>
		/// see <see cref="IInputAssistantItem.Icon"/>
		/// </summary>
		public Icon Icon
		{
			get
			{  return Icons.VisuIconSmall;}
		}
		/// <summary>
		/// see <see cref="IInputAssistantItem.QualifiedName"/>
		/// </summary>
		public string QualifiedName
		{
			get {return _stQualifiedName;}
		}
		public IMetaObjectStub VisualizationStub
		{
			get {return _mosVisu;}
		}

		#endregion IInputAssistantItem
	}
}
