using System;
using PELTELOR.ElreVia.InputAssistant;
using System.Drawing;
using PELTELOR.ElreVia.Core.Application;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.SFCObject
{
	/// <summary>
	/// Input assistant item consisting of a label and an optional icon.
	/// </summary>
	internal class SimpleInputAssistantItem : PELTELOR.ElreVia.InputAssistant.IInputAssistantItem2
	{		
		private string _stLabel;
		private System.Drawing.Icon _icon;
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="stLabel">Label of the item.</param>
		/// <param name="icon">Icon of the item.</param>
		public SimpleInputAssistantItem(string stLabel, System.Drawing.Icon icon)
		{
			// A null label is rejected because it serves as both the name and the dictionary key.
			if (stLabel == null)
				throw new ArgumentNullException("stLabel");
			_stLabel = stLabel;
			_icon = icon;
		}

		#region IInputAssistantItem2 Members

		public bool Selectable
		{
			get { return true; }
		}

		#region IInputAssistantItem Members

		/// <summary>
		/// Not supported.
		/// </summary>
		public string HtmlDocumentation
		{
			get { return null; }
		}

		/// <summary>
		/// Not supported.
		/// </summary>
		public IInputAssistantItem[] GetItems()
		{
			return null;
		}

		/// <summary>
		/// Name of the item.
		/// </summary>
		public string Name
		{
			get { return _stLabel; }
		}

		/// <summary>
		/// Qualified name of the item.
		/// </summary>
		public string QualifiedName
		{
			get { return _stLabel; }
		}

		/// <summary>
		/// Type of the item.
		/// </summary>
		public string Type
		{
			get { return null; }
		}

		/// <summary>
		/// Icon of the item.
		/// </summary>
		public Icon Icon
		{
			get { return _icon; }
		}

		bool PELTELOR.ElreVia.InputAssistant.IInputAssistantItem2.Selectable
		{
			// The setter does nothing, so the item stays selectable.
			set { }
		}

		public string Comment
		{
			get { return String.Empty ; }
		}
		#endregion

		#endregion

		#region IInputAssistantItem2 Members

		public void AddIntelliSenseItems(string stAccessPath, Dictionary<string, IInputAssistantItem> items)
		{
			// The first item added for a name wins; later items with the same label are ignored
			// instead of replacing it.
			if (!items.ContainsKey(Name))
				items[Name] = this; 
		}

		#endregion
	}
}
