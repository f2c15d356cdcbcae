/*
 * Models the structured menu path used as InsertionPath2: an ordered list of popups, outermost
 * first, each with a localized name and a position among its siblings. Each class can be built
 * from package XML, which is checked against the allowed child elements, or created empty for the
 * property grid. InsertionPath also replaces its Popups property descriptor so the designer's
 * array editor can edit the list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Xml;
using System.Xml.Schema;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.PackageManagement
{
	[Serializable]
	internal class InsertionPath : AbstractCustomTypeDescriptor, IInsertionPath
	{
		/// <summary>
		/// Each Popup child becomes a Popup in document order, which is the nesting order from the
		/// top-level menu down.
		/// </summary>
		public InsertionPath(XmlElement element, Package package)
		{
			if (element == null)
				throw new ArgumentNullException("element");

			XmlHelper.CheckAllowedElementsNoAttributes(element, "Popup");

			XmlElement[] xmlPopups = XmlHelper.GetRequiredMultipleElements(element, "Popup");
			this.Popups = Array.ConvertAll<XmlElement, IPopup>(xmlPopups,
				delegate(XmlElement popupElement)
				{
					return new Popup(popupElement, package);
				}
			);
		}

		/// <summary>
		/// Starts with a single empty popup, so a new path has one entry to fill in.
		/// </summary>
		public InsertionPath()
		{
			Popup popup = new Popup();
			List<IPopup> l = new List<IPopup>();
			l.Add(popup);
 			_popups = l.ToArray();
		}

		[Browsable(true)]
		[Mandatory(MandatoryCheckType.Enumeration)]
		[LocalizedDisplayName("PropertyGridInsertionPathDisplayNameAttributePopups")]
		[LocalizedDescription("PropertyGridInsertionPathDescriptionAttributePopups")]
		[RefreshProperties(RefreshProperties.All)]
		public IPopup[] Popups
		{
			get
			{
				return _popups;
			}
			set
			{
				_popups = value;
			}
		}

		#region Overridden AbstractCustomTypeDescriptor methods
		/// <summary>
		/// Replaces the Popups descriptor with one typed as the concrete Popup[], using an
		/// ArrayEditor and CustomArrayConverter. This lets the editor work with Popup, which it can
		/// instantiate, rather than the IPopup interface. Every other property passes through
		/// unchanged.
		/// </summary>
		protected override PropertyDescriptorCollection GetCustomProperties(Attribute[] attributes)
		{
			PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(this, attributes, true);
			PropertyDescriptorCollection customProperties = new PropertyDescriptorCollection(new PropertyDescriptor[0]);

			foreach (PropertyDescriptor propertyDescriptor in properties)
			{
				if (propertyDescriptor.Name == "Popups")
					customProperties.Add(new CustomPropertyDescriptor(propertyDescriptor, typeof(Popup[]), new ArrayEditor(typeof(Popup[])), new CustomArrayConverter()));
				else
					customProperties.Add(propertyDescriptor);
			}

			return customProperties;
		}
		#endregion

		#region Fields
		private IPopup[] _popups;
		#endregion
	}

	[Serializable]
	[Browsable(true)]
	[TypeConverter(typeof(PopupConverter))]
	[Editor(typeof(PopupEditor), typeof(UITypeEditor))]
	internal class Popup : IPopup
	{
		/// <summary>
		/// Name and InsertionPosition are both required; the name is resolved through the package
		/// string table.
		/// </summary>
		public Popup(XmlElement element, Package package)
		{
			if (element == null)
				throw new ArgumentNullException("element");
			if (package == null)
				throw new ArgumentNullException("package");

			XmlHelper.CheckAllowedElementsNoAttributes(element, "Name", "InsertionPosition");

			_lstName = XmlHelper.GetRequiredLocalizedStringElement(element, "Name", package.StringTable);
			XmlElement xmlInsertionPosition = XmlHelper.GetRequiredSingleElement(element, "InsertionPosition");
			_insertionPosition = new PopupInsertionPosition(xmlInsertionPosition, package);
		}

		public Popup(ILocalizedString name, IPopupInsertionPosition insertPosition)
		{
			_lstName = name;
			_insertionPosition = insertPosition;
		}

		/// <summary>
		/// Leaves the name and position null for the designer to fill in.
		/// </summary>
		public Popup()
		{
		}

		[Browsable(true)]
		[TypeConverter(typeof(LocalizedStringConverter))]
		[Mandatory(MandatoryCheckType.String)]
		[LocalizedDisplayName("PropertyGridPopupDisplayNameAttributeName")]
		[LocalizedDescription("PropertyGridPopupDescriptionAttributeName")]
		public ILocalizedString Name
		{
			get
			{
				return _lstName;
			}
			set
			{
				_lstName = value;
			}
		}

		[Browsable(true)]
		[TypeConverter(typeof(PopupInsertionPositionConverter))]
		[Mandatory(MandatoryCheckType.Null)]
		[LocalizedDisplayName("PropertyGridPopupDisplayNameAttributeInsertionPosition")]
		[LocalizedDescription("PropertyGridPopupDescriptionAttributeInsertionPosition")]
		public IPopupInsertionPosition InsertionPosition
		{
			get
			{
				return _insertionPosition;
			}
			set
			{
				_insertionPosition = value;
			}
		}

		/// <summary>
		/// Shows the localized name, falling back to an empty string when the name or its localized
		/// text is null.
		/// </summary>
		public override string ToString()
		{
			if (Name == null)
				return string.Empty;

			if (Name.LocalizedString == null)
				return string.Empty;

			return Name.LocalizedString;
		}

		#region Fields
		private ILocalizedString _lstName;
		private IPopupInsertionPosition _insertionPosition;
		#endregion
	}

	[Serializable]
	internal class PopupInsertionPosition : IPopupInsertionPosition
	{
		#region Constructors
		/// <summary>
		/// The Where text must be exactly First, Last, Before or After; anything else raises
		/// XmlSchemaException. First and Last allow no other child elements. Before and After take
		/// an optional Command GUID, and PopupName is required only when that GUID is absent or
		/// empty. When both are present, the PopupName element is not read.
		/// </summary>
		internal PopupInsertionPosition(XmlElement element, Package package)
		{
			if (element == null)
				throw new ArgumentNullException("element");
			if (package == null)
				throw new ArgumentNullException("package");

			XmlElement xmlWhere = XmlHelper.GetRequiredSingleElement(element, "Where");
			XmlHelper.CheckAllowedElementsNoAttributes(xmlWhere);

			String st = xmlWhere.InnerText;
			switch (st)
			{
				case "First":
					_eWhere = Where.First;
					XmlHelper.CheckAllowedElementsNoAttributes(element, "Where");
					break;
				case "Last":
					_eWhere = Where.Last;
					XmlHelper.CheckAllowedElementsNoAttributes(element, "Where");
					break;
				case "Before":
					_eWhere = Where.Before;
					_commandGuid = XmlHelper.GetOptionalGuidElement(element, "Command", System.Guid.Empty);
					if (_commandGuid == System.Guid.Empty)
						_lstPopupName = XmlHelper.GetRequiredLocalizedStringElement(element, "PopupName", package.StringTable);
					XmlHelper.CheckAllowedElementsNoAttributes(element, "Where", "Command", "PopupName");
					break;
				case "After":
					_eWhere = Where.After;
					_commandGuid = XmlHelper.GetOptionalGuidElement(element, "Command", System.Guid.Empty);
					if (_commandGuid == System.Guid.Empty)
						_lstPopupName = XmlHelper.GetRequiredLocalizedStringElement(element, "PopupName", package.StringTable);
					XmlHelper.CheckAllowedElementsNoAttributes(element, "Where", "Command", "PopupName");
					break;
				default:
					throw new XmlSchemaException(string.Format(Properties.Resources.UnknownValue, st, element.Name));
			}
		}

		/// <summary>
		/// Builds a position in code; the combination of values is not checked.
		/// </summary>
		internal PopupInsertionPosition(Where where, Guid commandGuid, ILocalizedString popupName)
		{
			_eWhere = where;
			_commandGuid = commandGuid;
			_lstPopupName = popupName;
		}

		/// <summary>
		/// Leaves Where at the enum's default value, with an empty GUID and no popup name.
		/// </summary>
		internal PopupInsertionPosition()
		{
		}
		#endregion

		#region Public properties
		/// <summary>
		/// Where and CommandGuid are read-only, so a popup's position is changed by assigning a new
		/// position object.
		/// </summary>
		[LocalizedDisplayName("PropertyGridPopupInsertionPositionDisplayNameAttributeWhere")]
		[LocalizedDescription("PropertyGridPopupInsertionPositionDescriptionAttributeWhere")]
		public Where Where
		{
			get
			{
				return _eWhere;
			}
		}

		[LocalizedDisplayName("PropertyGridPopupInsertionPositionDisplayNameAttributeCommand")]
		[LocalizedDescription("PropertyGridPopupInsertionPositionDescriptionAttributeCommand")]
		public Guid CommandGuid
		{
			get
			{
				return _commandGuid;
			}
		}

		[Browsable(true)]
		[TypeConverter(typeof(LocalizedStringConverter))]
		public ILocalizedString PopupName
		{
			get
			{
				return _lstPopupName;
			}
		}
		#endregion

		#region Fields
		private Where _eWhere;
		private Guid _commandGuid;
		private ILocalizedString _lstPopupName;
		#endregion
	}
}
