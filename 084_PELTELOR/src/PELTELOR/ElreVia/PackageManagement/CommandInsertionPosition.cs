/*
 * Holds where a new command goes among existing items: first, last, or before or after a reference
 * command given by GUID. The XML constructor reads the Where text and, only for Before and After,
 * a required Command element. The set of allowed child elements depends on the Where value.
 * Toolbar insertion code reads Where and CommandGuid to work out the insertion index.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Xml;
using System.Xml.Schema;
using PELTELOR.ElreVia.PackageManagement.Properties;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PackageManagement
{
	[Serializable]
	public class CommandInsertionPosition : ICommandInsertionPosition
	{
		private Where _where;
		private Guid _commandGuid;
		
		internal CommandInsertionPosition(XmlElement element)
		{
			if(element == null) {
				throw new ArgumentNullException("element");
			}
			XmlElement whereElement = XmlHelper.GetRequiredSingleElement(element, "Where");
			XmlHelper.CheckAllowedElementsNoAttributes(whereElement, new string[]{});
			string whereText = whereElement.InnerText;
			// Matching is exact and case sensitive, so "first" throws XmlSchemaException naming
			// the value and the element. First and Last reject a Command element and leave the
			// GUID as Guid.Empty.
			switch (whereText) {
				case "First":
					this._where = Where.First;
					XmlHelper.CheckAllowedElementsNoAttributes(element, new string[]{"Where"});
					break;
				case "Last":
					this._where = Where.Last;
					XmlHelper.CheckAllowedElementsNoAttributes(element, new string[]{"Where"});
					break;
				case "Before":
					this._where = Where.Before;
					this._commandGuid = XmlHelper.GetRequiredGuidElement(element, "Command");
					XmlHelper.CheckAllowedElementsNoAttributes(element, new string[]{"Where", "Command"});
					break;
				case "After":
					this._where = Where.After;
					this._commandGuid = XmlHelper.GetRequiredGuidElement(element, "Command");
					XmlHelper.CheckAllowedElementsNoAttributes(element, new string[]{"Where", "Command"});
					break;
				default:
					throw new XmlSchemaException(string.Format(Resources.UnknownValue, whereText, element.Name));
			}
		}

		/// <summary>
		/// No check is made here, so a GUID can be stored together with First or Last.
		/// </summary>
		internal CommandInsertionPosition(Where where, Guid commandguid)
		{
			this._where = where;
			this._commandGuid = commandguid;
		}
		
		[Browsable(true)]
		[LocalizedDisplayNameAttribute("PropertyGridCommandInsertionPositionDisplayNameAttributeWhere")]
		[LocalizedDescriptionAttribute("PropertyGridCommandInsertionPositionDescriptionAttributeWhere")]
		public Where Where
		{
			get 
			{
				return this._where;
			}
			set 
			{
				this._where = value;
			}
		}

		/// <summary>
		/// Only used when Where is Before or After.
		/// </summary>
		[Browsable(true)]
		[TypeConverter(typeof(GuidConverter))]
		[Editor(typeof(InsertionPositionEditor), typeof(UITypeEditor))]
		[LocalizedDisplayNameAttribute("PropertyGridCommandInsertionPositionDisplayNameAttributeCommand")]
		[LocalizedDescriptionAttribute("PropertyGridCommandInsertionPositionDescriptionAttributeCommand")]
		public Guid CommandGuid
		{
			get 
			{
				return this._commandGuid;
			}
			set 
			{
				this._commandGuid = value;
			}
		}
	}
}
