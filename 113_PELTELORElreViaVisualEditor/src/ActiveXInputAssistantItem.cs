using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Description of IInputAssistantItem for representing
	/// a activex.
	/// </summary>
	public class ActiveXInputAssistantItem : IInputAssistantItem
	{
		#region fields
		ActiveXInputAssistantItem[] _childs;
		string _stQualifiedName = string.Empty;
		string _stName = string.Empty;
		string _stType = string.Empty;
		#endregion fields
		
		#region constructor
		/// <summary>
		/// Creates a new instance of ActiveXInputAssistantItem.
		/// </summary>
		/// <param name="stQualifiedName">The QualifiedName of the activex.</param>
		/// <param name="stName">The name of the activex.</param>
		/// <param name="stType">The type of the activex or null</param>
		/// <param name="childs">the child items.</param>
		public ActiveXInputAssistantItem(string stQualifiedName, string stName, string stType, ActiveXInputAssistantItem[] childs)
		{
			_stQualifiedName = stQualifiedName;
			_stName = stName;
			_stType = stType;
			_childs = childs;
		}

		#endregion constructor
		
		#region IInputAssistantItem
		/// <summary>
		///  see <see cref="IInputAssistantItem.Selectable"/>
		/// </summary>
		public bool Selectable
		{
			// Leaves are selectable; any node given a child array, even an empty one, is only a
			// folder.
			get {return _childs == null;}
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
			return _childs;
		}
		/// <summary>
		/// see <see cref="IInputAssistantItem.QualifiedName"/>
		/// </summary>
		public string QualifiedName
		{
			get {return _stQualifiedName;}
		}
		/// <summary>
		/// see <see cref="IInputAssistantItem.Name"/>
		/// </summary>
		public string Name
		{
			// Name returns the qualified name; the stName passed in is stored but never shown.
			get {return _stQualifiedName;}
		}
		/// <summary>
		/// see <see cref="IInputAssistantItem.Type"/>
		/// </summary>
		public string Type
		{
			get { return _stType;}
		}
		/// <summary>
		/// see <see cref="IInputAssistantItem.Icon"/>
		/// </summary>
		public System.Drawing.Icon Icon
		{
			get  { return SystemInstances.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualEditor.Resources.ActiveX.ico"); }
		}

		#endregion IInputAssistantItem
	}
}
