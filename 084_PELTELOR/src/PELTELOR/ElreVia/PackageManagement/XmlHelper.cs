/*
 * Validates and reads package-description XML, turning structural and format problems into
 * XmlSchemaExceptions built from resource messages. Lookups go through GetOptionalSingleElement,
 * which finds a direct child by name and rejects duplicates; the Required variants add a
 * missing-element error. The element-based typed getters then call
 * CheckAllowedElementsNoAttributes so the value element is a leaf without attributes. Most of them
 * turn parse failures into schema errors. Optional getters fall back to a supplied default or to
 * null when the element is absent.
 */
using System;
using System.Xml;
using System.IO;
using System.Xml.Schema;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using System.Drawing;

namespace PELTELOR.ElreVia.PackageManagement
{
	internal static class XmlHelper
	{
		/// <summary>
		/// Children are checked first, so a bad child is reported before an attribute. Only the
		/// first attribute is named in the message.
		/// </summary>
		internal static void CheckAllowedElementsNoAttributes(XmlElement element, params String[] names)
		{
			XmlHelper.CheckAllowedElements(element, names);
			if (element.HasAttributes) {
				throw new XmlSchemaException(String.Format( Properties.Resources.UnknownAttribute, element.Attributes[0].Name, element.Name ));
			}
		}

		/// <summary>
		/// With names given, any direct Text child is an error, element children must be in the
		/// list, and comments, CDATA and whitespace nodes pass. With no names, element children are
		/// errors but text is allowed; this is the leaf check used for value elements. A null
		/// element throws ArgumentNullException.
		/// </summary>
		internal static void CheckAllowedElements(XmlElement element, params String[] names)
		{
			if (element == null) {
				throw new ArgumentNullException("element");
			}
			if (names.Length > 0) {
				foreach (XmlNode child in element.ChildNodes) {
					if (child.NodeType == XmlNodeType.Text) {
						throw new XmlSchemaException(String.Format( Properties.Resources.UnknownElement, child.InnerText, element.Name ));
					} else if (child.NodeType == XmlNodeType.Element && Array.IndexOf(names, child.Name) < 0) {
						throw new XmlSchemaException(String.Format( Properties.Resources.UnknownElement, child.Name, element.Name ));
					}
				}
			} else {
				foreach (XmlNode child in element.ChildNodes) {
					if (child.NodeType == XmlNodeType.Element) {
						throw new XmlSchemaException(String.Format( Properties.Resources.UnknownElement, child.Name, element.Name ));
					}
				}
			}
		}

		/// <summary>
		/// Matches on LocalName, so a prefixed attribute passes if its local part is listed, while
		/// the message shows the full Name. An empty names array rejects every attribute.
		/// </summary>
		internal static void CheckAllowedAttributes(XmlElement element, params String[] names)
		{
			if (element == null) {
				throw new ArgumentNullException("element");
			}
			foreach (XmlAttribute attribute in element.Attributes) {
				if (Array.IndexOf(names, attribute.LocalName) < 0) {
					throw new XmlSchemaException(String.Format( Properties.Resources.UnknownAttribute, attribute.Name, element.Name ));
				}
			}
		}

		/// <summary>
		/// Compares child.Name, the qualified name, and searches only direct children. Returns null
		/// when absent and throws DuplicateElement on a second match.
		/// </summary>
		internal static XmlElement GetOptionalSingleElement(XmlElement element, String stName)
		{
			if (element == null) {
				throw new ArgumentNullException("element");
			}
			XmlElement foundElement = null;
			foreach (XmlNode child in element.ChildNodes) {
				if (child.NodeType == XmlNodeType.Element && child.Name == stName) {
					if (foundElement == null) {
						foundElement = (XmlElement)child;
					} else {
						throw new XmlSchemaException(String.Format( Properties.Resources.DuplicateElement, element.Name, stName ));
					}
				}
			}
			return foundElement;
		}

