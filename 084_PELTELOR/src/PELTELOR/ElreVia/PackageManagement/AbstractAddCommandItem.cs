/*
 * Holds the settings shared by items that add a command to a frame configuration: the command
 * GUID, where to insert it (a localized path string or, in subclasses that opt in, a structured
 * InsertionPath2), its position among sibling entries and whether a separator goes before it. The
 * XML constructor validates and reads these from a package element, and the parameterless
 * constructor gives defaults for the property grid. GetDataId and GetCallDataValues key each
 * install call by command, target profile and user value, and GetSourceChecksum supplies a
 * constant that a subclass's target checksum is compared with.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.ComponentModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.PackageManagement
{
	[Serializable]
	internal abstract class AbstractAddCommandItem : AbstractFrameConfigurationItem, IAddCommandItem
	{
		#region Constructors
		/// <summary>
		/// Unknown child elements are rejected before any value is read. When
		/// bSupportsInsertionPath2 is true and an InsertionPath2 element is present, the
		/// InsertionPath string is not read; otherwise InsertionPath is required. Only one of
		/// _insertionPath2 and _lstInsertionPath is set here.
		/// </summary>
		protected AbstractAddCommandItem(XmlElement element, bool bSupportsInsertionPath2, Package package)
		{
			if (element == null)
				throw new ArgumentNullException("element");
			if (package == null)
				throw new ArgumentNullException("package");
			if (bSupportsInsertionPath2)
				XmlHelper.CheckAllowedElementsNoAttributes(element, "Command", "InsertionPath", "InsertionPath2", "InsertionPosition", "BeginGroup", "Annotation");
			else
				XmlHelper.CheckAllowedElementsNoAttributes(element, "Command", "InsertionPath", "InsertionPosition", "BeginGroup", "Annotation");

			_commandGuid = XmlHelper.GetRequiredGuidElement(element, "Command");
			if (bSupportsInsertionPath2)
			{
				XmlElement xmlInsertionPath2 = XmlHelper.GetOptionalSingleElement(element, "InsertionPath2");
				if (xmlInsertionPath2 != null)
					_insertionPath2 = new InsertionPath(xmlInsertionPath2, package);
				else
					_lstInsertionPath = XmlHelper.GetRequiredLocalizedStringElement(element, "InsertionPath", package.StringTable);
			}
			else
				_lstInsertionPath = XmlHelper.GetRequiredLocalizedStringElement(element, "InsertionPath", package.StringTable);

			// InsertionPosition is required and may only contain Where and Command children; their
			// values are parsed by CommandInsertionPosition.
			XmlElement xmlInsertionPosition = XmlHelper.GetRequiredSingleElement(element, "InsertionPosition");
			XmlHelper.CheckAllowedElementsNoAttributes(xmlInsertionPosition, "Where", "Command");
			_insertionPosition = new CommandInsertionPosition(xmlInsertionPosition);

			_stAnnotation = XmlHelper.GetOptionalStringElement(element, "Annotation");
			// BeginGroup defaults to false when absent.
			_bBeginGroup = XmlHelper.GetOptionalBoolElement(element, "BeginGroup", false);
		}

		/// <summary>
		/// Leaves the command GUID empty and sets no insertion path; the position defaults to the
		/// end of the target menu with no reference command.
		/// </summary>
		protected AbstractAddCommandItem()
		{
			_insertionPosition = new CommandInsertionPosition(Where.Last, System.Guid.Empty);
		}
		#endregion

		#region Public properties
		[Browsable(true)]
		[Mandatory(MandatoryCheckType.Guid)]
		[TypeConverter(typeof(GuidConverter))]
		[LocalizedDisplayName("PropertyGridAbstractAddCommandItemDisplayNameAttributeCommand")]
		[LocalizedDescription("PropertyGridAbstractAddCommandItemDescriptionAttributeCommand")]
		public Guid CommandGuid
		{
			get
			{
				return _commandGuid;
			}
			set
			{
				_commandGuid = value;
			}
		}

		[Browsable(true)]
		[TypeConverter(typeof(LocalizedStringConverter))]
		[Mandatory(MandatoryCheckType.String)]
		[LocalizedDisplayName("PropertyGridAbstractAddCommandItemDisplayNameAttributeInsertionPath")]
		[LocalizedDescription("PropertyGridAbstractAddCommandItemDescriptionAttributeInsertionPath")]
		public virtual ILocalizedString InsertionPath
		{
			get
			{
				return _lstInsertionPath;
			}
			set
			{
				_lstInsertionPath = value;
			}
		}

		[Browsable(true)]
		[TypeConverter(typeof(CommandInsertionPositionConverter))]
		[Mandatory(MandatoryCheckType.Null)]
		[LocalizedDisplayName("PropertyGridAbstractAddCommandItemDisplayNameAttributeInsertionPosition")]
		[LocalizedDescription("PropertyGridAbstractAddCommandItemDescriptionAttributeInsertionPosition")]
		public virtual ICommandInsertionPosition InsertionPosition
		{
			get
			{
				return _insertionPosition;
			}
			set
			{
				// The cast means only CommandInsertionPosition instances can be assigned; any
				// other ICommandInsertionPosition implementation throws InvalidCastException.
				_insertionPosition = (CommandInsertionPosition)value;
			}
		}

		[Browsable(true)]
		[LocalizedDisplayName("PropertyGridAbstractAddCommandItemDisplayNameAttributeBeginGroup")]
		[LocalizedDescription("PropertyGridAbstractAddCommandItemDescriptionAttributeBeginGroup")]
		public bool BeginGroup
		{
			get
			{
				return _bBeginGroup;
			}
			set
			{
				_bBeginGroup = value;
			}
		}
		#endregion

		#region IItem Members
		public override string GetDataText()
		{
			return _commandGuid.ToString();
		}
		#endregion

		#region IItem Members
		public override bool AcceptsChild(object child)
		{
			return false;
		}
		#endregion

		#region IItemRequiresTargetProfile Members
		/// <summary>
		/// Combines command, target profile and call data value, so the same command handled for
		/// two users yields two distinct ids.
		/// </summary>
		public override string GetDataId(IPackageInstallationContext context)
		{
			return string.Format("Command={0};Profile={1};User={2}", CommandGuid.ToString(), context.CurrentTargetProfile, context.CurrentCallDataValue);
		}
		#endregion

		#region IItemRequiresTargetChecksum Members
		/// <summary>
		/// Constant value; it equals the "1" that AddMenuCommandItem.GetTargetChecksum returns when
		/// the command is already present.
		/// </summary>
		public override string GetSourceChecksum(IPackageInstallationContext context)
		{
			return "1";
		}
		#endregion

		#region IItemRequiresMultipleCalls Members
		/// <summary>
		/// Returns one entry per enumerated user plus a trailing null. With users a and b the
		/// result is [a, b, null], so the item is processed three times, the last time with a null
		/// call data value.
		/// </summary>
		public string[] GetCallDataValues()
		{
			string[] users = Common.EnumerateUsers();
			Array.Resize<string>(ref users, users.Length + 1);
			users[users.Length-1] = null;
			return users;
		}
		#endregion

		#region Fields
		private Guid _commandGuid;
		private ILocalizedString _lstInsertionPath;
		protected IInsertionPath _insertionPath2;
		private CommandInsertionPosition _insertionPosition;
		private bool _bBeginGroup;
		#endregion
	}
}
