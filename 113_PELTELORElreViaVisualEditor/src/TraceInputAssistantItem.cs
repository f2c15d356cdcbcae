using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TraceObject;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Description of TraceInputAssistantItem.
	/// </summary>
	public class TraceInputAssistantItem : IInputAssistantItem
	{
		#region fields
		IMetaObjectStub _mosTrace;
		IInputAssistantItem[] _childs;
		string _stQualifiedName = string.Empty;
		string _stName = string.Empty;
		#endregion fields

		#region constructor
		/// <summary>
		/// Creates a new instance of TraceInputAssistantItem.
		/// </summary>
		/// <param name="stName">The name of the TraceInputAssistant Item.</param>
		/// <param name="stQualifiedName">The QualifiedName of the Trace. This parameter is needed for generating.</param>
		/// <param name="mosTrace">The Tracestub object.</param>
		public TraceInputAssistantItem(string stName, string stQualifiedName, IMetaObjectStub mosTrace)
		{
			// Same stub checks as the draw-space items, which are built from this stub.
			if (mosTrace == null)
				throw new ArgumentNullException("mosTrace");
			if (!typeof(ITraceObject).IsAssignableFrom(mosTrace.ObjectType))
				throw new ArgumentException("no trace object", "mosTrace");
			_stName = stName;
			_stQualifiedName = stQualifiedName;
			_mosTrace = mosTrace;
		}

		/// <summary>
		/// Creates a new instance of TraceInputAssistantItem with an empty QualifiedName.
		/// </summary>
		/// <param name="stName">The name of the TraceInputAssistant Item.</param>
		/// <param name="mosTrace">The Tracestub object.</param>
		public TraceInputAssistantItem(string stName, IMetaObjectStub mosTrace) :
			this(stName, string.Empty, mosTrace)
		{
		}
		#endregion constructor

		#region IInputAssistantItem
		/// <summary>
		///  see <see cref="IInputAssistantItem.Selectable"/>
		/// </summary>
		public bool Selectable
		{
			// Only the draw-space children can be chosen, never the trace node itself.
			get {return false;}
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
			// Children are built once and cached; a changed record list is not seen by this
			// instance afterwards.
			if (_childs == null)
			{
				IMetaObject mo = SystemInstances.ObjectMgr.GetObjectToRead(_mosTrace.ProjectHandle, _mosTrace.ObjectGuid);
				// ITraceObject6 is checked before ITraceObject5, so a single record is used where
				// available.
				if (mo.Object is ITraceObject6)
				{
					ITraceObject6 ito6 = (ITraceObject6)mo.Object;
					if (ito6.Record != null)
					{
						// Without a record, or with an empty record list, GetItems returns null
						// rather than an empty array.
						_childs = new TraceInputAssistantDrawSpaceItem[1];
						_childs[0] = new TraceInputAssistantDrawSpaceItem(this._stName, this._stQualifiedName, ito6.Record.stRecordName, _mosTrace);
					}
				}
				else if (mo.Object is ITraceObject5)
				{
					ITraceObject5 ito5 = (ITraceObject5)mo.Object;
					int iCount = ito5.RecordList.Count;
					if (iCount > 0)
					{
						_childs = new TraceInputAssistantDrawSpaceItem[iCount];
						for (int ii = 0; ii < iCount; ii++)
						{
							_childs[ii] = new TraceInputAssistantDrawSpaceItem(this._stName, this._stQualifiedName, ito5.RecordList[ii].stRecordName, _mosTrace);
						}
					}
				}
			}
			return _childs;
		}

		/// <summary>
		/// see <see cref="IInputAssistantItem.Name"/>
		/// </summary>
		public string Name
		{
			// The node shows the item name given to the constructor.
			get {return this._stName;}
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
			// Example: "Dev.App.Trc" and guid g give "Dev.App.Trc|g".
			get {return this._stQualifiedName + "|" + _mosTrace.ObjectGuid;}
		}
		public IMetaObjectStub TraceStub
		{
			get {return _mosTrace;}
		}

		#endregion IInputAssistantItem
	}
}