		internal static XmlElement GetRequiredSingleElement(XmlElement element, String stName)
		{
			XmlElement optionalElement = XmlHelper.GetOptionalSingleElement(element, stName);
			if (optionalElement == null) {
				throw new XmlSchemaException(String.Format( Properties.Resources.MissingElement, stName, element.Name ));
			}
			return optionalElement;
		}

		/// <summary>
		/// Returns every direct child with that name in document order, or an empty array when
		/// there are none.
		/// </summary>
		internal static XmlElement[] GetOptionalMultipleElements(XmlElement element, String stName)
		{
			if (element == null) {
				throw new ArgumentNullException("element");
			}
			List<XmlElement> foundElement = new List<XmlElement>();
			foreach (XmlNode child in element.ChildNodes) {
				if (child.NodeType == XmlNodeType.Element && child.Name == stName) {
					foundElement.Add((XmlElement)child);
				}
			}
			return foundElement.ToArray();
		}

		/// <summary>
		/// Zero matches becomes a MissingElement error instead of an empty array.
		/// </summary>
		internal static XmlElement[] GetRequiredMultipleElements(XmlElement element, String stName)
		{
			XmlElement[] optionalElement = XmlHelper.GetOptionalMultipleElements(element, stName);
			if (optionalElement.Length == 0) {
				throw new XmlSchemaException(String.Format( Properties.Resources.MissingElement, stName, element.Name ));
			}
			return optionalElement;
		}

		/// <summary>
		/// Absence returns defaultGuid. Text the Guid constructor rejects becomes
		/// ElementIsNotAGuid.
		/// </summary>
		internal static Guid GetOptionalGuidElement(XmlElement element, String stName, Guid defaultGuid)
		{
			XmlElement subElement = XmlHelper.GetOptionalSingleElement(element, stName);
			if (subElement == null) {
				return defaultGuid;
			}
			XmlHelper.CheckAllowedElementsNoAttributes(subElement);
			try {
				return new Guid(subElement.InnerText);
			} catch {
				throw new XmlSchemaException(String.Format( Properties.Resources.ElementIsNotAGuid, stName ));
			}
		}

		internal static Guid GetRequiredGuidElement(XmlElement element, String stName)
		{
			XmlElement subElement = XmlHelper.GetRequiredSingleElement(element, stName);
			XmlHelper.CheckAllowedElementsNoAttributes(subElement);
			try {
				return new Guid(subElement.InnerText);
			} catch {
				throw new XmlSchemaException(String.Format( Properties.Resources.ElementIsNotAGuid, stName ));
			}
		}

		/// <summary>
		/// Int32.Parse uses the current culture. Overflow such as "2147483648" and non-numeric text
		/// both end as ElementIsNotAnInt.
		/// </summary>
		internal static int GetOptionalIntElement(XmlElement element, String name, int defaultValue)
		{
			XmlElement subElement = XmlHelper.GetOptionalSingleElement(element, name);
			if (subElement == null) {
				return defaultValue;
			}
			XmlHelper.CheckAllowedElementsNoAttributes(subElement);
			try {
				return Int32.Parse(subElement.InnerText);
			} catch {
				throw new XmlSchemaException(String.Format( Properties.Resources.ElementIsNotAnInt, name ));
			}
		}

		/// <summary>
		/// Returns null on absence instead of a default, so callers can tell a missing element from
		/// any parsed value.
		/// </summary>
		internal static int? GetOptionalIntElement(XmlElement element, String name)
		{
			XmlElement subElement = XmlHelper.GetOptionalSingleElement(element, name);
			if (subElement == null) {
				return null;
			}
			XmlHelper.CheckAllowedElementsNoAttributes(subElement);
			try {
				return Int32.Parse(subElement.InnerText);
			} catch {
				throw new XmlSchemaException(String.Format( Properties.Resources.ElementIsNotAnInt, name ));
			}
		}

