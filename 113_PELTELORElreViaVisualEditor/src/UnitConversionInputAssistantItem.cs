using System;
using System.Collections.Generic;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.InputAssistant;


namespace PELTELOR.ElreVia.VisualEditor
{		public class UnitConversionInputAssistantItem : IInputAssistantItem2
	{
		/// <summary>
		/// Explicit implementation ignores writes; Selectable always stays true.
		/// </summary>
		bool IInputAssistantItem2.Selectable
		{
			set { /* not implemented */ }
		}

		#region fields
		string _stQualifiedName = string.Empty;
		string _stName = string.Empty;
		string _ConvType;
		Icon _Icon;

		#endregion fields

		#region constructor
		/// <summary>
		/// Creates a new instance of UnitConversionInputAssistantItem.
		/// </summary>
		/// <param name="stName">The name of the UnitConversionInputAssistant Item, also used as its QualifiedName.</param>
		/// <param name="ConversionType">The name of the conversion type.</param>
		/// <param name="iIcon">The icon of the conversion type or null.</param>
		public UnitConversionInputAssistantItem(string stName, string ConversionType, Icon iIcon)
		{
			_stName = stName;
			// The name doubles as the qualified name, so what is inserted equals what is shown.
			_stQualifiedName = stName;
			_ConvType = ConversionType;
			_Icon = iIcon;
		}

		#endregion constructor

		#region IInputAssistantItem
		/// <summary>
		///  see <see cref="IInputAssistantItem.Selectable"/>
		/// </summary>
		public bool Selectable
		{
			get { return true; }
		}
		/// <summary>
		/// see <see cref="IInputAssistantItem.HtmlDocumentation"/>
		/// </summary>
		public string HtmlDocumentation
		{
			get { return null; }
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
			get { return this._stName; }
		}
		/// <summary>
		/// see <see cref="IInputAssistantItem.Type"/>
		/// </summary>
		public string Type
		{
			get { return _ConvType; }
		}
		/// <summary>
		/// see <see cref="IInputAssistantItem.Icon"/>
		/// </summary>
		public System.Drawing.Icon Icon
		{
			get 
			{ 
				if (_Icon != null )
					return _Icon;
				// Falls back to the generic editor icon when the conversion type supplied none.
				return SystemInstances.Engine.ResourceManager.GetIcon(typeof(Icons), "PELTELOR.ElreVia.VisualEditor.Resources.UnitConversion_Editor.ico"); 
			}
		}
		/// <summary>
		/// see <see cref="IInputAssistantItem.QualifiedName"/>
		/// </summary>
		public string QualifiedName
		{
			get { return this._stQualifiedName; }
		}

		#region IInputAssistantItem2

		/// <summary>
		/// see <see cref="IInputAssistantItem2.Comment"/>
		/// </summary>
		public string Comment
		{
			get { return string.Empty; }
		}

		public void AddIntelliSenseItems(string stAccessPath, Dictionary<string, IInputAssistantItem> items)
		{
			// The first item registered under a name wins; later duplicates are ignored.
			if (!items.ContainsKey(Name))
			items[Name] = this;
		}

		#endregion IInputAssistantItem2


		#endregion IInputAssistantItem
	}		
}
