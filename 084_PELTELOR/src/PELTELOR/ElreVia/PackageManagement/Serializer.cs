/*
 * Writes a package to an indented UTF-8 XML file named package.manifest in the package's base
 * directory, by reflecting over the public, browsable instance properties of the package, its
 * components and their parts. CreatePackageManifest starts each run and resets the static icon
 * counter and base directory that WriteObject reads when it saves icons, so WriteObject depends on
 * being reached from inside that call. WriteObject recurses through WriteClass and
 * CreateComponents and decides, property by property, between an XML attribute, a text element, a
 * nested element or nothing. That choice is driven by the property's type and by the two attribute
 * classes declared here. The string and file tables are written first, into one shared Strings
 * section.
 */
using System;
using System.Linq;
using System.Text;
using System.Reflection;
using System.Xml;
using System.ComponentModel;
using System.IO;
using PELTELOR.ElreVia.Utilities;
using System.Globalization;
using System.Drawing;


namespace PELTELOR.ElreVia.PackageManagement
{
    /// <summary>
    /// Read by WriteObject only when a property carries exactly one instance. Position Attribute
    /// writes the value's ToString as an XML attribute on the current element; Explicit writes
    /// nothing at all for the property.
    /// </summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.Property)]
    public class SerializationInformation : Attribute
    {
        private SerializationType _position;
        public SerializationInformation(SerializationType position)
        {
            _position = position;
        }

        public SerializationType Position
        {
            get { return _position; }
        }
    }

    /// <summary>
    /// Supplies the XML tag name in place of the property name, through GetXMLTagString, and only
    /// when exactly one instance is found. On an array property the same tag is used for every
    /// element.
    /// </summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.Property)]
    public class SerializeAs: Attribute
    {
        private string _stSerializationText;
        public SerializeAs(string stSerializationText)
        {
            _stSerializationText = stSerializationText;
        }

        public string SerializationText
        {
            get { return _stSerializationText; }
        }
    }


    static class Serializer
    {

        /// <summary>
        /// Shared by all runs: both are set at the start of CreatePackageManifest and read by
        /// WriteObject, so two manifests written at once would share one counter and one base
        /// directory.
        /// </summary>
        private static int _nIconCounter = 0;
        private static string _stBaseDirectory = null;

        /// <summary>
        /// Sections are written in the order Strings, General, TargetDirectoryDefinitions,
        /// Components, all inside a Package root. The counter reset makes icon file names restart
        /// at 1 for each manifest. The writer is closed inside the using block, so its buffered
        /// output is flushed before the file stream is disposed.
        /// </summary>
        internal static void CreatePackageManifest(Package package)
        {
            _nIconCounter = 0;
            _stBaseDirectory = package.BaseDirectory;
            using (AuthFileStream fs = AuthFile.OpenWrite(Path.Combine(package.BaseDirectory, "package.manifest")))
            {
                XmlTextWriter writer = new XmlTextWriter(fs, Encoding.UTF8);
                writer.Formatting = Formatting.Indented;
                writer.WriteStartDocument(true);
                writer.WriteStartElement("Package");
                CreateTable(package.StringTable, package.FileTable, writer);
                CreateGeneral(package, writer);
                CreateTargetDirectoryDefitions(package.GetTargetDirectoryDefinitions(), writer);
                writer.WriteStartElement("Components");
                CreateComponents(package.Components, writer);
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.Close();
            }
        }

        /// <summary>
        /// A null or empty array writes nothing; otherwise components are written in array order.
        /// This is also the recursion point for ChildComponents.
        /// </summary>
        private static void CreateComponents(IComponent[] components, XmlTextWriter writer)
        {
            if (null == components || 0 >= components.Length)
                return;
            for (int i = 0; i < components.Length; i++)
            {
                CreateComponent(components[i], writer);
            }
        }

