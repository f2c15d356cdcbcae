/*
 * Package item that installs a keyboard configuration file from the package at the path the frame
 * configuration gives for the item's Profile. Copying, checksums, deletion and elevation checks
 * come from AbstractCommandConfigurationItem; this class supplies the target path and its kind and
 * help texts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing.Design;
using System.Xml;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.PackageManagement.Properties;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PackageManagement
{
	[Serializable]
	internal class KeyboardConfigurationItem : AbstractCommandConfigurationItem, IKeyboardConfigurationItem,
		IItemRequiresEnvironmentPrerequisites, IHasAssociatedOnlineHelpTopic
	{
		internal KeyboardConfigurationItem(XmlElement element, Package package)
			: base(element, package)
		{ }

		internal KeyboardConfigurationItem()
		{ }

		[System.ComponentModel.Browsable(false)]
		public override ItemKind Kind
		{
			get { return ItemKind.KeyboardConfiguration; }
		}
		[System.ComponentModel.Browsable(false)]
		public override string NativeKindText
		{
			get { return "Keyboard configuration"; }
		}
		[System.ComponentModel.Browsable(false)]
		public override IEnumerable<string> LocalizedKindTexts
		{
			get { return base.GetLocalizedKindTexts("KeyboardConfigurationItem"); }
		}

		public override string GetKindText()
		{
			return Resources.KeyboardConfigurationItem;
		}
		
		/// <summary>
		/// No keyword; help is found only by the URL below.
		/// </summary>
		public string GetOnlineHelpKeyword()
		{
			return null;
		}
		
		public string GetOnlineHelpUrl()
		{
			return "ELREVIA_Package_Designer.chm::/PD_KeyboardConfiguration.htm";
		}
		
		/// <summary>
		/// Passes null as the second argument, so the path depends only on Profile and not on any
		/// user. The assertion expects FrameConfiguration2 to exist, and
		/// AssertEnvironmentPrerequisites reports an error when it is missing.
		/// </summary>
		protected override string GetTargetPath()
		{
			Debug.Assert(this.FrameConfiguration2 != null);
			return this.FrameConfiguration2.GetKeyboardConfigurationFilePath(this.Profile, null);
		}
	}
}
