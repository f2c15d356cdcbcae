using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.TraceObject;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Description of TraceInputAssistantDrawSpaceItem.
	/// </summary>
	public class TraceInputAssistantDrawSpaceItem : IInputAssistantItem
	{
		#region fields
		IMetaObjectStub _mosTrace;
		string _stQualifiedName = string.Empty;
		string _stName = string.Empty;
		string _stDrawSpace = string.Empty;
		#endregion fields

		#region constructor
		/// <summary>
		/// Creates a new instance of TraceInputAssistantDrawSpaceItem.
		/// </summary>
		/// <param name="stName">The name of the TraceInputAssistant Item.</param>
		/// <param name="stQualifiedName">The QualifiedName of the Trace. This parameter is needed for generating.</param>
		/// <param name="stDrawSpace">The name of the drawspace</param>
		/// <param name="mosTrace">The Tracestub object.</param>
		public TraceInputAssistantDrawSpaceItem(string stName, string stQualifiedName, string stDrawSpace, IMetaObjectStub mosTrace)
		{
			// Item needs a trace stub; anything else fails at construction, not later when
			// QualifiedName is read.
			if (mosTrace == null)
				throw new ArgumentNullException("mosTrace");
			if (!typeof(ITraceObject).IsAssignableFrom(mosTrace.ObjectType))
				throw new ArgumentException("no trace object", "mosTrace");
			_stName = stName;
			_stQualifiedName = stQualifiedName;
			_stDrawSpace = stDrawSpace;
			_mosTrace = mosTrace;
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
			// The tree shows the draw space (record) name, not the trace name passed in.
			get {return this._stDrawSpace;}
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
		public System.Drawing.Icon Icon
		{
			get { return  SystemInstances.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualEditor.Resources.TraceSmall.ico"); }
		}
		/// <summary>
		/// see <see cref="IInputAssistantItem.QualifiedName"/>
		/// </summary>
		public string QualifiedName
		{
			// Example: qualified name "Dev.App.Trc", draw space "Rec" and guid g give
			// "Dev.App.Trc.Rec|g"; the guid after the bar identifies the trace.
			get {return this._stQualifiedName + "." + _stDrawSpace + "|" + _mosTrace.ObjectGuid;}
		}
		public IMetaObjectStub TraceStub
		{
			get {return _mosTrace;}
		}

		#endregion IInputAssistantItem
	}
}