		internal static int GetRequiredIntElement(XmlElement element, String name)
		{
			XmlElement subElement = XmlHelper.GetRequiredSingleElement(element, name);
			XmlHelper.CheckAllowedElementsNoAttributes(subElement);
			try {
				return Int32.Parse(subElement.InnerText);
			} catch {
				throw new XmlSchemaException(String.Format( Properties.Resources.ElementIsNotAnInt, name ));
			}
		}

		internal static Version GetOptionalVersionElement(XmlElement element, String stName, Version defaultVersion)
		{
			XmlElement subElement = XmlHelper.GetOptionalSingleElement(element, stName);
			if (subElement == null) {
				return defaultVersion;
			}
			XmlHelper.CheckAllowedElementsNoAttributes(subElement);
			try {
				return new Version(subElement.InnerText);
			} catch {
				throw new XmlSchemaException(String.Format( Properties.Resources.ElementIsNotAVersion, stName ));
			}
		}

		/// <summary>
		/// Null when absent. When present, returns the raw InnerText, an empty string for an empty
		/// element.
		/// </summary>
		internal static String GetOptionalStringElement(XmlElement element, String stName)
		{
			XmlElement subElement = XmlHelper.GetOptionalSingleElement(element, stName);
			if (subElement == null) {
				return null;
			}
			XmlHelper.CheckAllowedElementsNoAttributes(subElement);
			return subElement.InnerText;
		}

		internal static Version GetRequiredVersionElement(XmlElement element, String stName)
		{
			XmlElement subElement = XmlHelper.GetRequiredSingleElement(element, stName);
			XmlHelper.CheckAllowedElementsNoAttributes(subElement);
			try {
				return new Version(subElement.InnerText);
			} catch {
				throw new XmlSchemaException(String.Format( Properties.Resources.ElementIsNotAVersion, stName ));
			}
		}

		/// <summary>
		/// Enum.Parse accepts a case-sensitive Shortcut member name or a numeric string. Anything
		/// else becomes ElementIsNotAShortcut.
		/// </summary>
		internal static Shortcut GetRequiredShortcutElement(XmlElement element, String stName)
		{
			XmlElement subElement = XmlHelper.GetRequiredSingleElement(element, stName);
			XmlHelper.CheckAllowedElementsNoAttributes(subElement);
			try {
				return (Shortcut)Enum.Parse(typeof(Shortcut), subElement.InnerText);
			} catch {
				throw new XmlSchemaException(String.Format( Properties.Resources.ElementIsNotAShortcut, stName ));
			}
		}

		/// <summary>
		/// Boolean.Parse accepts only true or false, ignoring case.
		/// </summary>
		internal static bool GetOptionalBoolElement(XmlElement element, String stName, bool bDefault)
		{
			XmlElement subElement = XmlHelper.GetOptionalSingleElement(element, stName);
			if (subElement == null) {
				return bDefault;
			}
			XmlHelper.CheckAllowedElementsNoAttributes(subElement);
			try {
				return Boolean.Parse(subElement.InnerText);
			} catch {
				throw new XmlSchemaException(String.Format( Properties.Resources.ElementIsNotABool, stName ));
			}
		}

		internal static ILocalizedString GetRequiredLocalizedStringElement(XmlElement element, String stName, StringTable stringTable)
		{
			XmlElement subElement = XmlHelper.GetRequiredSingleElement(element, stName);
			XmlHelper.CheckAllowedElementsNoAttributes(subElement);
			return AbstractLocalizedString.Create(subElement.InnerText, stringTable);
		}

		/// <summary>
		/// Even when the element is absent, the result still goes through
		/// AbstractLocalizedString.Create, with stDefault as the text.
		/// </summary>
		internal static ILocalizedString GetOptionalLocalizedStringElement(XmlElement element, String stName, String stDefault, StringTable stringTable)
		{
			XmlElement subElement = XmlHelper.GetOptionalSingleElement(element, stName);
			if (subElement != null) {
				XmlHelper.CheckAllowedElementsNoAttributes(subElement);
				return AbstractLocalizedString.Create(subElement.InnerText, stringTable);
			}
			return AbstractLocalizedString.Create(stDefault, stringTable);
		}