        /// <summary>
        /// Each component is cast to the concrete Component class for its requirements, profile
        /// list, children and post-install actions, so any other IComponent implementation fails
        /// with an InvalidCastException there. Item, dependency and action element names come from
        /// the runtime class names.
        /// </summary>
        private static void CreateComponent(IComponent component, XmlTextWriter writer)
        {
            writer.WriteStartElement("Component");
            writer.WriteStartElement("General");
            WriteObject(writer, component);
            writer.WriteEndElement();
            #region write items

            if (null != component.Items && 0 < component.Items.Length)
            {
                writer.WriteStartElement("Items");
                for (int i = 0; i < component.Items.Length; i++)
                {
                    IItem item = component.Items[i];
                    // Replace removes every occurrence of the text, not just a suffix: a class
                    // FileItem gives <File>, and a class named ItemListItem would give <List>.
                    string stItemClassName = item.GetType().Name.Replace("Item", "");

                    writer.WriteStartElement(stItemClassName);
                    WriteObject(writer, item);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            #endregion

            #region write dependencies

            if (null != component.Dependencies && 0 < component.Dependencies.Length)
            {
                writer.WriteStartElement("Dependencies");
                for (int i = 0; i < component.Dependencies.Length; i++)
                {
                    IDependency dependency = component.Dependencies[i];
                    string stDependencyClassName = dependency.GetType().Name.Replace("Dependency", "");
                    writer.WriteStartElement(stDependencyClassName);
                    WriteObject(writer, dependency);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            #endregion

            //Requirements
            if (null != ((Component)component).RequiredComponentIds && 0 < ((Component)component).RequiredComponentIds.Length)
            {
                // Each required id becomes a ComponentId text element, written through
                // WriteElement like any other text value.
                writer.WriteStartElement("RequiredComponents");
                for (int i = 0; i < ((Component)component).RequiredComponentIds.Length; i++)
                {
                    WriteElement(writer, "ComponentId", ((Component)component).RequiredComponentIds[i]);
                }
                writer.WriteEndElement();
            }

            // The element is named after the ProfileSelectionList type, so renaming that class
            // changes the XML tag.
            if (null != ((Component)component).ProfileSelectionList)
            {
                writer.WriteStartElement(typeof(ProfileSelectionList).Name);
                WriteObject(writer, ((Component)component).ProfileSelectionList);
                writer.WriteEndElement();
            }


            #region write Sub components

            // Children are written recursively with the same layout, nested inside a
            // ChildComponents element.
            if (null != ((Component)component).ChildComponents && 0 < ((Component)component).ChildComponents.Length)
            {
                writer.WriteStartElement("ChildComponents");
                CreateComponents(((Component)component).ChildComponents, writer);
                writer.WriteEndElement();
            }
            #endregion


            #region write Post Install Actions

            //Post Install Actions
            if (null != ((Component)component).PostInstallActions)
            {
                // Unlike Items and Dependencies, this wrapper is written whenever the array is
                // non-null, so an empty array yields an empty PostInstallActions element.
                writer.WriteStartElement("PostInstallActions");
                for (int j = 0; j < ((Component)component).PostInstallActions.Length; j++)
                {
                    IPostInstallAction action = ((Component)component).PostInstallActions[j];
                    string stFileReferenceClassName = action.GetType().Name.Replace("PostInstallAction", "");
                    writer.WriteStartElement(stFileReferenceClassName);
                    WriteObject(writer, action);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            #endregion
            writer.WriteEndElement();
        }


        /// <summary>
        /// The container element is always written, so a null or empty array still produces an
        /// empty TargetDirectoryDefinitions element.
        /// </summary>
        private static void CreateTargetDirectoryDefitions(ITargetDirectoryDefinition[] TargetDirectoryDefinitions, XmlTextWriter writer)
        {
            writer.WriteStartElement("TargetDirectoryDefinitions");
            if (TargetDirectoryDefinitions != null && TargetDirectoryDefinitions.Length > 0)
            {
                for (int i = 0; i < TargetDirectoryDefinitions.Length; i++)
                {
                    writer.WriteStartElement("TargetDirectoryDefinition");
                    WriteObject(writer, TargetDirectoryDefinitions[i]);
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
        }


        /// <summary>
        /// Falls back to the given name unless exactly one SerializeAs was found, e.g. a property
        /// Title tagged SerializeAs("Caption") gives &lt;Caption&gt;, while an untagged one gives
        /// &lt;Title&gt;.
        /// </summary>
        private static string GetXMLTagString(Object[] serializationText, string stElementString)
        {
            string stXMLTagString = stElementString;
            if (serializationText != null && serializationText.Length == 1)
                stXMLTagString = ((SerializeAs)serializationText[0]).SerializationText;

            return stXMLTagString;
        }

        /// <summary>
        /// Past the string case obj must not be null, because its type is read by reflection. A
        /// string is written as the current element's text and nothing else. Any other object has
        /// each public, browsable instance property routed by the checks below, in the order
        /// reflection returns them.
        /// </summary>
        private static void WriteObject(XmlTextWriter writer, object obj)
        {
            // Compares type names rather than types, so any type whose short name is String takes
            // this path.
            if (obj != null && obj.GetType().Name == typeof(string).Name) //string
            {
                writer.WriteValue((string)obj);
                return;
            }
            else if (obj is IPathBasedItem)
            {
                // Before its properties are written, a path-based item is checked against the
                // package path the designer presenter reports; when the two differ, the file is
                // copied there through CreateFilePath. Any exception is swallowed and
                // serialization goes on with the item as it is.
                try
                {
                    string stPath = Manager.PackageDesignerViewPresenter.GetPackagePath(obj);

                    if (!String.IsNullOrEmpty(stPath) && !PathHandler.IsEqual(((IPathBasedItem)obj).Path.ExtractedLocalPath, stPath))
                    {
                        Manager.PackageDesignerViewPresenter.CreateFilePath(obj, PathHandler.GetSourcePath(stPath), null, PackageDesignerFileOptions.Copy);
                    }
                }
                catch { }
            }


            #region Write values
            // Properties marked Browsable(false) are dropped here and never reach the manifest.
            PropertyInfo[] properties = obj.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(
                                                                                    pr => IsBrowsable(pr)).ToArray();

            foreach (PropertyInfo property in properties)
            {
                Object[] attributes = property.GetCustomAttributes(typeof(SerializationInformation), true);

                Object[] serializationText = property.GetCustomAttributes(typeof(SerializeAs), true);

                object value = property.GetValue(obj, null);

                // This property on a Package is never written to the XML; a true value instead
                // creates an empty marker file named 64BitCompatible in the base directory. A null
                // value is read as "False", e.g. null or false creates no file, and a parse
                // failure is ignored.
                if (property.Name.Equals("Is64BitCompatible") && obj is Package)
                {
                    try
                    {
                        string bitIsCompatible = (value != null) ? value.ToString() : null;
                        if (bitIsCompatible == null)
                            bitIsCompatible = "False";
                        bool bIs64BitCompatible = System.Boolean.Parse(bitIsCompatible);
                        if (bIs64BitCompatible)
                        {
                            using (Stream ss = AuthFile.Create(Path.Combine(((Package)obj).BaseDirectory, "64BitCompatible"))) { }
                        }

                    }
                    catch
                    { }

                }
                else
                    if (attributes != null && attributes.Length == 1) //Attribute
                    {
                        // value.ToString needs a non-null value here. XmlWriter accepts an
                        // attribute only while the start tag is still open, so an attribute
                        // property must come before any property that has already written child
                        // content into the same element.
                        if (((SerializationInformation)attributes[0]).Position == SerializationType.Attribute)
                        {
                            WriteAttribute(writer, property.Name, value.ToString());
                        }
                        else if (((SerializationInformation)attributes[0]).Position == SerializationType.Explicit)
                        {
                        }
                    }
                    else if (value != null)
                    {
                        // The icon is saved under Icons with its owner's type name and the
                        // pre-incremented counter, and the element holds the relative path, e.g.
                        // the second icon of a Component run gives Icons/Component2.ico.
                        if (property.PropertyType == typeof(System.Drawing.Icon))
                        {
                            string stIconName = obj.GetType().Name + ++_nIconCounter + ".ico";
                            SaveIcon(_stBaseDirectory, stIconName, (System.Drawing.Icon)value);
                            value = "Icons/" + stIconName;
                            WriteElement(writer, GetXMLTagString(serializationText, property.Name), value);
                        }
                        else if (property.PropertyType.IsArray)
                        {
                            // Each variable becomes an EnvironmentVariable element directly inside
                            // the current element, with no wrapper element named after the
                            // property.
                            if (property.PropertyType == typeof(Variable[]) && value != null)
                            {
                                Variable[] variables = (Variable[])value;
                                for (int i = 0; i < variables.Length; i++)
                                {
                                    Variable var = variables[i];
                                    WriteEnvironmentVariable(writer, var);
                                }
                            }
                            else if (property.ReflectedType.Name == typeof(ProcessInfo).Name)
                            {
                                // For properties of ProcessInfo, matched by type name, each
                                // element gets its own element tagged with the property name or
                                // its SerializeAs text. The cast to object[] works only for arrays
                                // of reference types.
                                if (value != null && ((Array)value).Length > 0)
                                {
                                    for (int i = 0; i < ((Array)value).Length; i++)
                                    {
                                        writer.WriteStartElement(GetXMLTagString(serializationText, property.Name));
                                        WriteObject(writer, (((object[])value)[i] as object));
                                        writer.WriteEndElement();
                                    }
                                }
                            }
                            else
                            {
                                if (value != null && ((Array)value).Length > 0)
                                {
                                    // Any other array writes each element as a nested element
                                    // tagged with the element's runtime type name, unless one
                                    // SerializeAs on the property overrides it; there is no
                                    // wrapper element for the property.
                                    object[] objs = ((Array)value).Cast<object>().ToArray<object>();
                                    if (objs != null)
                                        for (int i = 0; i < objs.Length; i++)
                                        {
                                            WriteClass(writer, GetXMLTagString(serializationText, objs[i].GetType().Name), objs[i] as object);
                                        }
                                }
                            }
                        }
                        else if (property.PropertyType.IsClass)
                        {
                            // These types are written as ToString text. Every other class,
                            // including Serializable ones, is written as a nested element, since
                            // this branch is checked before the value-type branch.
                            if (property.PropertyType == typeof(string) || property.PropertyType == typeof(Version)
                                                                        || property.PropertyType == typeof(CultureInfo) || property.PropertyType == typeof(System.Object))
                                WriteElement(writer, GetXMLTagString(serializationText, property.Name), value);
                            else
                                WriteClass(writer, GetXMLTagString(serializationText, property.Name), value);
                        }
                        else if (property.PropertyType.IsInterface)
                        {
                            // Localized strings and paths are written as ToString text, and the
                            // listed interfaces as nested elements. An IExternalCode value is
                            // written inline into the current element, with no tag of its own. A
                            // property of any other interface type is left out of the manifest.
                            if (property.PropertyType == typeof(ILocalizedString) || property.PropertyType == typeof(ILocalizedPath) || property.PropertyType == typeof(IPath))
                                WriteElement(writer, GetXMLTagString(serializationText, property.Name), value);
                            else if (property.PropertyType == typeof(IOverwrite) || property.PropertyType == typeof(ICommandInsertionPosition) || property.PropertyType == typeof(IPopup)
                                    || property.PropertyType == typeof(IInsertionPath) || property.PropertyType == typeof(IPopupInsertionPosition) || property.PropertyType == typeof(IProcessInfo) ||
                                            property.PropertyType == typeof(IProcessExit) || property.PropertyType == typeof(IStoreInfo))
                                WriteClass(writer, GetXMLTagString(serializationText, property.Name), value);
                            else if (property.PropertyType == typeof(IExternalCode))
                            {
                                WriteObject(writer, value);
                            }
                        }
                        else if (property.PropertyType.IsValueType || property.PropertyType.IsSerializable)
                        {
                            // Only value types and the non-class types not caught above reach this
                            // branch. An empty Guid is omitted entirely; every other value is
                            // written as its ToString text.
                            if (property.PropertyType == typeof(Guid))
                            {
                                if ((Guid)value != Guid.Empty)
                                    WriteElement(writer, GetXMLTagString(serializationText, property.Name), value);
                            }
                            else
                                WriteElement(writer, GetXMLTagString(serializationText, property.Name), value);
                        }
                    }
                #endregion
            }
        }



        /// <summary>
        /// Name and Value are attributes, so the variable's values are escaped as attribute text
        /// rather than element content.
        /// </summary>
        private static void WriteEnvironmentVariable(XmlTextWriter writer, Variable var)
        {
            writer.WriteStartElement("EnvironmentVariable");
            WriteAttribute(writer, "Name", var.VariableName);
            WriteAttribute(writer, "Value", var.Value);
            writer.WriteEndElement();
        }

        private static void WriteAttribute(XmlTextWriter writer, string stAttributeName, string value)
        {

            writer.WriteAttributeString(stAttributeName, value);
        }


        /// <summary>
        /// The element text is obj.ToString(), so obj must be non-null on both paths.
        /// </summary>
        private static void WriteElement(XmlTextWriter writer, string stElementName, object obj)
        {
            // Strings containing <, > or / are written as escaped text under the tag name as it
            // is. Only the other path strips "Guid" from the tag name, e.g. ComponentGuid becomes
            // <Component>.
            if (obj != null && obj.GetType().Name == typeof(string).Name && ContainsEscapeCharacters(obj.ToString()))
            {
                writer.WriteStartElement(stElementName);
                writer.WriteString(obj.ToString());
                writer.WriteEndElement();
            }
            else
                writer.WriteElementString(stElementName.Replace("Guid", ""), obj.ToString());
        }

        /// <summary>
        /// True when any of the three characters appears, e.g. "bin/x64" returns true and "a&amp;b"
        /// returns false; in the second case the writer still escapes the ampersand.
        /// </summary>
        private static bool ContainsEscapeCharacters(string st)
        {
            if (st.Contains('<'))
                return true;
            if (st.Contains('>'))
                return true;
            if (st.Contains('/'))
                return true;
            return false;
        }

        /// <summary>
        /// Wraps the recursive WriteObject output in an element named stTag; this is how nested
        /// objects get their own element.
        /// </summary>
        private static void WriteClass(XmlTextWriter writer, string stTag, object obj)
        {

            writer.WriteStartElement(stTag);
            WriteObject(writer, obj);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes the package's own properties; this is the only call in which obj is a Package, so
        /// the Is64BitCompatible handling applies only here.
        /// </summary>
        private static void CreateGeneral(Package package, XmlTextWriter writer)
        {
            writer.WriteStartElement("General");
            WriteObject(writer, package);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Creates the Icons folder if needed and writes the icon into it. The path is joined with
        /// a backslash separator.
        /// </summary>
        private static void SaveIcon(string directory, string filename, Icon ico)
        {
            if (!Directory.Exists(Path.Combine(directory, "Icons")))
                Directory.CreateDirectory(Path.Combine(directory, "Icons"));


            string stTargetPath = Path.Combine(directory, "Icons\\" + filename);
            // The existing file has to be removed first, because FileMode.CreateNew fails when the
            // target already exists.
            DirectoryOperation.DeleteFileSync(stTargetPath);
            using (AuthFileStream writer = new AuthFileStream(stTargetPath, System.IO.FileMode.CreateNew))
            {
                ico.Save(writer);
            }
        }


        /// <summary>
        /// A property is browsable unless any attribute found on it, inherited ones included, is a
        /// BrowsableAttribute set to false; a property with no attributes counts as browsable.
        /// </summary>
        internal static bool IsBrowsable(PropertyInfo p)
        {
            bool bIsBrowsable = true;
            System.Object[] contextAttributes = p.GetCustomAttributes(true);
            if (contextAttributes != null)
            {
                foreach (var attr in contextAttributes)
                {
                    BrowsableAttribute bAttr = attr as BrowsableAttribute;
                    if (bAttr != null && bAttr.Browsable == false)
                    {
                        bIsBrowsable = false;
                        break;
                    }
                }
            }
            return bIsBrowsable;
        }



        #region String Table

        /// <summary>
        /// Both tables are written into the same Strings element, string entries first, then file
        /// entries, with no marker telling them apart.
        /// </summary>
        private static void CreateTable(ITable stringTable, ITable fileTable, XmlTextWriter writer)
        {
            writer.WriteStartElement("Strings");
            WriteTable(stringTable, writer);
            WriteTable(fileTable, writer);
            writer.WriteEndElement();
        }

        /// <summary>
        /// A null id list writes nothing. Each id gets a String element with an Id attribute, a
        /// Neutral child only when its neutral text is non-empty, and one Localized child for each
        /// language that has a non-empty translation.
        /// </summary>
        private static void WriteTable(ITable table, XmlTextWriter writer)
        {
            string[] ids = table.GetIdList();
            if (ids != null)
            {
                string st = null;
                foreach (string id in ids)
                {
                    writer.WriteStartElement("String");
                    writer.WriteAttributeString("Id", id);
                    st = table.GetNeutralString(id);
                    if (!string.IsNullOrEmpty(st))
                        writer.WriteElementString("Neutral", st);
                    // The language list is requested again for every id, so each id is checked
                    // against all the languages the table currently defines.
                    CultureInfo[] languages = table.GetDefinedLanguages();
                    if (languages != null)
                    {
                        for (int i = 0; i < languages.Length; i++)
                        {
                            st = table.GetLocalizedString(id, languages[i]);
                            // NeutralCulture entries are skipped here because the neutral text was
                            // already written as the Neutral child.
                            if (!string.IsNullOrEmpty(st) && !(languages[i] is NeutralCulture))
                            {
                                writer.WriteStartElement("Localized");
                                writer.WriteAttributeString("Culture", languages[i].Name);
                                writer.WriteValue(st);
                                writer.WriteEndElement();
                            }
                        }
                    }
                    writer.WriteEndElement();
                }
            }

        }
        #endregion
    }
}
