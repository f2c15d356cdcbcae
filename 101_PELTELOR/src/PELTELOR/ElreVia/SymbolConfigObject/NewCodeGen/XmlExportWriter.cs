/*
 * Writes a symbol configuration XML document from a SymbolConfigDataModel: a Header with tool and
 * project details, a TypeList holding one element per exported type signature, and a NodeList
 * mirroring the namespace tree. The class is a visitor over both type signatures and namespace
 * nodes, so each Visit overload writes its own element and nested content is reached by calling
 * Visit(this) again. Alias types work through shared per-call state: the alias visit stores a
 * replacement name, IEC name, extra attributes and comments, then visits its base signature, whose
 * writer consumes and resets that state. Feature flags read once in the constructor decide whether
 * comments, attributes, node flags and callables are written. WriteXmlFile is the only entry point
 * and owns the stream and the writer.
 */
using System.Xml;
using System.Xml.Schema;
using System.IO;
using System.Text;
using System.Globalization;
using System.Diagnostics;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
    using Trace = System.Diagnostics.Trace; // PELTELOR.ElreVia.Trace is a namespace here
    /// <summary>
    /// Write a .sym/.symxml file
    /// </summary>
    internal sealed class XmlExportWriter : IDisposable,
                                            IExportedTypeSignatureVisitor,
                                            INameSpaceTreeVisitor
    {
        /// <summary>
        /// Create an XML symbol configuration file
        /// </summary>
        /// <param name="stPath">Output file name</param>
        /// <param name="model">SymbolConfigDataModel holding the symbol tree etc.</param>
        internal static void WriteXmlFile(string stPath, SymbolConfigDataModel model)
        {
            // Nested using blocks dispose the inner XmlExportWriter first, so its XmlWriter is
            // closed before the AuthFileStream underneath it is released.
            using (var afs = AuthFile.OpenWrite(stPath))
            using (var exportWriter = new XmlExportWriter(afs, model))
            {
                // The whole document is written by this single call; the constructor only prepares
                // settings and the writer.
                exportWriter.WriteXmlExportFile();
            }
        }

        #region private
        /// <summary>
        /// Reads the model's effective content feature flags once into readonly fields, so the
        /// writing methods test those fields rather than the model. The XmlWriter is created over
        /// the given stream with indentation and UTF-8 encoding.
        /// </summary>
        private XmlExportWriter(AuthFileStream afs, SymbolConfigDataModel model)
        {
            _model = model;
            
            var flags = model.Instance.EffectiveContentFeatureFlags;
            // Node flags need both the GE_V35_8_0 compiler check and the ExportNamespaceNodeFlags
            // flag; if either is false, DumpContainerNode and DumpCommonLeafNode never write a
            // nodeflags attribute.
            _exportNodeFlags = CompilerVersions.GE_V35_8_0 && flags.HasFlag(SymbolConfigContentFeatureFlags.ExportNamespaceNodeFlags);
            _includeComments = flags.HasFlag(SymbolConfigContentFeatureFlags.IncludeComments);
            _includeAttributes = flags.HasFlag(SymbolConfigContentFeatureFlags.IncludeAttributes);
            // This flag gates comments and attributes in the type list: WriteCommentsAndAttributes
            // called with bTypeTree true returns without writing when it is false, even if
            // _includeComments or _includeAttributes is set.
            _includeTypeNodeAttributes = flags.HasFlag(SymbolConfigContentFeatureFlags.IncludeTypeNodeAttributesAndComments);
            
            // When the filter selection is Documentation, every Comment element gets a type
            // attribute that separates normal from documentation comments.
            _writeCommentType = _model.EffectiveCommentFilterSelection == SymbolCommentFilterType.Documentation;
            
            _writer = XmlWriter.Create(afs, new XmlWriterSettings { Indent = true, Encoding = Encoding.UTF8 });

            // Callable types are written only when the GE_V35_9_0 check, ExportCallables and
            // EnableDirectIoAccessSetting all hold; otherwise Visit(ExportedExecutableSignature)
            // returns without writing anything.
            _exportCallables = CompilerVersions.GE_V35_9_0 
                               && flags.HasFlag(SymbolConfigContentFeatureFlags.ExportCallables)
                               && flags.HasFlag(SymbolConfigContentFeatureFlags.EnableDirectIoAccessSetting);
        }

        /// <summary>
        /// Returns the same writer as _writer; every element and attribute in the class goes
        /// through it.
        /// </summary>
        internal XmlWriter _xmlwriterExport
        {
            get { return _writer; }
        }

        private readonly SymbolConfigDataModel _model;
        private readonly XmlWriter _writer;

        /// <summary>
        /// Set only by Visit(ExportedAliasTypeSignature); WriteNameAttribute consumes it and resets
        /// it to null, so it replaces the name of exactly the next element header written.
        /// </summary>
        private string _aliasName;
        /// <summary>
        /// Same lifetime as _aliasName, but consumed and reset by WriteIecNameAttribute for the
        /// iecname attribute.
        /// </summary>
        private string _aliasIecName;

        /// <summary>
        /// When true, property signatures are left out of the TypeList and members typed by a
        /// property are written with the property's base type; namespace property nodes get a
        /// propertytype attribute instead.
        /// </summary>
        private bool HidePropertyTypes
        {
            get { return _model.PropertyFixForSp10; }
        }

        #endregion

        /// <summary>Schema version reported by SymbolConfigObject</summary>
        internal static readonly string SCHEMA_VERSION = SymbolConfigObject.ReadSchemaVersion();

        /// <summary>
        /// Comments and attributes an alias hands on to the element written for its base type;
        /// every call of the CommentAndAttributeInfo overload of WriteCommentsAndAttributes that
        /// gets past its first check resets it to null.
        /// </summary>
        private CommentAndAttributeInfo _commentsAndAttributes;

        /// <summary>
        /// Name/value pairs queued by the alias visit; WriteAdditionalAttributes writes them on the
        /// next element header and then empties the list.
        /// </summary>
        private readonly List<Tuple<string, string>> _additionalAttributes = new List<Tuple<string, string>>();
        
        /// <summary>
        /// Writes the root element, then the Header, then the TypeList, then the NodeList, and
        /// closes the root; the TypeList must be complete before the node tree because both sit as
        /// siblings inside the root.
        /// </summary>
        private void WriteXmlExportFile()
        {
            _xmlwriterExport.WriteStartElement("Symbolconfiguration", "http://www.symbolschema.example/schemas/Symbolconfiguration.xsd");

            // The Header holds the schema Version element plus the SymbolConfigObject and
            // ProjectInfo elements, each of which carries its data only as attributes.
            _xmlwriterExport.WriteStartElement("Header");
            _xmlwriterExport.WriteElementString("Version", SCHEMA_VERSION);            

            _xmlwriterExport.WriteStartElement("SymbolConfigObject");
            _xmlwriterExport.WriteAttributeString("version", Common.PLUGIN_VERSION);           
            // runtimeid and libversion are written through ToString on the model's version values.
            _xmlwriterExport.WriteAttributeString("runtimeid", _model.Instance.RuntimeVersion.ToString());
            _xmlwriterExport.WriteAttributeString("libversion", _model.LibVersion.ToString());
            
            // See jira REDMINE-41417 -  State the compiler and LMM version that is used when regenerating the symbol info
            _xmlwriterExport.WriteAttributeString("compiler", CompilerVersions.ActiveCompilerVersionForDiagnosticsOnly);
            _xmlwriterExport.WriteAttributeString("lmm", Common.ActiveLMMVersionForDiagnosticsOnly);
            _xmlwriterExport.WriteAttributeString("profile", Common.ActiveProfileName);

            // A comma-separated summary of the non-default export settings, built by
            // GetSettingsAsString.
            _xmlwriterExport.WriteAttributeString("settings", GetSettingsAsString());

            // Closes SymbolConfigObject; ProjectInfo follows as its sibling inside Header.
            _xmlwriterExport.WriteEndElement();

            _xmlwriterExport.WriteStartElement("ProjectInfo");
            _xmlwriterExport.WriteAttributeString("name", _model.ProjectName);
            _xmlwriterExport.WriteAttributeString("devicename", _model.PlcLogic.DeviceName);
            _xmlwriterExport.WriteAttributeString("appname", _model.AppName);
            _xmlwriterExport.WriteEndElement();

            // Closes Header, so TypeList and NodeList become direct children of the root.
            _xmlwriterExport.WriteEndElement();

            WriteTypeList();

            WriteElementTree();

            _xmlwriterExport.WriteEndElement();

            // Close flushes the buffered output; Dispose calls Close on the same writer again
            // afterwards.
            _xmlwriterExport.Close();
        }

        /// <summary>
        /// Appends each setting that differs from its zero or false value followed by ", ", and
        /// always ends with LayoutCalculator= and the calculator's type name, so the text never
        /// ends with a separator. Example: non-zero content flags plus a comment filter and nothing
        /// else gives "&lt;flags&gt;, SymbolCommentFilterType.&lt;value&gt;,
        /// LayoutCalculator=&lt;name&gt;"; with every setting at its default it is just
        /// "LayoutCalculator=&lt;name&gt;".
        /// </summary>
        private string GetSettingsAsString()
        {
            var sb = new StringBuilder();
            if (_model.Instance.ContentFeatureFlags != 0)
            {
                // The flags value is appended through its ToString text.
                sb.Append(_model.Instance.ContentFeatureFlags);
                sb.Append(", ");
            }
            if (_model.Instance.SymbolAttributeFilterType != 0)
            {
                sb.Append("SymbolAttributeFilterType.");
                sb.Append(_model.Instance.SymbolAttributeFilterType);
                // The filter data is added after "=" only when it is non-empty, so a filter type
                // without data shows as SymbolAttributeFilterType.<value> alone.
                if (!string.IsNullOrEmpty(_model.Instance.SymbolAttributeFilterData))
                {
                    sb.Append("=");
                    sb.Append(_model.Instance.SymbolAttributeFilterData);
                }
                sb.Append(", ");
            }
            if (_model.Instance.SymbolCommentFilterType != 0)
            {
                sb.Append("SymbolCommentFilterType.");
                sb.Append(_model.Instance.SymbolCommentFilterType);
                sb.Append(", ");
            }
            if (_model.Instance.EnableDirectIoAccessSetting)
            {
                sb.Append("EnableDirectIoAccess, ");
            }

            sb.Append("LayoutCalculator=");
            // Only the runtime type name of the calculator is reported, not any of its state.
            sb.Append(_model.Calculator.GetType().Name);

            return sb.ToString();
        }

        /// <summary>
        /// Writes NodeList only when the namespace root has at least one sorted child; with none,
        /// the element is left out entirely rather than written empty.
        /// </summary>
        private void WriteElementTree()
        {
            if (_model.NameSpaceRoot.SortedChildren.Count > 0)
            {
                _xmlwriterExport.WriteStartElement("NodeList");
                // The root visit writes no element of its own and only forwards to each child, so
                // the direct children appear straight under NodeList.
                _model.NameSpaceRoot.Visit(this);
                _xmlwriterExport.WriteEndElement();
            }
        }

        /// <summary>
        /// TypeList is always written, even when there are no exported types; each signature
        /// dispatches to its matching Visit overload through Visit(this).
        /// </summary>
        private void WriteTypeList()
        {
            _xmlwriterExport.WriteStartElement("TypeList");
            foreach (var e in _model.AllExportedTypesSorted)
            {
                e.Visit(this);
            }
            _xmlwriterExport.WriteEndElement();
        }

        #region Dispose pattern

        /// <summary>
        /// Closes the writer again after WriteXmlExportFile has closed it, so the output is also
        /// closed when writing throws partway through.
        /// </summary>
        public void Dispose()
        {
            _writer.Close();
        }
        #endregion

        #region type tree stuff

        private readonly bool _exportNodeFlags;
        private readonly bool _includeComments;
        private readonly bool _includeAttributes;
        private readonly bool _includeTypeNodeAttributes;
        /// <summary>
        /// Opens the element named by tagType but does not close it; each caller adds its own
        /// attributes and children and then writes the end element. It consumes the alias name,
        /// alias IEC name and queued extra attributes. All attributes are written here before any
        /// child element, because XmlWriter rejects an attribute once element content has started.
        /// </summary>
        private void WriteStandardHeaderAttributes(ExportedCompiledTypeSignature exportSignature, bool bWriteNativeSize, String tagType)
        {
            _xmlwriterExport.WriteStartElement(tagType);

            WriteNameAttribute(exportSignature);

            // size is OutputDataSize in invariant culture, so the number never carries a
            // culture-specific separator.
            _xmlwriterExport.WriteAttributeString("size", exportSignature.OutputDataSize.ToString(CultureInfo.InvariantCulture));
            // Example: with bWriteNativeSize false swapsize is always written, even when it is 1;
            // with bWriteNativeSize true it appears only for values above 1, such as 4.
            if (bWriteNativeSize)
            {
                _xmlwriterExport.WriteAttributeString("nativesize", exportSignature.NativeSize.ToString(CultureInfo.InvariantCulture));
            }
            // Only write the swapsize if the native size is omitted or if the swapsize is relevant
            if (!bWriteNativeSize || exportSignature.OutputSwapSize > 1)
            {
                _xmlwriterExport.WriteAttributeString("swapsize", exportSignature.OutputSwapSize.ToString(CultureInfo.InvariantCulture));
            }
            _xmlwriterExport.WriteAttributeString("typeclass", exportSignature.TypeClass.ToString());
            WriteIecNameAttribute(exportSignature);

            WriteAdditionalAttributes();
        }

        /// <summary>
        /// Interface unions, pointers and simple types share the same TypeSimple layout: the
        /// standard header, any comments carried over from an alias, and the end tag.
        /// </summary>
        public void Visit(ExportedInterfaceUnionSignature exportSignature)
        {
            WriteStandardHeaderAttributes(exportSignature, false, "TypeSimple");
            WriteStoredCommentsAndAttributes();
            _xmlwriterExport.WriteEndElement();
        }

        public void Visit(ExportedPointerSignature exportSignature)
        {
            WriteStandardHeaderAttributes(exportSignature, false, "TypeSimple");
            WriteStoredCommentsAndAttributes();
            _xmlwriterExport.WriteEndElement();
        }

        /// <summary>
        /// The subrange details follow the standard header as further attributes, before any
        /// comment child is written, and only when the model asks for subrange types.
        /// </summary>
        public void Visit(ExportedSubrangeSignature exportSignature)
        {
            WriteStandardHeaderAttributes(exportSignature, false, "TypeSimple");
            if (_model.GenerateSubrangeType)
            {
                _xmlwriterExport.WriteAttributeString("underlyingtype", exportSignature.BaseSignature.InstanceBaseName);
                // Both borders are formatted by Common.StringForLiteralValue rather than ToString.
                _xmlwriterExport.WriteAttributeString("lowerborder", Common.StringForLiteralValue(exportSignature.LowerBorder));
                _xmlwriterExport.WriteAttributeString("upperborder", Common.StringForLiteralValue(exportSignature.UpperBorder));
            }

            WriteStoredCommentsAndAttributes();            
            _xmlwriterExport.WriteEndElement();
        }

        public void Visit(ExportedSimpleSignature exportSignature)
        {
            WriteStandardHeaderAttributes(exportSignature, false, "TypeSimple");
            WriteStoredCommentsAndAttributes();
            _xmlwriterExport.WriteEndElement();
        }

        // See jira REDMINE-39474 - _fix_enum_literals for 3.5.6.40/3.5.7 compiler
        private readonly bool _fix_enum_literals = CompilerVersions.GE_V35_6_40;
        /// <summary>
        /// Enums are written as TypeUserDef with nativesize and a basetype, then one UserDefElement
        /// per member.
        /// </summary>
        public void Visit(ExportedEnumSignature exportSignature)
        {
            WriteStandardHeaderAttributes(exportSignature, true, "TypeUserDef");
            _xmlwriterExport.WriteAttributeString("basetype", exportSignature.BaseSignature.InstanceBaseName);

            // Writes the stored alias comments first and then the enum's own, and clears the
            // stored ones; the following WriteStoredCommentsAndAttributes therefore finds both
            // sources null and writes nothing unless no own info was passed.
            WriteCommentsAndAttributes(exportSignature.CommentsAndAttributes, true);
            WriteStoredCommentsAndAttributes();

            // EnumMembers, InitialValues and MemberCommentsAndAttributes are indexed in parallel
            // by i, so the latter two need at least as many entries as EnumMembers.
            for ( int i = 0 ; i < exportSignature.EnumMembers.Length ; ++i)
            {
                var enumValue = exportSignature.EnumMembers[i];

                _xmlwriterExport.WriteStartElement("UserDefElement");
                _xmlwriterExport.WriteAttributeString("type", exportSignature.InstanceBaseName);
                _xmlwriterExport.WriteAttributeString("iecname", enumValue.OrgName);
                string enumValStr = null;
                // The value is chosen in order: the formatted initial value when
                // _fix_enum_literals is set and InitialValues[i] is non-null, else the member's
                // Initial text, else "0". Example: with the fix off and no Initial, the member is
                // written with enumvalue "0"; a null result from StringForLiteralValue also falls
                // through to the later cases.
                if (_fix_enum_literals && exportSignature.InitialValues[i] != null)
                {
                    enumValStr = Common.StringForLiteralValue(exportSignature.InitialValues[i]);
                }
                if (enumValStr == null)
                {
                    if (enumValue.Initial != null)
                    {
                        enumValStr = enumValue.Initial.ToString();
                    }
                    else
                    {
                        enumValStr = "0";
                    }
                }
                _xmlwriterExport.WriteAttributeString("enumvalue", enumValStr);

                if (exportSignature.MemberCommentsAndAttributes != null)
                {
                    // Member comments pass bTypeTree false, so unlike the enum's own comments they
                    // are not suppressed by _includeTypeNodeAttributes.
                    WriteCommentsAndAttributes(exportSignature.MemberCommentsAndAttributes[i], false);
                }

                _xmlwriterExport.WriteEndElement();
            }

            _xmlwriterExport.WriteEndElement();
        }

        /// <summary>
        /// References are TypeSimple with a basetype attribute naming the referenced type.
        /// </summary>
        public void Visit(ExportedReferenceSignature exportSignature)
        {
            WriteStandardHeaderAttributes(exportSignature, false, "TypeSimple");
            _xmlwriterExport.WriteAttributeString("basetype", exportSignature.BaseSignature.InstanceBaseName);
            WriteStoredCommentsAndAttributes();
            _xmlwriterExport.WriteEndElement();
        }

        /// <summary>
        /// Writes no element itself: it stores the alias name, IEC name, comments and two extra
        /// attributes, then visits the base signature so that the base's element carries them.
        /// Example: an alias of INT is written by the INT visitor with the alias's names in name
        /// and iecname, and INT's names in aliasedtype and aliasediecname.
        /// </summary>
        public void Visit(ExportedAliasTypeSignature exportSignature)
        {
            _aliasName = exportSignature.InstanceBaseName;
            _aliasIecName = exportSignature.Name;
            _commentsAndAttributes = exportSignature.CommentsAndAttributes;

            _additionalAttributes.Add(Tuple.Create("aliasedtype", exportSignature.BaseSignature.InstanceBaseName));
            _additionalAttributes.Add(Tuple.Create("aliasediecname", exportSignature.BaseSignature.Name));
            exportSignature.BaseSignature.Visit(this);
        }

        /// <summary>
        /// Shared writer for structures, POUs and unions; nativesize is always written here, so
        /// swapsize is written only when it is above 1.
        /// </summary>
        private void WriteUserDefTypeSignature(AbstractExportedUserDefTypeSignature exportSignature, string pouType)
        {
            _xmlwriterExport.WriteStartElement("TypeUserDef");

            WriteNameAttribute(exportSignature);

            _xmlwriterExport.WriteAttributeString("size", exportSignature.OutputDataSize.ToString(CultureInfo.InvariantCulture));
            _xmlwriterExport.WriteAttributeString("nativesize", exportSignature.NativeSize.ToString(CultureInfo.InvariantCulture));
            if (exportSignature.OutputSwapSize > 1)
            {
                _xmlwriterExport.WriteAttributeString("swapsize", exportSignature.OutputSwapSize.ToString(CultureInfo.InvariantCulture));
            }
            _xmlwriterExport.WriteAttributeString("typeclass", exportSignature.TypeClass.ToString());
            _xmlwriterExport.WriteAttributeString("pouclass", pouType);

            WriteIecNameAttribute(exportSignature);

            WriteAdditionalAttributes();

            // basetype is written only when the signature has a base signature.
            if (exportSignature.BaseSignature != null)
            {
                _xmlwriterExport.WriteAttributeString("basetype", exportSignature.BaseSignature.InstanceBaseName);
            }
            // The signature's own comments come after those carried from an alias, inside the same
            // call; the next call then finds nothing left to write.
            WriteCommentsAndAttributes(exportSignature.CommentsAndAttributes, true);
            WriteStoredCommentsAndAttributes();

            // Data variables are written first, then properties, both as UserDefElement;
            // executable members follow as CallableElement.
            foreach (var variable in exportSignature.ExportedVars.Concat<AbstractExportedTypeMember>(exportSignature.ExportedProps))
            {
                WriteExportedMember(exportSignature, variable);
            }

            foreach (var variable in exportSignature.ExportedExecutables)
            {
                WriteExportedCallableMember(exportSignature, variable);
            }

            _xmlwriterExport.WriteEndElement();
        }

        /// <summary>
        /// Writes one UserDefElement for a variable or property member. A reference-typed member is
        /// written with the type it refers to; when property types are hidden, a property-typed
        /// member is written with the property's base type. Example: a member of type REFERENCE TO
        /// INT gets INT's instance base name as its type.
        /// </summary>
        private void WriteExportedMember(AbstractExportedUserDefTypeSignature exportSignature, AbstractExportedTypeMember variable)
        {
            _xmlwriterExport.WriteStartElement("UserDefElement");
            _xmlwriterExport.WriteAttributeString("iecname", variable.Name);

            var memberTypeSignature = variable.ExportedTypesSignature;

            var propertyReferenceTypeSignature = memberTypeSignature as ExportedReferenceSignature;
            if (propertyReferenceTypeSignature != null)
            {
                memberTypeSignature = propertyReferenceTypeSignature.BaseSignature;
            }
            else if (HidePropertyTypes)
            {
                var propertyTypeSignature = memberTypeSignature as ExportedPropertySignature;
                if (propertyTypeSignature != null)
                {
                    memberTypeSignature = propertyTypeSignature.BaseSignature;
                }
            }

            _xmlwriterExport.WriteAttributeString("type", memberTypeSignature.InstanceBaseName);
            // byteoffset is the client offset and is always written; compileroffset and bitoffset
            // appear only with GenerateAddressInfo, and bitoffset only when the member has one.
            _xmlwriterExport.WriteAttributeString("byteoffset", variable.ClientOffset.ToString(CultureInfo.InvariantCulture));
            if (_model.GenerateAddressInfo)
            {
                _xmlwriterExport.WriteAttributeString("compileroffset", variable.CompilerOffset.ToString(CultureInfo.InvariantCulture));
                if (variable.BitOffset.HasValue)
                {
                    _xmlwriterExport.WriteAttributeString("bitoffset", variable.BitOffset.Value.ToString(CultureInfo.InvariantCulture));
                }
            }

            // vartype comes from the first matching flag in the order IN, OUT, INOUT, BLOCKVAR; a
            // variable with none of them gets no vartype attribute.
            if (variable.Variable.GetFlag(VarFlag.IN))
                _xmlwriterExport.WriteAttributeString("vartype", "VAR_INPUT");
            else if (variable.Variable.GetFlag(VarFlag.OUT))
                _xmlwriterExport.WriteAttributeString("vartype", "VAR_OUTPUT");
            else if (variable.Variable.GetFlag(VarFlag.INOUT))
                _xmlwriterExport.WriteAttributeString("vartype", "VAR_IN_OUT");
            else if (variable.Variable.GetFlag(VarFlag.BLOCKVAR))
                _xmlwriterExport.WriteAttributeString("vartype", "VAR");

            // Members inherited from a base type are detected by reference comparison of their
            // originating signature with the signature being written, and name that origin in
            // inherited_from.
            if (!ReferenceEquals(variable.OriginatingSignature, exportSignature))
            {
                _xmlwriterExport.WriteAttributeString("inherited_from", variable.OriginatingSignature.InstanceBaseName);										
            }

            if (HidePropertyTypes)
            {
                // With hidden property types, the member's monitoring attribute value is written
                // as propertytype, and only when it is non-empty.
                var monitoringAttributeValue = variable.Variable?.GetAttributeValue(CompileAttributes.ATTRIBUTE_MONITORING);
                if (!string.IsNullOrEmpty(monitoringAttributeValue))
                {
                    _xmlwriterExport.WriteAttributeString("propertytype", monitoringAttributeValue);
                }
            }

            WriteCommentsAndAttributes(variable.CommentsAndAttributes, true);

            _xmlwriterExport.WriteEndElement();
        }

        /// <summary>
        /// Writes a CallableElement for an executable member; unlike WriteExportedMember, its type
        /// is written as-is, without reference or property unwrapping, and it has no offsets or
        /// vartype.
        /// </summary>
        private void WriteExportedCallableMember(AbstractExportedUserDefTypeSignature exportSignature, ExportedExecutableTypeMember variable)
        {
            _xmlwriterExport.WriteStartElement("CallableElement");
            _xmlwriterExport.WriteAttributeString("iecname", variable.Name);

            var memberTypeSignature = variable.ExportedTypesSignature;

            _xmlwriterExport.WriteAttributeString("type", memberTypeSignature.InstanceBaseName);
           
            if (!ReferenceEquals(variable.OriginatingSignature, exportSignature))
            {
                _xmlwriterExport.WriteAttributeString("inherited_from", variable.OriginatingSignature.InstanceBaseName);
            }

            WriteCommentsAndAttributes(variable.CommentsAndAttributes, true);

            _xmlwriterExport.WriteEndElement();
        }

        /// <summary>
        /// Writes only the comments and attributes carried over from an alias, under the type-tree
        /// gate, and resets them even when the gate drops them.
        /// </summary>
        private void WriteStoredCommentsAndAttributes()
        {
            WriteCommentsAndAttributes(null, true);
            _commentsAndAttributes = null;
        }

        /// <summary>
        /// Namespace container overload: it writes documentation comments first, then normal ones,
        /// then attributes, and is not gated by _includeTypeNodeAttributes; null comment
        /// collections are skipped by WriteComments.
        /// </summary>
        private void WriteCommentsAndAttributes(AbstractNameSpaceContainerNode node)
        {
            if (_includeComments)
            {
                WriteComments(node.DocuComments);
                WriteComments(node.NormalComments);
            }
            if (node.Attributes != null && _includeAttributes)
            {
                foreach (var attr in node.Attributes)
                {
                    WriteAttribute(attr);
                }
            }
        }

        /// <summary>
        /// Returns early when there is neither passed nor stored info. For type-tree content it
        /// drops everything when _includeTypeNodeAttributes is false. Otherwise all comments,
        /// stored before passed, come before all attributes, so the output holds the Comment
        /// elements first and the Attribute elements after them.
        /// </summary>
        private void WriteCommentsAndAttributes(CommentAndAttributeInfo data, bool bTypeTree)
        {
            if ((data == null) && (_commentsAndAttributes == null))
            {
                return;
            }
            if (bTypeTree && !_includeTypeNodeAttributes)
            {
                _commentsAndAttributes = null;
                return;
            }

            if (_includeComments)
            {
                if (_commentsAndAttributes != null)
                {
                    WriteComment(_commentsAndAttributes.DocuComment);
                    WriteComment(_commentsAndAttributes.NormalComment);
                }
                if (data != null)
                {
                    WriteComment(data.DocuComment);
                    WriteComment(data.NormalComment);
                }
            }
            if (_includeAttributes)
            {
                if (_commentsAndAttributes != null)
                {
                    foreach (var attr in _commentsAndAttributes.AttributeList)
                    {
                        WriteAttribute(attr);
                    }
                }
                if (data != null)
                {
                    foreach (var attr in data.AttributeList)
                    {
                        WriteAttribute(attr);
                    }
                }
            }
            // Clearing here ensures alias-carried comments are written at most once, on the first
            // element that reaches this point.
            _commentsAndAttributes = null;
        }

        /// <summary>
        /// A null sequence writes nothing; each entry becomes its own Comment element.
        /// </summary>
        private void WriteComments(IEnumerable<Attribute> comments)
        {
            if (comments == null)
            {
                return;
            }
            foreach (var c in comments)
            {
                WriteComment(c);
            }
        }

        /// <summary>
        /// An absent comment writes nothing, so callers can pass optional documentation and normal
        /// comments without checking them.
        /// </summary>
        private void WriteComment(Attribute? commentNullable)
        {
            if(!commentNullable.HasValue) {
                return;
            }
            var comment = commentNullable.Value;
            WriteComment(comment);
        }

        private readonly bool _writeCommentType;
        /// <summary>
        /// Writes a Comment element whose text is the comment value; with _writeCommentType set,
        /// only the name ATTRIBUTE_COMMENT is labelled NormalComment and any other name is labelled
        /// DocumentationComment.
        /// </summary>
        private void WriteComment(Attribute comment)
        {
            _xmlwriterExport.WriteStartElement("Comment");
            if (_writeCommentType)
            {
                string stType = comment.Name == CompileAttributes.ATTRIBUTE_COMMENT
                                ? "NormalComment"
                                : "DocumentationComment";

                _xmlwriterExport.WriteAttributeString("type", stType);
            }

            _xmlwriterExport.WriteString(comment.Value);
            _xmlwriterExport.WriteEndElement();
        }

        /// <summary>
        /// Writes the attribute as the text Name:=Value inside one Attribute element; a null or
        /// empty value leaves just the name and ":=". Example: name "x" with an empty value becomes
        /// "x:=".
        /// </summary>
        private void WriteAttribute(Attribute attr)
        {
            _xmlwriterExport.WriteStartElement("Attribute");
            _xmlwriterExport.WriteString(attr.Name);
            _xmlwriterExport.WriteString(":=");
            if (!string.IsNullOrEmpty(attr.Value))
            {
                _xmlwriterExport.WriteString(attr.Value);
            }
            _xmlwriterExport.WriteEndElement();
        }

        /// <summary>
        /// Maps the POU type to pouclass; any type other than function, function block or program,
        /// including plain structures, is written as STRUCTURE.
        /// </summary>
        public void Visit(ExportedUserDefTypeSignature exportSignature)
        {
            string pouType;
            if (exportSignature.Signature.POUType == Operator.Function)
                pouType = "FUNCTION";
            else if (exportSignature.Signature.POUType == Operator.FunctionBlock)
                pouType = "FUNCTION_BLOCK";
            else if (exportSignature.Signature.POUType == Operator.Program)
                pouType = "PROGRAM";
            else
                pouType = "STRUCTURE";

            WriteUserDefTypeSignature(exportSignature, pouType);
        }

        public void Visit(ExportedUnionTypeSignature exportSignature)
        {
            WriteUserDefTypeSignature(exportSignature, "UNION");
        }
        #endregion

        /// <summary>
        /// Writes the queued alias attributes onto the currently open start tag, so it must run
        /// before any child element of that tag, then clears the queue so they are written only
        /// once.
        /// </summary>
        private void WriteAdditionalAttributes()
        {
            foreach (var pair in _additionalAttributes)
            {
                _xmlwriterExport.WriteAttributeString(pair.Item1, pair.Item2);
            }

            _additionalAttributes.Clear();
        }

        /// <summary>
        /// The alias name, when set, replaces the signature's own name for this one element and is
        /// then reset.
        /// </summary>
        private void WriteNameAttribute(ExportedTypesSignature exportSignature)
        {
            _xmlwriterExport.WriteAttributeString("name", _aliasName ?? exportSignature.InstanceBaseName);
            _aliasName = null;
        }

        private void WriteIecNameAttribute(ExportedTypesSignature exportSignature)
        {
            _xmlwriterExport.WriteAttributeString("iecname", _aliasIecName ?? exportSignature.Name);
            _aliasIecName = null;
        }

        /// <summary>
        /// Bit fields add a bitoffset attribute after the standard header and write no stored
        /// comments before closing the element.
        /// </summary>
        public void Visit(ExportedBitFieldSignature exportSignature)
        {
            WriteStandardHeaderAttributes(exportSignature, false, "TypeSimple");
            _xmlwriterExport.WriteAttributeString("bitoffset", exportSignature.BitOffset.ToString(CultureInfo.InvariantCulture));
            _xmlwriterExport.WriteEndElement();
        }

        public void Visit(ExportedArraySignature exportSignature)
        {
            VisitAbstractArraySignature(exportSignature);
        }

        public void Visit(ExportedByteAddressedIOArraySignature exportSignature)
        {
            VisitAbstractArraySignature(exportSignature);
        }

        /// <summary>
        /// Writes TypeArray with its base type and one ArrayDim per dimension, pairing LowerBounds
        /// and UpperBounds by index, so UpperBounds needs at least as many entries as LowerBounds.
        /// Example: bounds 1..10 and 0..3 give two ArrayDim elements, minrange 1 and maxrange 10,
        /// then minrange 0 and maxrange 3.
        /// </summary>
        private void VisitAbstractArraySignature(ExportedAbstractArraySignature exportSignature)
        {
            WriteStandardHeaderAttributes(exportSignature, true, "TypeArray");
            _xmlwriterExport.WriteAttributeString("basetype", exportSignature.BaseSignature.InstanceBaseName);
            
            for (int index = 0; index < exportSignature.LowerBounds.Length; ++index)
            {
                _xmlwriterExport.WriteStartElement("ArrayDim");
                _xmlwriterExport.WriteAttributeString("minrange", exportSignature.LowerBounds[index].ToString(CultureInfo.InvariantCulture));
                _xmlwriterExport.WriteAttributeString("maxrange", exportSignature.UpperBounds[index].ToString(CultureInfo.InvariantCulture));
                _xmlwriterExport.WriteEndElement();
            }

            WriteStoredCommentsAndAttributes();
            _xmlwriterExport.WriteEndElement();
        }

        /// <summary>
        /// With hidden property types no element is written, matching WriteExportedMember, which
        /// then writes the property's base type for such members.
        /// </summary>
        public void Visit(ExportedPropertySignature exportSignature)
        {
            if (HidePropertyTypes)
            {
                return;
            }

            WriteStandardHeaderAttributes(exportSignature, false, "TypeSimple");
            WriteStoredCommentsAndAttributes();
            _xmlwriterExport.WriteEndElement();
        }

        /// <summary>
        /// Writes a Node element with its name, optional nodeflags, its own comments and
        /// attributes, then each visible child through Visit(this), so the nesting of Node elements
        /// follows the namespace tree.
        /// </summary>
        private void DumpContainerNode(AbstractNameSpaceContainerNode node)
        {
            _xmlwriterExport.WriteStartElement("Node");
            _xmlwriterExport.WriteAttributeString("name", node.Name);
            // Node flags are written only when enabled in the constructor and non-zero, formatted
            // by NamespaceFlagFormatter.
            if (_exportNodeFlags && node.NamespaceNodeFlagsValue != 0)
            {
                var flags = NamespaceFlagFormatter.GetXmlRepresentation(node.NamespaceNodeFlagsValue);
                _xmlwriterExport.WriteAttributeString("nodeflags", flags);
            }
            WriteCommentsAndAttributes(node);

            foreach (var child in node.VisibleChildren)
            {
                child.Visit(this);
            }

            _xmlwriterExport.WriteEndElement();
        }

        /// <summary>
        /// Shared writer for variable leaf nodes. The optional extra attribute is written with an
        /// empty string when its value is null. The type is taken from the variable's effective
        /// type.
        /// </summary>
        private void DumpCommonLeafNode(NameSpaceLeafNode node, string extraAttribute = null, string extraValue = null)
        {
            _xmlwriterExport.WriteStartElement("Node");
            _xmlwriterExport.WriteAttributeString("name", node.Name);

            if (_exportNodeFlags && node.NamespaceNodeFlagsValue != 0)
            {
                var flags = NamespaceFlagFormatter.GetXmlRepresentation(node.NamespaceNodeFlagsValue);
                _xmlwriterExport.WriteAttributeString("nodeflags", flags);
            }

            var type = node.Variable.ExportedTypesSignature.EffectiveType;

            // Callable variables get their type in calltype instead of type, so each leaf has
            // exactly one of the two attributes.
            if (node.Variable is ExportedExecutableVariable)
            {
                // It's a callable variable, distinct attribute 
                _xmlwriterExport.WriteAttributeString("calltype", type.InstanceBaseName);
            }
            else
            {
                _xmlwriterExport.WriteAttributeString("type", type.InstanceBaseName);
            }
            // access is the ToString text of the variable's effective access.
            _xmlwriterExport.WriteAttributeString("access", node.Variable.EffectiveAccess.ToString());

            if (extraAttribute != null)
            {
                _xmlwriterExport.WriteAttributeString(extraAttribute, extraValue ?? "");
            }
            // area and offset are written only when address info is requested and the variable has
            // a data location.
            if (_model.GenerateAddressInfo)
            {
                var dataLocation = node.Variable.DataLocation;
                if (dataLocation != null)
                {
                    _xmlwriterExport.WriteAttributeString("area", dataLocation.Area.ToString(CultureInfo.InvariantCulture));
                    _xmlwriterExport.WriteAttributeString("offset", dataLocation.Offset.ToString(CultureInfo.InvariantCulture));
                }
            }

            // Leaf comments pass bTypeTree false, so they depend only on _includeComments and
            // _includeAttributes.
            WriteCommentsAndAttributes(node.Variable.CommentsAndAttributes, false);

            _xmlwriterExport.WriteEndElement();
        }

        /// <summary>
        /// The root writes no element and visits its sorted children, while branch nodes visit
        /// VisibleChildren inside their own Node element.
        /// </summary>
        public void Visit(NameSpaceRootNode rootNode)
        {
            foreach (var node in rootNode.SortedChildren)
            {
                node.Visit(this);
            }
        }

        public void Visit(NameSpaceBranchNode containerNode)
        {
            DumpContainerNode(containerNode);
        }

        public void Visit(NameSpaceVariableNode node)
        {
            DumpCommonLeafNode(node);
        }

        public void Visit(NameSpaceDirectAddressVariableNode node)
        {
            // Direct address variables get their address as an extra directaddress attribute.
            DumpCommonLeafNode(node, "directaddress", node.DirectAddress);
        }

        /// <summary>
        /// Under PropertyFixForSp10, the same flag behind HidePropertyTypes, variable-style
        /// properties are marked with propertytype ATTRIBUTEVALUE_VARIABLE; otherwise they are
        /// written like plain variables.
        /// </summary>
        public void Visit(NameSpaceVariablePropertyNode node)
        {
            if (_model.PropertyFixForSp10)
            {
                DumpCommonLeafNode(node, "propertytype", CompileAttributes.ATTRIBUTEVALUE_VARIABLE);
            }
            else
            {
                DumpCommonLeafNode(node);
            }
        }

        /// <summary>
        /// Call-style properties work the same way but are marked with ATTRIBUTEVALUE_CALL.
        /// </summary>
        public void Visit(NameSpaceCallPropertyNode node)
        {
            if (_model.PropertyFixForSp10)
            {
                DumpCommonLeafNode(node, "propertytype", CompileAttributes.ATTRIBUTEVALUE_CALL);
            }
            else
            {
                DumpCommonLeafNode(node);
            }
        }

        private readonly bool _exportCallables;
        /// <summary>
        /// Writes a TypeCallable element for an executable type when callables are enabled;
        /// nativesize is written from OutputDataSize, the same value as size.
        /// </summary>
        public void Visit(ExportedExecutableSignature exportSignature)
        {
            if (!_exportCallables)
            {
                return;
            }

            _xmlwriterExport.WriteStartElement("TypeCallable");

            WriteNameAttribute(exportSignature);

            _xmlwriterExport.WriteAttributeString("size", exportSignature.OutputDataSize.ToString(CultureInfo.InvariantCulture));
            _xmlwriterExport.WriteAttributeString("nativesize", exportSignature.OutputDataSize.ToString(CultureInfo.InvariantCulture));
            _xmlwriterExport.WriteAttributeString("typeclass", exportSignature.TypeClass.ToString());

            string pouType;
            // Methods are accepted here in addition to the three POU kinds; any other kind raises
            // Trace.Fail and is written as "<Unknown>".
            Operator pouTypeRaw = exportSignature.Signature.POUType;
            if (pouTypeRaw == Operator.Function)
            {
                pouType = "FUNCTION";
            }
            else if (pouTypeRaw == Operator.FunctionBlock)
            {
                pouType = "FUNCTION_BLOCK";
            }
            else if (pouTypeRaw == Operator.Program)
            {
                pouType = "PROGRAM";
            }
            else if (pouTypeRaw == Operator.Method)
            {
                pouType = "METHOD";
            }
            else
            {
                Trace.Fail("Unknown callable POU type " + pouTypeRaw);
                pouType = "<Unknown>";
            }
            _xmlwriterExport.WriteAttributeString("pouclass", pouType);
            WriteIecNameAttribute(exportSignature);

            WriteAdditionalAttributes();

            // containingtype names the signature that holds the callable; containingbase is added
            // only when a base signature exists.
            _xmlwriterExport.WriteAttributeString("containingtype", exportSignature.ContainingSignature.InstanceBaseName);
            if (exportSignature.BaseSignature != null)
            {
                _xmlwriterExport.WriteAttributeString("containingbase", exportSignature.BaseSignature.InstanceBaseName);
            }

            WriteCommentsAndAttributes(exportSignature.CommentsAndAttributes, true);
            WriteStoredCommentsAndAttributes();

            // Each member is written as a UserDefElement like WriteExportedMember, except that a
            // reference type is always unwrapped to its base, property types are never unwrapped
            // and no propertytype attribute is written.
            foreach (AbstractExportedTypeMember iVar in exportSignature.ExportedMembers) 
            {
                _xmlwriterExport.WriteStartElement("UserDefElement"); // don't use separate element here
                _xmlwriterExport.WriteAttributeString("iecname", iVar.Name);

                // Variable is reference type, that corresponds to "pointer to RETURN value".                
                var propertyReferenceTypeSignature = iVar.ExportedTypesSignature as ExportedReferenceSignature;
                if (propertyReferenceTypeSignature != null)
                {
                    _xmlwriterExport.WriteAttributeString("type", propertyReferenceTypeSignature.BaseSignature.InstanceBaseName); // compensate a ref(int) to int
                }
                else
                {
                    _xmlwriterExport.WriteAttributeString("type", iVar.ExportedTypesSignature.InstanceBaseName);
                }
                _xmlwriterExport.WriteAttributeString("byteoffset", iVar.ClientOffset.ToString(CultureInfo.InvariantCulture));
                if (_model.GenerateAddressInfo)
                {
                    _xmlwriterExport.WriteAttributeString("compileroffset", iVar.CompilerOffset.ToString(CultureInfo.InvariantCulture));
                    if (iVar.BitOffset.HasValue)
                    {
                        _xmlwriterExport.WriteAttributeString("bitoffset", iVar.BitOffset.Value.ToString(CultureInfo.InvariantCulture));
                    }
                }

                // vartype follows the same first-match order as in WriteExportedMember: IN, OUT,
                // INOUT, then BLOCKVAR.
                if (iVar.Variable.GetFlag(VarFlag.IN))
                    _xmlwriterExport.WriteAttributeString("vartype", "VAR_INPUT");
                else if (iVar.Variable.GetFlag(VarFlag.OUT))
                    _xmlwriterExport.WriteAttributeString("vartype", "VAR_OUTPUT");
                else if (iVar.Variable.GetFlag(VarFlag.INOUT))
                    _xmlwriterExport.WriteAttributeString("vartype", "VAR_IN_OUT");
                else if (iVar.Variable.GetFlag(VarFlag.BLOCKVAR))
                    _xmlwriterExport.WriteAttributeString("vartype", "VAR");

                if (!ReferenceEquals(iVar.OriginatingSignature, exportSignature))
                {
                    _xmlwriterExport.WriteAttributeString("inherited_from", iVar.OriginatingSignature.InstanceBaseName);
                }

                WriteCommentsAndAttributes(iVar.CommentsAndAttributes, true);
                _xmlwriterExport.WriteEndElement();
            }

            _xmlwriterExport.WriteEndElement();
        }
    }
}