		/// <summary>
		/// Absence returns defaultPath itself, which may be null.
		/// </summary>
		internal static ILocalizedPath GetOptionalLocalizedPathElement(XmlElement element, String stName, ILocalizedPath defaultPath, Package package)
		{
			XmlElement subElement = XmlHelper.GetOptionalSingleElement(element, stName);
			if (subElement != null) {
				XmlHelper.CheckAllowedElementsNoAttributes(subElement);
				return AbstractLocalizedPath.Create(subElement.InnerText, package);
			}
			return defaultPath;
		}

		/// <summary>
		/// The text is combined with stBaseDir; a rooted text is returned unchanged by
		/// Path.Combine. Errors from loading the icon are not turned into schema errors.
		/// </summary>
		internal static Icon GetOptionalIconElement(XmlElement element, String stName, Icon defaultIcon, String stBaseDir)
		{
			XmlElement subElement = XmlHelper.GetOptionalSingleElement(element, stName);
			if (subElement == null) {
				return defaultIcon;
			}
			XmlHelper.CheckAllowedElementsNoAttributes(subElement);
			return new Icon(Path.Combine(stBaseDir, subElement.InnerText));
		}

		/// <summary>
		/// Trims and lowercases before parsing, so " TRUE " is accepted. A missing attribute gives
		/// bDefault.
		/// </summary>
		internal static bool GetOptionalBooleanAttribute(XmlElement element, String stAttribute, bool bDefault)
		{
			if (element == null) {
				throw new ArgumentNullException("element");
			}
			if (!element.HasAttribute(stAttribute)) {
				return bDefault;
			}
			try {
				return Boolean.Parse(element.GetAttribute(stAttribute).Trim().ToLowerInvariant());
			} catch {
				throw new XmlSchemaException(String.Format( Properties.Resources.AttributeNotABoolean, stAttribute, element.Name ));
			}
		}

		/// <summary>
		/// Presence is checked with HasAttribute because GetAttribute returns an empty string for a
		/// missing attribute. A present but empty attribute is returned as an empty string.
		/// </summary>
		internal static String GetRequiredStringAttribute(XmlElement element, String stAttribute)
		{
			if (element == null) {
				throw new ArgumentNullException("element");
			}
			if (!element.HasAttribute(stAttribute)) {
				throw new XmlSchemaException(String.Format( Properties.Resources.MissingAttribute, stAttribute, element.Name ));
			}
			return element.GetAttribute(stAttribute);
		}

		/// <summary>
		/// A missing attribute fails first as MissingAttribute. A name the CultureInfo constructor
		/// rejects becomes AttributeIsNotACulture.
		/// </summary>
		internal static CultureInfo GetRequiredCultureInfoAttribute(XmlElement element, String stAttribute)
		{
			if (element == null) {
				throw new ArgumentNullException("element");
			}
			String stCulture = XmlHelper.GetRequiredStringAttribute(element, stAttribute);
			try {
				return new CultureInfo(stCulture);
			} catch {
				throw new XmlSchemaException(String.Format( Properties.Resources.AttributeIsNotACulture, stAttribute, element.Name ));
			}
		}

		/// <summary>
		/// The element must be a leaf with no attributes. Its text is passed to CultureInfo, and a
		/// rejected name becomes ElementIsNotACulture.
		/// </summary>
		internal static CultureInfo GetRequiredCultureInfoElement(XmlElement element, String stName)
		{
			if (element == null) {
				throw new ArgumentNullException("element");
			}
			XmlElement subElement = XmlHelper.GetRequiredSingleElement(element, stName);
			XmlHelper.CheckAllowedElementsNoAttributes(subElement);
			try {
				return new CultureInfo(subElement.InnerText);
			} catch {
				throw new XmlSchemaException(String.Format( Properties.Resources.ElementIsNotACulture, stName ));
			}
		}
	}
}
