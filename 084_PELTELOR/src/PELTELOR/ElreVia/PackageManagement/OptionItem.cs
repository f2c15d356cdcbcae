/*
 * Represents a package item that writes one value into the option storage under a
 * backslash-separated key. The constructor reads Key, Annotation and Value from the package XML.
 * It then turns the Value markup into an object by wrapping it with OptionValue.BuildObjectXml and
 * deserializing it with the archive reader. CreateTarget walks the key below a root chosen by its
 * first segment, creating missing subkeys. For the AllUsers root it also edits and saves the
 * option file of each other user returned by Common.EnumerateUsers. RequiresElevation checks write
 * access to those same files. The source and target checksums are constants that never match.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;
using System.Text;
using System.ComponentModel;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Document;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Devices;
using PELTELOR.ElreVia.Core.Dialogs;
using PELTELOR.ElreVia.Core.OnlineHelp;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;

using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PackageManagement
{
	[Serializable]
	internal class OptionItem : AbstractItem, IOptionItem2, IHasAssociatedOnlineHelpTopic
	{
		/// <summary>
		/// Backslash-separated path whose first segment picks the root and whose last segment names
		/// the value, e.g. "AllUsers\A\B\Size".
		/// </summary>
		private String _stOptionKey;
		/// <summary>
		/// Deserialized value written under the key's last segment; its type comes from the package
		/// markup.
		/// </summary>
		private object _optionValue;

		internal OptionItem(XmlElement element, Package package)
		{
			if (element == null) {
				throw new ArgumentNullException("element");
			}
			// Only Key, Value and Annotation children are accepted; attributes on the item element
			// are not checked here.
			XmlHelper.CheckAllowedElements(element, "Key", "Value", "Annotation");
			XmlElement subElement = XmlHelper.GetRequiredSingleElement(element, "Key");
			_stOptionKey = subElement.InnerText;
			_stAnnotation = XmlHelper.GetOptionalStringElement(element, "Annotation");

			XmlElement optionValue = XmlHelper.GetRequiredSingleElement(element, "Value");

			// The wrapping Single element carries the same type GUID as OptionValue's TypeGuid
			// attribute, so the reader can build an OptionValue from it.
			String stInnerXml = OptionValue.BuildObjectXml(optionValue.InnerXml);

			MemoryStream stream = new MemoryStream();
			XmlTextWriter writer = new XmlTextWriter(stream, Encoding.Unicode);			
			XmlDocument document = new XmlDocument();
			document.LoadXml(stInnerXml);			
			// First child of the Single element. LoadXml drops the whitespace-only text that
			// AppendLine leaves, so this is the first node of the Value content.
			XmlNode node = document.FirstChild.FirstChild;
			
			// The name "Value" matches the DefaultSerialization name declared on
			// OptionValue._value.
			XmlAttribute attribute = node.OwnerDocument.CreateAttribute("Name");
			attribute.Value = "Value";
			node.Attributes.Append( attribute );		 

			document.Save(writer);
			// Save leaves the stream at its end; rewinding lets the reader start from the first
			// byte.
			stream.Position = 0;
			IArchiveReader reader = APEnvironment.CreateXmlArchiveReader();			
			reader.Initialize(stream);			
			object obj = reader.Load();

			// Only the inner value is kept. The cast throws if the archive produced some other
			// type.
			_optionValue = ((OptionValue)obj).Value;
		}
		
		internal OptionItem()
		{
		}

		#region IDesignEntity Members

		[Browsable(false)]
		public override ItemKind Kind
		{
			get {
				return ItemKind.Option;
			}
		}

		[Browsable(false)]
		public override String NativeKindText
		{
			get {
				return "Option";
			}
		}

		[Browsable(false)]
		public override IEnumerable<String> LocalizedKindTexts
		{
			get {
				return GetLocalizedKindTexts("OptionItem");
			}
		}

		public override String GetKindText()
		{
			return Properties.Resources.OptionItem;
		}

		public override String GetDataText()
		{
			return _stOptionKey;
		}
		
		#endregion	
			
		#region IOptionItem Members

		[Mandatory(MandatoryCheckType.String)]
		[LocalizedDisplayName("PropertyGridOptionItemDisplayNameAttributeKey")]
		[LocalizedDescription("PropertyGridOptionItemDescriptionAttributeKey")]
		public String Key
		{
			get {
				return _stOptionKey;
			}
			set {
				_stOptionKey = value;
			}
		}

		[Mandatory(MandatoryCheckType.Null)]
		[TypeConverter(typeof(OptionValueConverter))]
		[LocalizedDisplayName("PropertyGridOptionItemDisplayNameAttributeValue")]
		[LocalizedDescription("PropertyGridOptionItemDescriptionAttributeValue")]
		public object Value
		{
			get {
				return _optionValue;
			}
			set {
				_optionValue = value;
			}
		}

		#endregion

		#region IHasParentChildRelation Members

		public bool AcceptsChild(object child)
		{
			return false;
		}

		#endregion

		#region IHasAssociatedOnlineHelpTopic Members

		public String GetOnlineHelpKeyword()
		{
			return null;
		}

		public String GetOnlineHelpUrl()
		{
			return "ELREVIA_Package_Designer.chm::/PD_Option.htm";
		}
		
		#endregion

		#region IPackageManagementItem Members

		public override String GetDataId(IPackageInstallationContext context)
		{
			return _stOptionKey;
		}

		public override String GetSourceChecksum(IPackageInstallationContext context)
		{
			return "1";
		}

		/// <summary>
		/// "0" never equals the source checksum "1", so the comparison always reports a difference.
		/// </summary>
		public override String GetTargetChecksum(IPackageInstallationContext context)
		{
			return "0";
		}

		public override void CreateTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{							
			// For "AllUsers\A\B\Size": root AllUsers, subkeys A then B, value name Size.
			String[] segments = _stOptionKey.Split("\\".ToCharArray());		 			
			String stOptionRootKey = segments[0];
			OptionRoot optionRoot;
			// AllUsers maps to CommonAppData. Any other first segment must be an OptionRoot name,
			// or Enum.Parse throws before anything is written.
			if (stOptionRootKey == "AllUsers") {
				optionRoot = OptionRoot.CommonAppData;
			} else {								
				optionRoot = (OptionRoot)Enum.Parse( typeof(OptionRoot), stOptionRootKey);				
			}

			// set options for local user
			IOptionKey optionKey = GetOptionRootKey(optionRoot);
			IOptionKey current = optionKey;
			
			// A key with only one segment names no value, so nothing is written for it.
			if (segments.Length > 1) {
				// Segments between the root and the last one are opened if present, otherwise
				// created.
				for (int i = 1; i < (segments.Length - 1); i++) {					
					if (current.HasSubKey(segments[i])) {					
						current = current.OpenSubKey(segments[i]);				
					} else {				
						current = current.CreateSubKey(segments[i]);				
					}				
				}
				
				current[segments[segments.Length - 1]] = _optionValue;		
			}

			// Only AllUsers keys are copied into other users' files; the current user's name is
			// taken out of the list.
			if (stOptionRootKey == "AllUsers") {
				// set options for other users				
				List<String> allUsers = new List<String>();
				allUsers.AddRange(Common.EnumerateUsers());
				allUsers.Remove(Environment.UserName);

				foreach (String stUser in allUsers) {
					// Each user has its own try block. A failure is logged through a
					// PackageInstallationContext when the context is one, and the loop continues
					// with the next user.
					try {
						optionKey = GetUserOptionsRootKey(stUser);						
						// Users with no existing option file are skipped.
						if (optionKey == null) {							
							continue;						
						}
						
						current = optionKey;						
						if (segments.Length > 1) {							
							for (int i = 1; i < (segments.Length - 1); i++) {								
								if (current.HasSubKey(segments[i])) {									
									current = current.OpenSubKey(segments[i]);								
								} else {									
									current = current.CreateSubKey(segments[i]);								
								}							
							}							
							
							current[segments[segments.Length - 1]] = _optionValue;							
									
							// The modified tree loaded from this user's file is written back to
							// that same file.
							SetUserOptionsRootKey(stUser, optionKey);						
						}
					} catch (Exception exc) {						
						PackageInstallationContext packageInstallationContext = context as PackageInstallationContext;						
						if (packageInstallationContext != null) {							
							packageInstallationContext.ReportLogHandledItemException(GetKindText(), exc);						
						}					
					}				
				}			
			}

			bNeedRestart = false;
		}	

		public override void OverwriteTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			CreateTarget(context, out bNeedRestart);
		}

		public override void DeleteTarget(IPackageInstallationContext context, out bool bNeedRestart)
		{
			bNeedRestart = false;
		}

		private IOptionKey GetOptionRootKey(OptionRoot root)
		{
			return ((IOptionStorage)APEnvironment.OptionStorage).GetRootKey(root); 		
		}

		/// <summary>
		/// Loads a user's whole option tree from their option file. Returns null when the engine
		/// gives no path, an empty path, or a path to a file that does not exist. The finally block
		/// closes the stream even if Load throws.
		/// </summary>
		private IOptionKey GetUserOptionsRootKey(String stUser)
		{			
			String stFile = ((IEngine7)APEnvironment.Engine).GetUserOptionFilePath(stUser);
			
			if (stFile != null && stFile != String.Empty && AuthFile.Exists(stFile)) {				
				AuthFileStream stream = null;
				try {					
					stream = new AuthFileStream(stFile, FileMode.Open);					
					return APEnvironment.OptionStorage.Load(stream);				
				} finally {					
					if (stream != null) {						
						stream.Close();					
					}				
				}			
			} else {				
				return null;			
			}		
		}

		/// <summary>
		/// Rewrites the user's option file with the given tree, but only when that file already
		/// exists; FileMode.Create truncates it first.
		/// </summary>
		private void SetUserOptionsRootKey(String stUser, IOptionKey optionKey)
		{			
			String stFile = ((IEngine7)APEnvironment.Engine).GetUserOptionFilePath(stUser);			
			if (stFile != null && stFile != String.Empty && AuthFile.Exists(stFile)) {
				AuthFileStream stream = null;				
				try {					
					stream = new AuthFileStream(stFile, FileMode.Create);					
					APEnvironment.OptionStorage.Save(optionKey, stream);				
				} finally {					
					if (stream != null) {						
						stream.Flush();						
						stream.Close();					
					}				
				}			
			}		
		}

		/// <summary>
		/// Asks for elevation only for AllUsers keys, and only when another user's option file path
		/// is non-null and Common.WriteAccess denies writing to it. The current user is excluded,
		/// as in CreateTarget.
		/// </summary>
		public override bool RequiresElevation(IPackageInstallationContext context)
		{			
			String stRootKey = _stOptionKey.Split("\\".ToCharArray())[0];			
			if (stRootKey == "AllUsers") {				
				List<String> allUsers = new List<String>();				
				allUsers.AddRange(Common.EnumerateUsers());				
				allUsers.Remove(Environment.UserName);				
				foreach (String stUser in allUsers) {					
					String stFile = ((IEngine7)APEnvironment.Engine).GetUserOptionFilePath(stUser);					
					if (stFile != null) {						
						if (!Common.WriteAccess(stFile)) {							
							return true;						
						}					
					}				
				}			
			}			
			return false;		
		}

		protected override bool NeedOptionProtection(IPackageInstallationContext context)
		{
			return true;
		}
		#endregion
	}
}
