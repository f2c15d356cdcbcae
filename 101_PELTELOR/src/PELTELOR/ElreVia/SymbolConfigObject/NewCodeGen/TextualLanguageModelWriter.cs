/*
 * Generates the XML language model for the symbol configuration. Its elements carry Structured
 * Text for four things: a global variable list of type and namespace-tree descriptors, an init
 * program that fills them, and, depending on model settings, parameter structs with a call
 * dispatch function and a program run before online change. GetLanguageModel creates one writer
 * per model and calls GenerateLanguageModel, which writes each section in a fixed order into an
 * XmlWriter over an in-memory buffer. The declaration pass (DeclarationVisitor and the namespace
 * array declarations) and the init pass (InitTypeTreeVisitor, InitNameSpaceVisitor) must derive
 * identical variable names and array sizes from the same model data, because the init code assigns
 * into exactly what the GVL declares. State shared between sections lives on the writer: the
 * parameter and instance-pointer caches feed the glue function, and GVLEntries, filled while
 * declaring, feeds the exit program.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;
using System.Diagnostics;
using System.Reflection;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
    using Trace = System.Diagnostics.Trace; // PELTELOR.ElreVia.Trace is a namespace here
    /// <summary>
    /// Holds one generation run's buffer, caches and counters. Nothing here resets them and the
    /// XmlWriter is closed at the end of the run, so each model needs a new instance, which
    /// GetLanguageModel provides.
    /// </summary>
    internal sealed class TextualLanguageModelWriter
    {
        //names of pous, etc. must never be changed!

        internal const string GVL_NAME = "__Symbols";


        /// <summary>
        /// Library type names written verbatim into declarations; they must resolve in the
        /// IecVarAccessLibrary namespace the generated code refers to. The root and plain branch
        /// constants hold the same type, so root and branch nodes share one implementation type
        /// unless the OPC UA branch type is chosen.
        /// </summary>
        internal const string NODE_TYPE_INTERFACE = "IecVarAccessLibrary.SymbolicVarsBase.IBaseTreeNode";
        internal const string NODE_TYPE_ROOT = "IecVarAccessLibrary.IecVarAccessSortedBranchTreeNode";
        internal const string BRANCH_NODE_TYPE = "IecVarAccessLibrary.IecVarAccessSortedBranchTreeNode";
        /// <summary>
        /// Chosen for the root when namespace node flags are exported, and for a branch array when
        /// node flags are exported or the container's children carry runtime comments or
        /// attributes.
        /// </summary>
        internal const string BRANCH_NODE_TYPE_OPC_UA = "IecVarAccessLibrary.IecVarAccessSortedBranchTreeNodeOpcUA";
        /// <summary>
        /// The constructor selects among these leaf types from GenerateExplicitOffsets and
        /// SupportOpcua; WriteChildArrayVariableDeclarations can override the choice per container
        /// with the OPC UA leaf type.
        /// </summary>
        internal const string BASIC_LEAF_NODE_TYPE = "IecVarAccessLibrary.IecVarAccessSortedLeafTreeNode";
        internal const string BASIC_LEAF_NODE_TYPE2 = "IecVarAccessLibrary.IecVarAccessSortedLeafTreeNode2";
        internal const string OPCUA_LEAF_NODE_TYPE = "IecVarAccessLibrary.IecVarAccessSortedLeafTreeNodeOpcUA";
        internal const string TYPEMEMBER_LEAF_NODE_TYPE = "IecVarAccessLibrary.IecVarAccessSortedLeafTreeNodeTypeMember";
        internal const string TYPEMEMBER_OPCUA_LEAF_NODE_TYPE = "IecVarAccessLibrary.IecVarAccessSortedLeafTreeTypeMemberOpcUa";
        /// <summary>
        /// Element type of the PropertyInfo arrays; for each call property the init code stores the
        /// addresses of its getter and setter in ppfGet and ppfSet of one entry.
        /// </summary>
        internal const string PROPERTY_INFO_TYPE = "IecVarAccessLibrary.SymbolicVarsBase.PropertyInfo";

        /// <summary>
        /// Base names handed to Model.GetUniqueVariableName in the constructor; the generated code
        /// uses the returned names stored in VarAccessMember and TypeListMember.
        /// </summary>
        private const string VAR_ACCESS_BASE_NAME = "__varAccess";
        private const string TYPE_LIST_BASE_NAME = "__typeList";

        /// <summary>
        /// Fixed names of the generated call-dispatch union types, function and descriptor array.
        /// Their object GUIDs are derived from these names, so renaming one changes the generated
        /// object's id; the glue function body also spells out CALL_GLUE_FUNCTION's text literally
        /// when setting its result.
        /// </summary>
        private const string CALL_PARAM_UNION = "__SymbolConfig_CallParamUnion";
        private const string CALL_INSTANCE_UNION = "__SymbolConfig_CallInstanceUnion";
        private const string CALL_GLUE_FUNCTION = "__SymbolConfig_CallGlueFunction";
        private const string CALL_TYPEDESC_ARRAY = "__SymbolConfig_CallTypeDesc";
        /// <summary>
        /// Library functions the glue code calls before and after the target call, each with the
        /// caller's argument buffer, its size, the type descriptor, and the address and size of the
        /// callable's union member.
        /// </summary>
        private const string CALL_GLUE_PARAMETERDESERIALIZER = "IecVarAccessLibrary.SymbolicVarsBase.CallGlueDeserializeParameters";
        private const string CALL_GLUE_RETURNVALUESERIALIZER = "IecVarAccessLibrary.SymbolicVarsBase.CallGlueSerializeReturnValues";

        internal static readonly string NO_COPY_ATTRIBUTE = "{attribute '" + CompileAttributes.ATTRIBUTE_NO_COPY + "'}";
        internal static readonly string LATENCY_OPTIMIZATION_ATTRIBUTES = NO_COPY_ATTRIBUTE + "{attribute '" + CompileAttributes.ATTRIBUTE_NO_EXIT + "'}";

        /// <summary>
        /// Element types for namespace leaf arrays and for type-member component arrays, fixed once
        /// in the constructor from GenerateExplicitOffsets and SupportOpcua.
        /// </summary>
        internal readonly string EffectiveNamespaceLeafNodeType;

        internal readonly string EffectiveTypememberLeafNodeType;
        /// <summary>
        /// Component element type for user-defined types that export properties; equals
        /// EffectiveTypememberLeafNodeType unless the model's PropertyFixForSp10 flag selects the
        /// OPC UA type-member type.
        /// </summary>
        internal readonly string EffectiveTypeWithCallPropertyMemberLeafNodeType;
        /// <summary>
        /// While latency optimization is on, each declaration helper records name, type text and
        /// array upper bound (-1 for scalars) here; WriteExitCode later asks it which previously
        /// compiled variables need an FB_Exit call.
        /// </summary>
        internal readonly GVLEntryDict GVLEntries = new GVLEntryDict();

        internal readonly SymbolConfigDataModel Model;
        /// <summary>
        /// Receives all XML text. In debug mode it is the same object as _debugLineCounter, so
        /// WriteCodeLine can read the line position of the text written so far.
        /// </summary>
        private readonly StringWriter _buffer;
        private readonly LineCountingStringWriter _debugLineCounter;
        /// <summary>
        /// Every section writes through this writer; GenerateLanguageModel closes it at the end,
        /// and only then is the buffer text complete.
        /// </summary>
        private readonly XmlWriter _xmlwriter;
        internal readonly string TypeListMember;
        internal readonly string VarAccessMember;
        /// <summary>
        /// Filled on first use by MessageGuidPragma and reused for every interface and body
        /// section.
        /// </summary>
        private string _messageGuidPragma;

        /// <summary>
        /// Keyed by parameter set; the value holds the union member name (p_0, p_1, ...) and the
        /// struct type name. Filled by WriteCallParameterStructDeclarations and read by
        /// WriteGeneratedCallGlueCode, so the two must run in that order.
        /// </summary>
        private readonly Dictionary<ExportedParameterSet, CachedParameterSet> _parameterStructNameCache = new Dictionary<ExportedParameterSet, CachedParameterSet>();
        /// <summary>
        /// Maps a fully qualified instance type to its pointer member in the instance union (p0,
        /// p1, ...), so all callables needing the same instance type share one pointer member.
        /// </summary>
        private readonly Dictionary<string, string> _instancePointerNameCache = new Dictionary<string, string>();
        /// <summary>
        /// One entry per exported callable, in the order Model.ExportedExecutableTypes yields them;
        /// each becomes one CASE branch of the glue function.
        /// </summary>
        private readonly List<CallableInformationData> _callableInformationData = new List<CallableInformationData>();
        /// <summary>
        /// True only with OPC UA support and the GE_V35_8_0 compiler flag; selects the OPC UA
        /// branch type for the root and branches and turns on writing _eNamespaceNodeFlags.
        /// </summary>
        internal readonly bool ExportNamespaceNodeFlags;
        internal readonly bool WriteAttributesForBranchNodes;
        /// <summary>
        /// These two are mutually exclusive by construction: the constructor enables no-copy only
        /// when latency optimization is off.
        /// </summary>
        private readonly bool _latencyOptimizationEnabled;
        private readonly bool _noCopyAttributeEnabled;
        /// <summary>
        /// The parameter structs, glue function, call descriptor array and executable wiring in
        /// InitVarAccessRootNode are written only when this is true and at least one executable
        /// type is exported.
        /// </summary>
        private readonly bool _writeExecutables;

        /// <summary>
        /// Fixes output settings and node types for the whole run. Leaf types follow a table:
        /// explicit offsets with OPC UA gives the OPC UA leaf and type-member types; explicit
        /// offsets without OPC UA gives the basic leaf and basic type-member types; without
        /// explicit offsets both fields become the second basic leaf type with OPC UA, or the basic
        /// leaf type without it.
        /// </summary>
        internal TextualLanguageModelWriter(SymbolConfigDataModel model)
        {
            Model = model;

            if (model.DebugOutput)
            {
                // Debug output uses the line-counting writer so every code line can be tagged with
                // its position in the buffer.
                _buffer = _debugLineCounter = new LineCountingStringWriter();
            }
            else
            {
                _buffer = new StringWriter();
            }

            // Element indentation follows Common.DebugActive; the line breaks that WriteLine
            // writes as explicit whitespace are emitted in both modes.
            _xmlwriter = XmlWriter.Create(_buffer, new XmlWriterSettings()
            {
                Indent = Common.DebugActive,
            });

            _latencyOptimizationEnabled = Model.LatencyOptimizationEnabled;
            // No-copy attributes need the GE_V35_8_0 compiler flag and are suppressed when latency
            // optimization already writes its own attribute set, which includes no-copy.
            _noCopyAttributeEnabled = !_latencyOptimizationEnabled && CompilerVersions.GE_V35_8_0;

            _writeExecutables = Model.IncludeExecutables;
            // Namespace node flags are exported only when OPC UA is supported and the GE_V35_8_0
            // flag is set; otherwise the plain branch type and no _eNamespaceNodeFlags assignments
            // are used.
            ExportNamespaceNodeFlags = model.SupportOpcua && CompilerVersions.GE_V35_8_0;
            WriteAttributesForBranchNodes = Model.WriteAttributesForBranchNodes;

            if (model.GenerateExplicitOffsets)
            {
                if (model.SupportOpcua)
                {
                    EffectiveNamespaceLeafNodeType = OPCUA_LEAF_NODE_TYPE;
                    EffectiveTypememberLeafNodeType = TYPEMEMBER_OPCUA_LEAF_NODE_TYPE;
                }
                else
                {
                    EffectiveNamespaceLeafNodeType = BASIC_LEAF_NODE_TYPE;
                    EffectiveTypememberLeafNodeType = TYPEMEMBER_LEAF_NODE_TYPE;
                }
            }
            else
            {
                if (model.SupportOpcua)
                {
                    EffectiveNamespaceLeafNodeType = EffectiveTypememberLeafNodeType = BASIC_LEAF_NODE_TYPE2;
                } 
                else
                {
                    EffectiveNamespaceLeafNodeType = EffectiveTypememberLeafNodeType = BASIC_LEAF_NODE_TYPE;
                }
            }

            // The PropertyFixForSp10 flag forces the OPC UA type-member type for component arrays
            // of types that export properties, independent of the explicit-offset setting chosen
            // above.
            if (model.PropertyFixForSp10)
            {
                EffectiveTypeWithCallPropertyMemberLeafNodeType = TYPEMEMBER_OPCUA_LEAF_NODE_TYPE;
            }
            else
            {
                EffectiveTypeWithCallPropertyMemberLeafNodeType = EffectiveTypememberLeafNodeType;
            }

            // Asks the model for unique variants of the base names. Declarations, init code and
            // the glue wiring all use the returned names, so they are fixed here before any
            // writing starts.
            VarAccessMember = Model.GetUniqueVariableName(VAR_ACCESS_BASE_NAME);
            TypeListMember = Model.GetUniqueVariableName(TYPE_LIST_BASE_NAME);
        }

        internal SymbolConfigObject _instance
        {
            get
            {
                return Model.Instance;
            }
        }
        internal IMetaObject _metaObject
        {
            get
            {
                return Model.MetaObject;
            }
        }

        /// <summary>
        /// Computed on the first read and cached in _messageGuidPragma. A null result is not
        /// cached, so it would be requested again on every read.
        /// </summary>
        internal string MessageGuidPragma
        {
            get
            {
                if (_messageGuidPragma == null)
                {
                    _messageGuidPragma = Model.Instance.GetMessageGuidPragma();
                }

                return _messageGuidPragma;
            }
        }

        internal void WriteMessageGuidPragma()
        {
            WriteCodeLine(MessageGuidPragma);
        }

        /// <summary>
        /// Entry point. A fresh writer per call means caches, type-list indices and GVLEntries
        /// start empty. Passing false makes the errors already recorded on the model, not the
        /// caller, decide whether only the error stub is written.
        /// </summary>
        internal static string GetLanguageModel(SymbolConfigDataModel model)
        {
            var builder = new TextualLanguageModelWriter(model);

            builder.GenerateLanguageModel(false);

            return builder._buffer.ToString();
        }

        /// <summary>
        /// Looks up a signature's TypeClass in the static table by the enum's integer value. A
        /// value above the largest declared one throws IndexOutOfRangeException, and a value inside
        /// a gap in the numbering yields null.
        /// </summary>
        internal static string QualifyTypeClass(ExportedTypesSignature exportSignature)
        {
            return s_QualifiedTypeClassesStrings[(int)exportSignature.TypeClass];
        }

        /// <summary>
        /// Example: a TypeClass member named Pointer becomes
        /// IecVarAccessLibrary.IBaseLibrary.TypeClass.TYPE_POINTER, since the field name is
        /// upper-cased with the invariant culture.
        /// </summary>
        internal const string TYPE_CLASS_QUALIFIED_PREFIX = "IecVarAccessLibrary.IBaseLibrary.TypeClass.TYPE_";
        internal static readonly string[] s_QualifiedTypeClassesStrings;

        static TextualLanguageModelWriter()
        {
            // The table is indexed by the enum's integer value; a value named twice keeps the name
            // declared first.
            var fields = typeof(TypeClass).GetFields(BindingFlags.Public | BindingFlags.Static);
            // Sized to the largest value plus one, so values 0..n give n+1 slots. Max throws when
            // the enum has no public static fields.
            s_QualifiedTypeClassesStrings = new string[fields.Max(f => (int)f.GetValue(null)) + 1];

            foreach (var field in fields)
            {
                int value = (int)field.GetValue(null);
                // Only the first field with a given value fills the slot, which keeps the
                // declaration-order rule from the comment above.
                if (s_QualifiedTypeClassesStrings[value] == null)
                    s_QualifiedTypeClassesStrings[value] = TYPE_CLASS_QUALIFIED_PREFIX + field.Name.ToUpperInvariant();
            }
        }

        /// <summary>
        /// Writes the language-model root element with plc-logic and application ids, then either
        /// the error stub or these sections in order: parameter structs and glue function, GVL,
        /// init program, exit program. Each later step is skipped once Model.AnyErrors turns true,
        /// so an error recorded while writing one section stops the remaining ones.
        /// </summary>
        private void GenerateLanguageModel(bool bOnlyErrors)
        {
            if (Model.PlcLogic == null && !bOnlyErrors)
            {
                throw Model.Fatal("Cannot create language model without PLC Logic object!");
            }

            var plcLogicGuid = ((IObject)Model.PlcLogic).MetaObject.ObjectGuid;
            var plcLogicName = Model.PlcLogic.DeviceName;

            _xmlwriter.WriteStartElement("language-model");
            _xmlwriter.WriteAttributeString("plclogic-id", XmlConvert.ToString(plcLogicGuid));

            // As a separate application, this object's own GUID is the application id and a nested
            // application element names the parent application, the plc logic and the
            // memory-settings provider. Otherwise the application id is the parent object's GUID
            // and no application element is written.
            if (Model.GenerateAsSeparateApplication)
            {
                var appId = Model.ApplicationMos.ObjectGuid;
                _xmlwriter.WriteAttributeString("application-id", XmlConvert.ToString(_metaObject.ObjectGuid));
                _xmlwriter.WriteStartElement("application");
                // Dots are removed from the application name; for example A.B becomes AB.
                _xmlwriter.WriteAttributeString("application", _instance.ApplicationName.Replace(".", ""));
                _xmlwriter.WriteAttributeString("plclogic", plcLogicName);
                _xmlwriter.WriteAttributeString("parent-application-id", XmlConvert.ToString(appId));
                _xmlwriter.WriteAttributeString("memory-settings-provider-id", XmlConvert.ToString(_metaObject.ObjectGuid));
                _xmlwriter.WriteEndElement();
            }
            else
            {
                _xmlwriter.WriteAttributeString("application-id", XmlConvert.ToString(_metaObject.ParentObjectGuid));
            }

            if (bOnlyErrors || Model.AnyErrors)
            {
                WriteErrors();
            }
            else
            {
                if (_writeExecutables && Model.ExportedExecutableTypes.Count > 0)
                {
                    // Must run before the glue function: it fills _parameterStructNameCache,
                    // _instancePointerNameCache and _callableInformationData, which the glue
                    // function reads. It can also record errors, in which case the glue function
                    // is skipped.
                    WriteCallParameterStructDeclarations();

                    if (!Model.AnyErrors)
                    {
                        WriteGeneratedCallGlueCode();
                    }
                }

                if (!Model.AnyErrors)
                {
                    WriteGvl();
                }

                if (!Model.AnyErrors)
                {
                    WriteInitCode();
                }

                if (!Model.AnyErrors)
                {
                    WriteExitCode();
                }
            }
            // XmlWriter.Close ends all still-open elements, including language-model, and flushes;
            // GetLanguageModel reads the buffer only after this.
            _xmlwriter.Close();

        }

        /// <summary>
        /// Emits one data-type element per distinct parameter set, then a union over all parameter
        /// structs and a union of pointers per instance type, and records per-callable data for
        /// WriteGeneratedCallGlueCode. Because a union is as large as its largest member, the glue
        /// function can keep a single local buffer and a single pointer variable for every
        /// callable.
        /// </summary>
        private void WriteCallParameterStructDeclarations()
        {
            // Structs for Inputs and RetVal

            foreach (ExportedExecutableSignature callable in Model.ExportedExecutableTypes.Values)
            {
                System.Diagnostics.Trace.Assert(callable.ParameterSetAllowsCallViaIecVarAccess, "non exportable callable is exported");
                var callableInformation = new CallableInformationData();
                callableInformation.Callable = callable;

                String instanceType;
                // Function blocks and methods of function blocks need an instance. Callables with
                // the same instance type reuse one pointer member: two methods of the same block
                // both map to p0 if that block was seen first.
                if (CheckNeedsInstance(callable, out instanceType))
                {
                    String prname;
                    if (!_instancePointerNameCache.TryGetValue(instanceType, out prname))
                    {
                        // The name uses the count before adding, so pointer names run p0, p1, ...
                        // in order of first appearance of each instance type.
                        prname = string.Format(CultureInfo.InvariantCulture, "p{0}", _instancePointerNameCache.Count);
                        _instancePointerNameCache.Add(instanceType, prname);
                    }

                    callableInformation.PointerType = instanceType;
                    callableInformation.InstancePointerName = prname;
                }

                var parameterSet = callable.ParameterSet;
                // A callable without parameters keeps the default CachedParameterSet, whose
                // MemberName is null; the glue writer treats that null as no argument struct and
                // requires an empty argument buffer.
                if (parameterSet.Count == 0)
                {
                    _callableInformationData.Add(callableInformation);
                    continue;
                }

                CachedParameterSet cachedParameterSet;
                // The lookup uses the dictionary's key equality for ExportedParameterSet, so a set
                // equal to an earlier one reuses that struct and union member.
                if (_parameterStructNameCache.TryGetValue(parameterSet, out cachedParameterSet))
                {
                    //there was already a struct that matches structurally
                    callableInformation.CachedParameterSet = cachedParameterSet;
                    _callableInformationData.Add(callableInformation);
                    continue;
                }

                //This is a new struct, so we generate it:

                var structName = callable.InstanceBaseName + (string)SuffixType.CallParameters;
                // Name-based SHA-1 GUID from the plugin GUID, this object's GUID and the struct
                // name, so the id stays the same between runs as long as these inputs do.
                var structGuid = GuidHelper.CreateNameBasedGuid(Common.PLUGIN_GUID, Model.MetaObject.ObjectGuid, structName, GuidHelper.UUIDVersion.NameBasedSha1);

                _xmlwriter.WriteStartElement("data-type");
                _xmlwriter.WriteAttributeString("id", structGuid.ToString());
                _xmlwriter.WriteAttributeString("name", structName);
                _xmlwriter.WriteStartElement("interface");

                WriteAttributeLine(CompileAttributes.ATTRIBUTE_OBJECT_NAME, structName);
                WriteMessageGuidPragma();
                WriteImplicitOn();
                WriteCodeLine("TYPE {0}: STRUCT", structName);

                foreach (var parameter in parameterSet)
                {
                    // Each struct member gets a relative-offset attribute equal to the parameter's
                    // client offset, written with the invariant culture.
                    WriteAttributeLine(CompileAttributes.ATTRIBUTE_RELATIVE_OFFSET, parameter.ClientOffset.ToString(CultureInfo.InvariantCulture));
                    var qualifiedTypeName = parameter.ExportedTypesSignature.GetFullQualifiedInstanceIdentifier();
                    WriteCodeLine("{0}: {1};", parameter.Name, qualifiedTypeName);
                }

                WriteCodeLine("END_STRUCT END_TYPE");

                _xmlwriter.WriteEndElement();
                _xmlwriter.WriteEndElement();

                // Union member names follow the cache count before adding, so new sets get p_0,
                // p_1, ... while repeated sets reuse the first set's name.
                var memberName = string.Format(CultureInfo.InvariantCulture, "p_{0}", _parameterStructNameCache.Count);
                var newCachedParameterSet = new CachedParameterSet(memberName, structName);

                _parameterStructNameCache.Add(parameterSet, newCachedParameterSet);
                callableInformation.CachedParameterSet = newCachedParameterSet;
                _callableInformationData.Add(callableInformation);
            }


            // Structs for Parameters
            if (_parameterStructNameCache.Count > 0)
            {
                // Union of all parameter structs; written only when at least one callable has
                // parameters, which is also the condition for declaring _buffers in the glue
                // function.
                var unionGuid = GuidHelper.CreateNameBasedGuid(Common.PLUGIN_GUID, Model.MetaObject.ObjectGuid, CALL_PARAM_UNION, GuidHelper.UUIDVersion.NameBasedSha1);
                _xmlwriter.WriteStartElement("data-type");
                _xmlwriter.WriteAttributeString("id", unionGuid.ToString());
                _xmlwriter.WriteAttributeString("name", CALL_PARAM_UNION);
                _xmlwriter.WriteStartElement("interface");
                WriteAttributeLine(CompileAttributes.ATTRIBUTE_OBJECT_NAME, CALL_PARAM_UNION);
                WriteMessageGuidPragma();
                WriteImplicitOn();
                WriteCodeLine("TYPE {0}: UNION", CALL_PARAM_UNION);
                foreach (var cps in _parameterStructNameCache.Values)
                {
                    WriteCodeLine("{0}: {1};", cps.MemberName, cps.TypeName);
                }
                WriteCodeLine("END_UNION END_TYPE");

                _xmlwriter.WriteEndElement();
                _xmlwriter.WriteEndElement();
            }



            // Instance Pointers
            if (_instancePointerNameCache.Count > 0)
            {
                // Union with one POINTER TO member per instance type; the glue code stores
                // pInstance into the matching member and dereferences it to form the callee.
                var unionGuid = GuidHelper.CreateNameBasedGuid(Common.PLUGIN_GUID, Model.MetaObject.ObjectGuid, CALL_INSTANCE_UNION, GuidHelper.UUIDVersion.NameBasedSha1);

                _xmlwriter.WriteStartElement("data-type");
                _xmlwriter.WriteAttributeString("id", unionGuid.ToString());
                _xmlwriter.WriteAttributeString("name", CALL_INSTANCE_UNION);
                _xmlwriter.WriteStartElement("interface");
                WriteAttributeLine(CompileAttributes.ATTRIBUTE_OBJECT_NAME, CALL_INSTANCE_UNION);
                WriteMessageGuidPragma();
                WriteImplicitOn();
                WriteCodeLine("TYPE {0}: UNION", CALL_INSTANCE_UNION);
                foreach (var kvp in _instancePointerNameCache)
                {
                    WriteCodeLine("{0}: POINTER TO {1};", kvp.Value, kvp.Key);
                }
                WriteCodeLine("END_UNION END_TYPE");

                _xmlwriter.WriteEndElement();
                _xmlwriter.WriteEndElement();
            }

        }

        /// <summary>
        /// Returns the type whose instance the call needs: the block's own qualified type for a
        /// function block, the containing block's type for a method of one. Functions, programs and
        /// methods whose container is not a function block return false with a null type.
        /// </summary>
        private bool CheckNeedsInstance(ExportedExecutableSignature exportedCallable, out String pointerType)
        {
            // Example: an exported function block yields its own qualified identifier and true.
            if (exportedCallable.Signature.POUType == Operator.FUNCTION_BLOCK)
            {
                pointerType = exportedCallable.GetFullQualifiedInstanceIdentifier();
                return true;
            }

            // A method counts as needing an instance only when its containing signature is a
            // user-defined type whose POU is a function block.
            if (exportedCallable.Signature.POUType == Operator.METHOD)
            {
                var containingdef = exportedCallable.ContainingSignature as ExportedUserDefTypeSignature;
                if (containingdef != null && containingdef.Signature.POUType == Operator.FUNCTION_BLOCK)
                {
                    pointerType = containingdef.GetFullQualifiedInstanceIdentifier();
                    return true;
                }
            }

            pointerType = null;
            return false;
        }

        /// <summary>
        /// Writes the dispatch function whose address InitVarAccessRootNode stores in
        /// _callExecutorFunction. It validates its inputs, selects a CASE branch by
        /// ITypeDesc.MethodCallTypeIndex, whose labels are each callable's ExecutableIndex, unpacks
        /// arguments into the parameter union, calls the target and packs results back.
        /// </summary>
        private void WriteGeneratedCallGlueCode()
        {
            var callGlueGuid = GuidHelper.CreateNameBasedGuid(Common.PLUGIN_GUID, Model.MetaObject.ObjectGuid, CALL_GLUE_FUNCTION, GuidHelper.UUIDVersion.NameBasedSha1);

            _xmlwriter.WriteStartElement("pou");
            _xmlwriter.WriteAttributeString("id", callGlueGuid.ToString());
            _xmlwriter.WriteAttributeString("name", CALL_GLUE_FUNCTION);
            _xmlwriter.WriteStartElement("interface");

            WriteMessageGuidPragma();
            WriteTopLevelSignatureFlag();
            WriteImplicitOn();

            WriteCodeLine("FUNCTION {0} : IecVarAccessLibrary.SysTypes.RTS_IEC_RESULT", CALL_GLUE_FUNCTION);
            WriteCodeLine("VAR_INPUT");
            WriteCodeLine("    pArgumentBuffer: POINTER TO BYTE;");
            WriteCodeLine("    nArgumentBufferSize: __XWORD;");
            WriteCodeLine("    ITypeDesc: IecVarAccessLibrary.ITypeDescExecutable;");
            WriteCodeLine("    pInstance: POINTER TO BYTE;");
            WriteCodeLine("    pInterface: __SYSTEM.IQueryInterface;");
            WriteCodeLine("END_VAR");

            WriteCodeLine("VAR");
            // Locals are declared only for unions that were written. The body refers to _buffers
            // only for callables with a parameter struct and to _pointers only for callables with
            // an instance, and those exist only when the matching union exists.
            if (_parameterStructNameCache.Count > 0)
            {
                WriteCodeLine("    _buffers : {0};", CALL_PARAM_UNION);
            }
            if (_instancePointerNameCache.Count > 0)
            {
                WriteCodeLine("    _pointers : {0};", CALL_INSTANCE_UNION);
            }
            WriteCodeLine("END_VAR");

            _xmlwriter.WriteEndElement(); //Interface
            _xmlwriter.WriteStartElement("body");
            WriteMessageGuidPragma();
            WriteImplicitOn();

            // Rejects a null buffer with nonzero size, a null type descriptor, or an instance and
            // an interface passed together; these checks precede every branch.
            WriteCodeLine("IF (pArgumentBuffer = 0 AND nArgumentBufferSize <> 0) OR ITypeDesc = 0");
            WriteCodeLine("    OR (pInstance <> 0 AND pInterface <> 0)");
            WriteCodeLine("THEN __SymbolConfig_CallGlueFunction := IecVarAccessLibrary.CmpErrors.Errors.ERR_PARAMETER; RETURN; END_IF;");

            // Each callable's ExecutableIndex becomes a CASE label, followed by the callable's
            // InstanceBaseName in a line comment.
            WriteCodeLine("CASE ITypeDesc.MethodCallTypeIndex OF");
            foreach (var callData in _callableInformationData)
            {
                var callData0 = callData;
                WriteCodeLine("{0}: // {1}", callData0.Callable.ExecutableIndex, callData0.Callable.InstanceBaseName);


                // Arguments are unpacked into this callable's union member first; a nonzero result
                // returns from the function with that code.
                if (callData0.CachedParameterSet.MemberName != null)
                {
                    WriteCodeLine("    __SymbolConfig_CallGlueFunction := {0}(pArgumentBuffer, nArgumentBufferSize, ITypeDesc, ADR(_buffers.{1}), SIZEOF(_buffers.{1}));", CALL_GLUE_PARAMETERDESERIALIZER, callData0.CachedParameterSet.MemberName);

                    WriteCodeLine("    IF __SymbolConfig_CallGlueFunction <> 0 THEN RETURN; END_IF");
                }

                string pouName;
                // Without an instance pointer, any passed interface is an error and the callee is
                // named statically.
                if (callData0.InstancePointerName == null)
                {
                    WriteCodeLine("    IF pInterface <> 0");
                    WriteCodeLine("    THEN __SymbolConfig_CallGlueFunction := IecVarAccessLibrary.CmpErrors.Errors.ERR_PARAMETER; RETURN; END_IF;");
                
                    // A method without a block instance is named through its container: a type
                    // container gives Type.OrgName, a top-level signature gives its verified
                    // prefix followed by the method name.
                    if (callData0.Callable.Signature.POUType == Operator.METHOD)
                    {
                        var exportedTypesSignature = callData0.Callable.ContainingSignature as ExportedTypesSignature;

                        if (exportedTypesSignature != null)
                        {
                            pouName = exportedTypesSignature.GetFullQualifiedInstanceIdentifier();
                            pouName = pouName + "." + callData0.Callable.Signature.OrgName;
                        }
                        else //Its a TopLevelSignature => Method of Global Interface->
                        {
                            var baseTopLevel = callData0.Callable.ContainingSignature as TopLevelSignature;
                            if (baseTopLevel != null)
                            {
                                pouName = baseTopLevel.GetVerifiedFullQualifiedInstanceIdentifiers(callData0.Callable.Signature);
                                pouName += callData0.Callable.Name;
                            }
                            else
                            {
                                // Produces brace-enclosed error text in place of a callee name.
                                pouName = "{error baseTopLevel is null during code generation.}";
                            }
                        }
                    }
                    else
                    {
                        pouName = callData0.Callable.GetFullQualifiedInstanceIdentifier();
                    }
                }
                else
                {
                    // Instance calls need pInstance and no interface. The pointer member is loaded
                    // from pInstance before the call and dereferenced in the callee name, e.g.
                    // _pointers.p0^ for a block, or _pointers.p0^ followed by .Run for a method
                    // named Run.
                    WriteCodeLine("    IF pInstance = 0 OR pInterface <> 0");
                    WriteCodeLine("    THEN __SymbolConfig_CallGlueFunction := IecVarAccessLibrary.CmpErrors.Errors.ERR_PARAMETER; RETURN; END_IF;");
                
                    pouName = string.Format("_pointers.{0}^", callData0.InstancePointerName);
                    if (callData0.Callable.Signature.POUType == Operator.METHOD)
                    {
                        pouName = pouName + "." + callData0.Callable.Name;
                    }
                    // This assignment is written before the call line, so the pointer is set when
                    // the call runs.
                    WriteCodeLine("    _pointers.{0} := pInstance;", callData0.InstancePointerName);
                }

                // With no parameter struct the argument buffer must be empty; with one it must be
                // present and non-empty.
                if (callData0.CachedParameterSet.MemberName == null)
                {
                    WriteCodeLine("IF nArgumentBufferSize <> 0");
                    WriteCodeLine("THEN __SymbolConfig_CallGlueFunction := IecVarAccessLibrary.CmpErrors.Errors.ERR_PARAMETER; RETURN; END_IF;");
                    WriteCodeLine("    {0}();", pouName);
                }
                else
                {
                    WriteCodeLine("IF pArgumentBuffer = 0 OR nArgumentBufferSize <= 0");
                    WriteCodeLine("THEN __SymbolConfig_CallGlueFunction := IecVarAccessLibrary.CmpErrors.Errors.ERR_PARAMETER; RETURN; END_IF;");
                    WriteCodeLine("    {0}(", pouName);
                    // Only the parameter identical to LastParameter gets no trailing comma, so the
                    // argument list closes cleanly before the final bracket.
                    var lastParameter = callData0.Callable.ParameterSet.LastParameter;
                    foreach (AbstractExportedTypeMember parameter in callData0.Callable.ParameterSet)
                    {
                        var comma = ReferenceEquals(parameter, lastParameter) ? "" : ",";
                        // Outputs use => so results land in the union struct, pointer-class
                        // parameters receive the address of their struct field, and all others are
                        // passed by value. Example with member p_0: a := _buffers.p_0.a, then b :=
                        // ADR(_buffers.p_0.b), then c => _buffers.p_0.c with no comma.
                        if (parameter.Variable.GetFlag(VarFlag.VAR_OUTPUT))
                        {
                            WriteCodeLine("        {0} => _buffers.{1}.{2}{3}", parameter.Name, callData0.CachedParameterSet.MemberName, parameter.Name, comma);
                        }
                        else if (parameter.Variable.CompiledType.Class == TypeClass.Pointer)
                        {
                            WriteCodeLine("        {0} := ADR(_buffers.{1}.{2}){3}", parameter.Name, callData0.CachedParameterSet.MemberName, parameter.Name, comma);
                        }
                        else
                        {
                            WriteCodeLine("        {0} := _buffers.{1}.{2}{3}", parameter.Name, callData0.CachedParameterSet.MemberName, parameter.Name, comma);
                        }
                    }
                    WriteCodeLine("    );");
                }

                // Results are packed back from the same union member; a nonzero result returns
                // immediately.
                if (callData0.CachedParameterSet.MemberName != null)
                {
                    WriteCodeLine("    __SymbolConfig_CallGlueFunction := {0}(pArgumentBuffer, nArgumentBufferSize, ITypeDesc, ADR(_buffers.{1}), SIZEOF(_buffers.{1}));", CALL_GLUE_RETURNVALUESERIALIZER, callData0.CachedParameterSet.MemberName);

                    WriteCodeLine("    IF __SymbolConfig_CallGlueFunction <> 0 THEN RETURN; END_IF");
                }
            }
            // An index without a branch falls to ELSE and returns ERR_FAILED.
            WriteCodeLine("ELSE");
            WriteCodeLine("    __SymbolConfig_CallGlueFunction := IecVarAccessLibrary.CmpErrors.Errors.ERR_FAILED;");
            WriteCodeLine("    RETURN;");
            WriteCodeLine("END_CASE;");
            // Reached only after a branch completes; the function then returns ERR_OK.
            WriteCodeLine("__SymbolConfig_CallGlueFunction := IecVarAccessLibrary.CmpErrors.Errors.ERR_OK;");

            _xmlwriter.WriteEndElement(); //Body
            _xmlwriter.WriteEndElement(); //POU
        }

        private void WriteErrors()
        {
            Trace.Assert(Model.AnyErrors, "WriteErrorsWithoutErrors");

            _xmlwriter.WriteStartElement("pou");
            _xmlwriter.WriteAttributeString("id", XmlConvert.ToString(_instance.PouGuid));
            _xmlwriter.WriteAttributeString("name", "__Symbols_InitCode");
            WriteInitCodeInterface();
            _xmlwriter.WriteElementString("body", MessageGuidPragma + Common.Generic_Compile_Error_Pragma);

            _xmlwriter.WriteEndElement();
        }

        /// <summary>
        /// Writes CR LF as XML whitespace; WriteCodeLine calls it to end every code line.
        /// </summary>
        internal void WriteLine()
        {
            _xmlwriter.WriteWhitespace("\r\n");
        }
        
        internal void WriteCodeLine(string stLine)
        {
            if (_debugLineCounter != null)
            {
                // The flush moves pending XML into _buffer, which is also _debugLineCounter,
                // before LineCount is read.
                _xmlwriter.Flush();
                _xmlwriter.WriteString(string.Format(CultureInfo.InvariantCulture, "{{p {0}}}", _debugLineCounter.LineCount));
            }

            _xmlwriter.WriteString(stLine);
            WriteLine();
        }
        /// <summary>
        /// The string-only overloads format with the current culture, which matters only for format
        /// specifiers. Any call passing a non-string argument, such as an int index, binds to the
        /// params overload, which formats with the invariant culture.
        /// </summary>
        internal void WriteCodeLine(string stLine, string arg1)
        {
            WriteCodeLine(string.Format(stLine, arg1));
        }
        internal void WriteCodeLine(string stLine, string arg1, string arg2)
        {
            WriteCodeLine(string.Format(stLine, arg1, arg2));
        }
        internal void WriteCodeLine(string stLine, string arg1, string arg2, string arg3)
        {
            WriteCodeLine(string.Format(stLine, arg1, arg2, arg3));
        }
        /// <summary>
        /// Takes object arguments, so ints and SuffixType values are formatted here with the
        /// invariant culture.
        /// </summary>
        internal void WriteCodeLine(string stLine, params object[] arguments)
        {
            WriteCodeLine(string.Format(CultureInfo.InvariantCulture, stLine, arguments));
        }

        /// <summary>
        /// Latency optimization takes precedence and writes both no-copy and no-exit; otherwise
        /// no-copy alone is written when enabled; with neither, nothing precedes the declaration.
        /// </summary>
        internal void WriteNoCopyOrLatencyOptimiziatonAttributesForVariableIfEnabled()
        {
            if (_latencyOptimizationEnabled)
            {
                WriteCodeLine(LATENCY_OPTIMIZATION_ATTRIBUTES);
            }
            else if (_noCopyAttributeEnabled)
            {
                WriteCodeLine(NO_COPY_ATTRIBUTE);
            }
        }

        /// <summary>
        /// Declares a zero-based array of count elements named base_suffix, or just base for
        /// SuffixType.None. Example: base Node with count 3 gives Node_&lt;suffix&gt; : Array[0..2]
        /// of T. A count of 0 writes nothing, so callers pass counts directly and init code must
        /// not index arrays whose count was 0.
        /// </summary>
        internal void WriteArrayDeclarationIfCount(string stBaseName, SuffixType suffixType, string stElementType, int count)
        {
            if (count == 0)
            {
                return;
            }

            Trace.Assert((count > 0)); 

            string stName;
            if (suffixType == SuffixType.None)
            {
                stName = stBaseName;
            }
            else
            {
                // The suffix is formatted through its ToString; the same base_suffix text is built
                // by the assignment helpers, so both sides must use the same SuffixType.
                stName = string.Format("{0}_{1}", stBaseName, suffixType);
            }

            // Upper bound is count - 1; count 1 gives Array[0..0].
            string stType = string.Format("Array[0..{0}] of {1}", count - 1, stElementType);

            WriteNoCopyOrLatencyOptimiziatonAttributesForVariableIfEnabled();
            WriteCodeLine("\t{0} : {1};", stName, stType);

            if (_latencyOptimizationEnabled)
            {
                // Under latency optimization the array is recorded with upper bound count - 1 for
                // the exit-program check.
                GVLEntries.Add(stName, stType, count - 1);
            }
        }

        /// <summary>
        /// Names the per-member attribute array base_&lt;EnumMemberAttributes&gt;_index, the same
        /// text InitTypeTreeVisitor builds when pointing a member's pAttributes at it. Example:
        /// base E, member 2, 3 attributes gives E_&lt;suffix&gt;_2 : Array[0..2] of T.
        /// </summary>
        internal void WriteIndexedArrayForEnumMemberAttributeListDeclarationIfCount(string stBaseName, int suffixIndex, string stElementType, int count)
        {
            if (count == 0)
            {
                return;
            }

            Trace.Assert((count > 0));

            string stName = string.Format(CultureInfo.InvariantCulture, "{0}_{1}_{2}", stBaseName, SuffixType.EnumMemberAttributes, suffixIndex);
            string stType = string.Format("Array[0..{0}] of {1}", count - 1, stElementType);

            WriteNoCopyOrLatencyOptimiziatonAttributesForVariableIfEnabled();
            WriteCodeLine("\t{0} : {1};", stName, stType);

            if (_latencyOptimizationEnabled)
            {
                GVLEntries.Add(stName, stType, count - 1);
            }
        }

        /// <summary>
        /// Declares the scalar name_suffix, preceded by the optimization attributes when enabled,
        /// and records it with upper bound -1 under latency optimization.
        /// </summary>
        internal void WriteVariableDeclaration(string stName, SuffixType suffix, string stType)
        {
            WriteNoCopyOrLatencyOptimiziatonAttributesForVariableIfEnabled();

            WriteCodeLine("\t{0}_{1} : {2};", stName, suffix.ToString(), stType);

            if (_latencyOptimizationEnabled)
            {
                GVLEntries.Add(stName, stType, -1);
            }
        }

        /// <summary>
        /// With mayBeOptimized false no attributes are written, but under latency optimization the
        /// declaration is still recorded in GVLEntries; WriteVariableDeclarations uses this form
        /// for the var-access object.
        /// </summary>
        internal void WriteVariableDeclaration(string stName, string stType, bool mayBeOptimized = true)
        {
            if (mayBeOptimized)
            {
                WriteNoCopyOrLatencyOptimiziatonAttributesForVariableIfEnabled();
            }

            WriteCodeLine("\t{0} : {1};", stName, stType);

            if (_latencyOptimizationEnabled)
            {
                GVLEntries.Add(stName, stType, -1);
            }
        }

        /// <summary>
        /// Returns __Symbols.name_suffix for use inside generated expressions.
        /// </summary>
        internal string FormatQualifiedMember(string stName, SuffixType suffixType)
        {
            return string.Format(GVL_NAME + ".{0}_{1}", stName, suffixType);
        }

        /// <summary>
        /// The helpers below each write one tab-indented assignment to a GVL member. Targets follow
        /// the declarations' base_suffix[index].member scheme; the ADR forms store the address of
        /// another GVL member, the plain forms copy its value.
        /// </summary>
        internal void WriteArrayDimensionAssignment(string stName, string stArrayMember, int index, string stElementName, string stValue)
        { 
            // Example: name T, array member _Dimension, index 0, element MinRange, value 1 writes
            // __Symbols.T._Dimension[0].MinRange := 1;
            WriteCodeLine("\t" + GVL_NAME + ".{0}.{1}[{2}].{3} := {4};", stName, stArrayMember, index.ToString(CultureInfo.InvariantCulture),stElementName,stValue); 
        }

        internal void WriteVariableMemberAssignment(string stName, string stMember, string stValue)
        {
            WriteCodeLine("\t" + GVL_NAME + ".{0}.{1} := {2};", stName, stMember, stValue);
        }

        internal void WriteVariableMemberAssignmentOfOtherMember(string stName, string stMember, string stOtherMember)
        {
            // Copies the other member by value, unlike the ADR variants that follow.
            WriteCodeLine("\t" + GVL_NAME + ".{0}.{1} := __Symbols.{2};", stName, stMember, stOtherMember);            
        }

        internal void WriteVariableMemberAssignmentOfOtherMemberByAddress(string stName, string stMember, string stOtherMember)
        {
            // Stores the other member's address, e.g. __Symbols.X._enumValues :=
            // ADR(__Symbols.X_<suffix>); in the suffixed overload below.
            WriteCodeLine("\t" + GVL_NAME + ".{0}.{1} := ADR(__Symbols.{2});", stName, stMember, stOtherMember);
        }
        internal void WriteVariableMemberAssignmentOfOtherMemberByAddress(string stName, string stMember, string stOtherMember, SuffixType otherSuffix)
        {
            WriteCodeLine("\t" + GVL_NAME + ".{0}.{1} := ADR(__Symbols.{2}_{3});", stName, stMember, stOtherMember, otherSuffix);
        }

        internal void WriteVariableMemberAssignment(string stName, SuffixType suffixType, string stMember, string stValue)
        {
            WriteCodeLine("\t" + GVL_NAME + ".{0}_{1}.{2} := {3};", stName, suffixType, stMember, stValue);
        }

        /// <summary>
        /// The text is converted with GetSingleByteString and the generated code stores ADR of the
        /// result in the member.
        /// </summary>
        internal void WriteVariableMemberStringAddressAssignment(string stName, SuffixType suffixType, string stMember, string stString)
        {
            var pszString = Common.ConverterToIec.GetSingleByteString(stString, true);
            WriteCodeLine("\t" + GVL_NAME + ".{0}_{1}.{2} := ADR({3});", stName, suffixType, stMember, pszString);
        }

        /// <summary>
        /// Converts the value with TO_LWORD in the generated code, as used for subrange borders and
        /// enum values.
        /// </summary>
        internal void WriteVariableMemberLWordValueAssignment(string stName, string stMember, string initial)
        {
                WriteCodeLine("\t" + GVL_NAME + ".{0}.{1} := TO_LWORD({2});", stName, stMember, initial);
        }

        internal void WriteVariableMemberStringAddressAssignment(string stName, string stMember, string stString)
        {
            var pszString = Common.ConverterToIec.GetSingleByteString(stString, true);
            WriteCodeLine("\t" + GVL_NAME + ".{0}.{1} := ADR({2});", stName, stMember, pszString);
        }

        internal void WriteArrayMemberAddressAssignment(string stName, SuffixType suffixType, int index, string stMember, string stDestName, SuffixType destSuffixType)
        {
            WriteCodeLine("\t" + GVL_NAME + ".{0}_{1}[{2}].{3} := ADR(__Symbols.{4}_{5});", stName, suffixType, index, stMember, stDestName, destSuffixType);
        }

        internal void WriteArrayMemberLWordValueAssignment(string stName, SuffixType suffixType, int index, string stMember, string initial)
        {
            WriteCodeLine("\t" + GVL_NAME + ".{0}_{1}[{2}].{3} := TO_LWORD({4});", stName, suffixType, index, stMember, initial); 
        }

        /// <summary>
        /// Used instead of the ADR form for reference-typed leaves that do not create a cycle; see
        /// WriteNamespaceVariableNodeCommon.
        /// </summary>
        internal void WriteArrayMemberReferenceAddressAssignmentOfFullyQualifiedInstance(string stName, SuffixType suffixType, int index, string stMember, string stFullyQualifiedInstance)
        {
            WriteCodeLine("\t" + GVL_NAME + ".{0}_{1}[{2}].{3} := __REFADR({4});", stName, suffixType, index, stMember, stFullyQualifiedInstance);
        }

        internal void WriteArrayMemberAddressAssignmentOfFullyQualifiedInstance(string stName, SuffixType suffixType, int index, string stMember, string stFullyQualifiedInstance)
        {
            WriteCodeLine("\t" + GVL_NAME + ".{0}_{1}[{2}].{3} := ADR({4});", stName, suffixType, index, stMember, stFullyQualifiedInstance);
        }


        internal void WriteVariableMemberAddressAssignment(string stName, string stMember, string stDestName)
        {
            WriteCodeLine("\t" + GVL_NAME + ".{0}.{1} := ADR(__Symbols.{2});", stName, stMember, stDestName);
        }

        internal void WriteVariableMemberAddressAssignment(string stName, string stMember, string stDestName, SuffixType destSuffixType)
        {
            WriteCodeLine("\t" + GVL_NAME + ".{0}.{1} := ADR(__Symbols.{2}_{3});", stName, stMember, stDestName, destSuffixType);
        }

        internal void WriteVariableMemberAddressAssignment(string stName, SuffixType suffixType, string stMember, string stDestName, SuffixType destSuffixType)
        {
            WriteCodeLine("\t" + GVL_NAME + ".{0}_{1}.{2} := ADR(__Symbols.{3}_{4});", stName, suffixType, stMember, stDestName, destSuffixType);
        }

        internal void WriteVariableMemberAddressAssignment(string stName, SuffixType suffixType, string stMember, string stDestName)
        {
            WriteCodeLine("\t" + GVL_NAME + ".{0}_{1}.{2} := ADR(__Symbols.{3});", stName, suffixType, stMember, stDestName);
        }

        internal void WriteArrayAssignment(string stName, int index, string stValue)
        {
            WriteCodeLine("\t" + GVL_NAME + ".{0}[{1}] := {2};", stName, 
                index.ToString(CultureInfo.InvariantCulture), 
                stValue);
        }

        internal void WriteArrayAssignment(string stName, int index, string stMember, string stValue)
        {
            WriteCodeLine("\t" + GVL_NAME + ".{0}[{1}].{2} := {3};", stName, 
                index.ToString(CultureInfo.InvariantCulture),stMember,stValue);
        }

        /// <summary>
        /// Example: base N, interface index 4, implementation suffix &lt;impl&gt;, implementation
        /// index 1 writes __Symbols.N_&lt;Itf&gt;[4] := ADR(__Symbols.N_&lt;impl&gt;[1]);
        /// </summary>
        internal void WriteArrayInterfacePointerAssignment(string stName, int interfaceIndex, SuffixType implementationSuffixType, int implementationIndex)
        {
            WriteCodeLine("\t" + GVL_NAME + ".{0}_{1}[{2}] := ADR(__Symbols.{0}_{3}[{4}]);", stName, SuffixType.Itf, interfaceIndex.ToString(CultureInfo.InvariantCulture),
                implementationSuffixType, implementationIndex.ToString(CultureInfo.InvariantCulture));
        }

        internal void WriteArrayAssignment(string stName, SuffixType suffixType, int index, string stValue)
        {
            WriteCodeLine("\t" + GVL_NAME + ".{0}_{1}[{2}] := {3};", stName, suffixType, 
                index.ToString(CultureInfo.InvariantCulture),
                stValue);
        }
        
        internal void WriteArrayAssignment(string stName, SuffixType suffixType, int index, string stMember, string stValue)
        {
            WriteCodeLine("\t" + GVL_NAME + ".{0}_{1}[{2}].{3} := {4};", stName, suffixType, 
                index.ToString(CultureInfo.InvariantCulture),
                stMember,stValue);
        }

        internal void WriteArrayAssignmentReferencingOtherMember(string stName, SuffixType suffixType, int index, string stMember, string destinationMember)
        {
            WriteCodeLine("\t" + GVL_NAME + ".{0}_{1}[{2}].{3} := __Symbols.{4};", stName, suffixType, 
                index.ToString(CultureInfo.InvariantCulture),
                stMember, destinationMember);
        }

        internal void WriteArrayAssignmentReferencingOtherMember(string stName, SuffixType suffixType, int index, string destinationMember)
        {
            WriteCodeLine("\t" + GVL_NAME + ".{0}_{1}[{2}] := __Symbols.{3};", stName, suffixType,
                index.ToString(CultureInfo.InvariantCulture),
                destinationMember);
        }

        internal void WriteArrayAssignmentReferencingOtherMemberByAddress(string stName, SuffixType suffixType, int index, string destinationMember)
        {
            WriteCodeLine("\t" + GVL_NAME + ".{0}_{1}[{2}] := ADR(__Symbols.{3});", stName, suffixType,
                index.ToString(CultureInfo.InvariantCulture),
                destinationMember);
        }

        internal void WriteArrayAssignmentReferencingOtherMemberByAddress(string stName, int index, string destinationMember)
        {
            WriteCodeLine("\t" + GVL_NAME + ".{0}[{1}] := ADR(__Symbols.{2});", stName,
                index.ToString(CultureInfo.InvariantCulture),
                destinationMember);
        }

        internal void WriteArrayAssignmentReferencingOtherMemberByAddress(string stName, SuffixType suffixType, int index, string stMember, string destinationMember, SuffixType destinationSuffix, int destinationIndex)
        {
            WriteCodeLine("\t" + GVL_NAME + ".{0}_{1}[{2}].{3} := ADR(__Symbols.{4}_{5}[{6}]);", stName, suffixType,
                index.ToString(CultureInfo.InvariantCulture),
                stMember, destinationMember, destinationSuffix, destinationIndex);
        }

        /// <summary>
        /// Same base name and same index on both sides: entry i gets the address of entry i in the
        /// destination array, as for ComponentsPtr[i] := ADR(Components[i]).
        /// </summary>
        internal void WriteArrayAssignmentReferencingParallelArrayByAddress(string stName, SuffixType suffixType, int index, SuffixType destSuffixType)
        {
            WriteCodeLine("\t" + GVL_NAME + ".{0}_{1}[{2}] := ADR(__Symbols.{0}_{3}[{2}]);", stName, suffixType,
                index.ToString(CultureInfo.InvariantCulture), destSuffixType);
        }
        /// <summary>
        /// Separate destination index; WriteMemberComponentLists uses it to point sorted slot i at
        /// the component chosen for that alphabetical position.
        /// </summary>
        private void WriteArrayAssignmentReferencingParallelArrayByAddress(string stName, SuffixType suffixType, int index, SuffixType destSuffixType, int destIndex)
        {
            WriteCodeLine("\t" + GVL_NAME + ".{0}_{1}[{2}] := ADR(__Symbols.{0}_{3}[{4}]);", stName, suffixType,
                index.ToString(CultureInfo.InvariantCulture),
                destSuffixType, destIndex.ToString(CultureInfo.InvariantCulture));
        }

        private void WriteArrayAssignmentReferencingOtherMember(string stName, SuffixType suffixType, int index, string destinationMember, SuffixType attributeSuffix)
        {
            WriteCodeLine("\t" + GVL_NAME + ".{0}_{1}[{2}] := __Symbols.{3}_{4};", stName, suffixType,
                index.ToString(CultureInfo.InvariantCulture),
                destinationMember, attributeSuffix);
        }
        private void WriteArrayMemberAssignmentReferencingOtherArray(string stName, SuffixType suffixType, int index, string stMember, string destinationMember, SuffixType destSuffix, int destIndex)
        {
            WriteCodeLine("\t" + GVL_NAME + ".{0}_{1}[{2}].{3} := __Symbols.{4}_{5}[{6}];", stName, suffixType,
                index.ToString(CultureInfo.InvariantCulture),
                stMember, destinationMember, destSuffix, destIndex.ToString(CultureInfo.InvariantCulture));
        }
        private void WriteArrayMemberAssignmentReferencingOtherArrayByAdress(string stName, SuffixType suffixType, int index, string stMember, string destinationMember, SuffixType destSuffix, int destIndex)
        {
            WriteCodeLine("\t" + GVL_NAME + ".{0}_{1}[{2}].{3} := ADR(__Symbols.{4}_{5}[{6}]);", stName, suffixType,
                index.ToString(CultureInfo.InvariantCulture),
                stMember, destinationMember, destSuffix, destIndex.ToString(CultureInfo.InvariantCulture));
        }
        private void WriteArrayAssignmentReferencingOtherArray(string stName, SuffixType suffixType, int index, string destinationMember, SuffixType destSuffix, int destIndex)
        {
            WriteCodeLine("\t" + GVL_NAME + ".{0}_{1}[{2}] := __Symbols.{3}_{4}[{5}];", stName, suffixType,
                index.ToString(CultureInfo.InvariantCulture),
                destinationMember, destSuffix, destIndex.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// The father of a child directly under the root is the root instance base_&lt;Root&gt;,
        /// not an array entry.
        /// </summary>
        internal void WriteArrayAssignmentOfRoot(string stName, SuffixType suffixType, int index, string stMember, string stFatherName)
        {
            WriteCodeLine("\t" + GVL_NAME + ".{0}_{1}[{2}].{3} := __Symbols.{4}_{5};", stName, suffixType, index.ToString(CultureInfo.InvariantCulture), stMember, stFatherName, SuffixType.Root);
        }

        internal void WriteArrayMemberStringAddressAssignment(string stName, SuffixType suffixType, int index, string stMember, string stString)
        {
            var pszString = Common.ConverterToIec.GetSingleByteString(stString, true);
            // The index is format argument {4}, placed right after the suffix, while the member
            // name is {2}.
            WriteCodeLine("\t" + GVL_NAME + ".{0}_{1}[{4}].{2} := ADR({3});", stName, suffixType, stMember, pszString, index);
        }

        internal void WriteArrayAssignmentOfTreeNode(string stName, SuffixType suffixType, int index, string stMember, string stFatherName, SuffixType fatherImplSuffix, int fatherImplIndex)
        {
            WriteCodeLine("\t" + GVL_NAME + ".{0}_{1}[{2}].{3} := __Symbols.{4}_{5}[{6}];", stName, suffixType, 
                index.ToString(CultureInfo.InvariantCulture),
                stMember, stFatherName,  fatherImplSuffix, fatherImplIndex);
        }

        /// <summary>
        /// Emits a __QUERYINTERFACE call that stores the descriptor into the next type-list slot
        /// and advances the caller's counter. Example: counter 4 writes slot 4 and leaves 5.
        /// </summary>
        internal void WriteQueryInterfaceTypeListAssignment(string stName, ref int indexInTypeList)
        {
            WriteCodeLine("\t{0}(__Symbols.{1}, __Symbols.{2}[{3}]);", "__QUERYINTERFACE", stName, TypeListMember, indexInTypeList.ToString(CultureInfo.InvariantCulture));
            indexInTypeList = indexInTypeList + 1;
        }

        /// <summary>
        /// Builds {attribute name := value} plus an optional trailing // comment. An empty value
        /// drops the := part, and a whitespace-only comment is omitted.
        /// </summary>
        internal void WriteAttributeLine(string stName, string value=null, string comment=null)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("{attribute ");
            sb.Append(Common.ConverterToIec.GetSingleByteString(stName, true));
            if (!string.IsNullOrEmpty(value))
            {
                sb.Append(" := ");
                sb.Append(Common.ConverterToIec.GetSingleByteString(value, true));
            }
            sb.Append("}");
            if (!string.IsNullOrWhiteSpace(comment))
            {
                sb.Append(" // ");
                // Line breaks in the comment become spaces: a // comment ends at the line end, so
                // any text after a break would be read as code.
                string commentCleaned = comment.Replace('\n', ' ').Replace('\r', ' ');
                sb.Append(commentCleaned);
            }

            WriteCodeLine(sb.ToString());
        }

        /// <summary>
        /// The flag value is written in decimal; the trailing comment labels it
        /// SignatureFlag.TopLevel.
        /// </summary>
        internal void WriteTopLevelSignatureFlag()
        {
            WriteAttributeLine(CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG, 0x40000000.ToString(CultureInfo.InvariantCulture), "SignatureFlag.TopLevel");
        }

        private void WriteImplicitOn()
        {
            WriteCodeLine("{implicit on}");
        }

        private void WriteImplicitOff()
        {
            WriteCodeLine("{implicit off}");
        }

        /// <summary>
        /// Disabled at the start of the init body and restored at its end, so the warning stays off
        /// for all generated assignments in between.
        /// </summary>
        private void DisableAddressOfBitFieldWarning()
        {
            WriteCodeLine("{warning disable C0355}");
        }

        private void RestoreAddressOfBitFieldWarning()
        {
            WriteCodeLine("{warning restore C0355}");
        }

        private void WriteGvl()
        {

            _xmlwriter.WriteStartElement("global-interface");
            _xmlwriter.WriteAttributeString("id", XmlConvert.ToString(_instance.GvlGuid));
            _xmlwriter.WriteAttributeString("name", GVL_NAME);
            _xmlwriter.WriteStartElement("interface");
            WriteLine();

            WriteTopLevelSignatureFlag();
            WriteMessageGuidPragma();
            WriteImplicitOn();

            if (_latencyOptimizationEnabled)
            {
                // With latency optimization the GVL gets no automatic init call and is recreated
                // on online change; WriteInitCodeImplementation then calls its init function
                // explicitly.
                WriteAttributeLine(CompileAttributes.ATTRIBUTE_NO_INIT_CALL);
                WriteAttributeLine(CompileAttributes.ATTRIBUTE_RECREATED_ON_ONLINE_CHANGE);
            }
            // Constants come first, so the attribute string identifiers are declared before the
            // variables that point to them.
            WriteConstants();

            WriteVariableDeclarations();

            if (Model.AnyErrors)
            {
                // Only set when declaring recorded an error after the earlier AnyErrors check in
                // GenerateLanguageModel.
                _xmlwriter.WriteString(MessageGuidPragma + Common.Generic_Compile_Error_Pragma);
            }

            WriteImplicitOff(); //Warnings

            _xmlwriter.WriteEndElement();
            _xmlwriter.WriteEndElement();
        }

        /// <summary>
        /// Uses the same PouGuid and name as the error stub in WriteErrors; GenerateLanguageModel
        /// writes exactly one of the two per run.
        /// </summary>
        private void WriteInitCode()
        {
            _xmlwriter.WriteStartElement("pou");
            _xmlwriter.WriteAttributeString("id", XmlConvert.ToString(_instance.PouGuid));
            _xmlwriter.WriteAttributeString("name", "__Symbols_InitCode");
            WriteInitCodeInterface();
            WriteInitCodeImplementation();
            _xmlwriter.WriteEndElement();
        }

        /// <summary>
        /// The init program runs after global init at slot 500 and after online change at slot 1,
        /// or with latency optimization in a concurrent after-online-change slot 500. Its VAR
        /// section is empty because all state lives in the GVL.
        /// </summary>
        private void WriteInitCodeInterface()
        {

            _xmlwriter.WriteStartElement("interface");
            WriteLine();
            WriteTopLevelSignatureFlag();

            WriteMessageGuidPragma();

            if (_latencyOptimizationEnabled)
            {
                WriteAttributeLine("call_after_online_change_concurrent_slot", "500", "Latency optimized");
            }
            else
            {
                WriteAttributeLine("call_after_online_change_slot", "1");
            }

            WriteAttributeLine("call_after_global_init_slot", "500");
            WriteAttributeLine(CompileAttributes.ATTRIBUTE_IGNORE_FOR_FAST_ONLINE_CHANGE_TEST);
            WriteImplicitOn();
            WriteCodeLine("PROGRAM {0}", "__Symbols_InitCode");
            WriteCodeLine("VAR");
            WriteCodeLine("END_VAR");
            WriteImplicitOff();

            _xmlwriter.WriteEndElement();
        }

        /// <summary>
        /// Fills the GVL in three steps: type descriptors, then namespace nodes whose _ITypeDesc
        /// copies read those descriptors, then the var-access root, which records checksum, counts
        /// and feature flags and calls Initialize on the root interface.
        /// </summary>
        private void WriteInitCodeImplementation()
        {
            _xmlwriter.WriteStartElement("body");
            WriteLine();
            WriteMessageGuidPragma();
            WriteImplicitOn();

            // The warning is restored just before the body ends, so it covers every generated
            // assignment.
            DisableAddressOfBitFieldWarning(); //Warnings

            if (_latencyOptimizationEnabled)
            {
                // Explicit GVL init call, paired with the no-init-call attribute WriteGvl writes
                // under the same setting.
                WriteCodeLine("\t{0}({1}, FALSE);", "__CALLINITFUNCTION", GVL_NAME);
            }

            // ---------------- InitTypeTree() -------------           
            InitTypeTree();
            // ---------------- InitTypeTree() END -------------           


            // ---------------- InitNameSpaceTree() START -------------           
            InitNameSpaceTree();
            // ---------------- InitNameSpaceTree() END -------------           

            // ---------------- InitVarAccessRoot() -------------
            InitVarAccessRootNode();
            // ---------------- InitVarAccessRoot() END -------------

            if (Model.AnyErrors)
            {
                // Appended to the body when any init step recorded an error.
                _xmlwriter.WriteString(MessageGuidPragma + Common.Generic_Compile_Error_Pragma);
            }

            RestoreAddressOfBitFieldWarning();
            WriteImplicitOff();

            _xmlwriter.WriteEndElement();
        }

        /// <summary>
        /// An empty namespace writes no node code; InitVarAccessRootNode then calls
        /// Initialize(0,0).
        /// </summary>
        private void InitNameSpaceTree()
        {
            var rootNode = Model.NameSpaceRoot;
            if (rootNode.SortedChildren.Count > 0)
            {
                var visitor = new InitNameSpaceVisitor(this);
                visitor.Visit(rootNode);
            }
        }

        private void InitTypeTree()
        {
            // Uses the same sorted or unsorted choice as DeclarationVisitor, so init visits types
            // in declaration order; type-list slots are numbered in this visit order.
            IEnumerable<ExportedTypesSignature> exportedTypes = CompilerVersions.GE_V35_8_0
                ? Model.AllExportedTypesSorted
                : Model.AllExportedTypesUnsorted;
            var visitor = new InitTypeTreeVisitor(this);
            foreach (var type in exportedTypes)
            {
                type.Visit(visitor);
            }
        }

        /// <summary>
        /// Writes the var-access object's checksum, the OPC UA type-list data, call-executor
        /// wiring, feature flags, and finally Initialize with the root interface and 1, or 0 and 0
        /// for an empty namespace.
        /// </summary>
        private void InitVarAccessRootNode()
        {
            var rootNode = Model.NameSpaceRoot;

            // The checksum is written as a decimal number with the invariant culture.
            WriteVariableMemberAssignment(VarAccessMember, "SymbolConfigCrc", Model.ChecksumCrc32.ToString(CultureInfo.InvariantCulture));

            if (Model.SupportOpcua)
            {
                // Executable types get no slot in the browsable type list, since
                // InitTypeTreeVisitor never registers them, so they are subtracted. Example: 12
                // exported types with 2 executables gives 10.
                int typeCount = Model.AllExportedTypesCount - Model.ExportedExecutableTypes.Count;
                WriteVariableMemberAssignment(VarAccessMember, "SymbolconfigNumOfTypes", typeCount.ToString(CultureInfo.InvariantCulture));
                WriteVariableMemberAddressAssignment(VarAccessMember, "SymbolconfigTypeList", TypeListMember);

                if (_writeExecutables && Model.ExportedExecutableTypes.Count > 0)
                {
                    // Stores the glue function's address, the call descriptor array and its count;
                    // both are declared only under the same condition, so these lines must stay
                    // under it.
                    WriteCodeLine("\t{0}._callExecutorFunction := ADR({1});", VarAccessMember, CALL_GLUE_FUNCTION);
                    WriteCodeLine("\t{0}._methodCallTypeDescs := ADR({1}.{2});", VarAccessMember, GVL_NAME, CALL_TYPEDESC_ARRAY);
                    WriteCodeLine("\t{0}._numberOfMethodCallTypeDescs := {1};", VarAccessMember, Model.ExportedExecutableTypes.Count.ToString(CultureInfo.InvariantCulture));
                }
            }

            if (Model.IncludeContentFeatureFlagsInRuntime)
            {
                // Only the low 16 bits of the effective flags are written, in hex, with the flags'
                // text in an ST comment. Example: 0x10012 is reduced to 16#12.
                var featureFlags = Model.EffectiveContentFeatureFlags & (SymbolConfigContentFeatureFlags)0xFFFF;
                uint featureFlagsValue = (uint)featureFlags;
                string featureFlagsText = featureFlags.ToString();
                WriteCodeLine("\t{0}._bContentFeatureFlagsAreSet := TRUE;", VarAccessMember);
                WriteCodeLine("\t{0}._eContentFeatureFlags := 16#{1:X}; (* {2} *)", VarAccessMember, featureFlagsValue, featureFlagsText);
            }

            // Uses NameSpaceRoot's children, as InitNameSpaceTree does, so Initialize(0,0) pairs
            // with no node code being written.
            if (rootNode.SortedChildren.Count == 0)
            {
                WriteCodeLine("\t" + GVL_NAME + "." + VarAccessMember + ".Initialize(0,0);");
            }
            else
            {
                // Passes the address of the root interface variable, which InitNameSpaceVisitor
                // assigned from the root instance.
                WriteCodeLine("\t" + GVL_NAME + "." + VarAccessMember + ".Initialize(ADR(__Symbols.{0}_{1}),1);", rootNode.VirtualOrRealRootNode.InstanceBaseName, (string)SuffixType.RootItf);
            }

            if (_latencyOptimizationEnabled)
            {
                // Under latency optimization init ends by leaving access; the exit program enters
                // access before its FB_Exit calls.
                WriteCodeLine("\t" + GVL_NAME + "." + VarAccessMember + ".VarAccLeaveAccess();");
            }
        }

        /// <summary>
        /// Writes a program run before online change, only with latency optimization. It needs the
        /// previous compile context and the previously compiled GVL signature; without either
        /// nothing is written. Each former GVL variable that is flagged NO_EXIT or reported by
        /// GVLEntries as needing deletion gets FB_Exit(TRUE) on its __Copy instance when its type,
        /// or a one-dimensional array's element type, has an FB_EXIT method.
        /// </summary>
        private void WriteExitCode()
        {
            if (!_latencyOptimizationEnabled)
            {
                return;
            }

            // The application GUID is this object's own for a separate application, otherwise the
            // parent application's; the POU GUID is derived from it.
            var applicationGuid = Model.GenerateAsSeparateApplication ? Model.ObjectGuid : Model.ApplicationMos.ObjectGuid;
            var pouGuid = Model.Instance.GetPrepareOnlineChangePouGuid(applicationGuid);

            // Uses the compile context of the previous build, so the loop below sees the GVL as it
            // was compiled before.
            ICompileContext compileContext = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetReferenceContextIfAvailable(applicationGuid);
            if (compileContext == null)
            {
                return;
            }

            // Without a previously compiled GVL there are no instances to exit.
            ISignature gvlSignature = ((ICompileContextCommon)compileContext).GetSignature(GVL_NAME);
            if (gvlSignature == null)
            {
                return;
            }

            _xmlwriter.WriteStartElement("pou");
            _xmlwriter.WriteAttributeString("id", XmlConvert.ToString(pouGuid));
            _xmlwriter.WriteAttributeString("name", "__SymbolConfigPrepareOnlineChange");
            _xmlwriter.WriteStartElement("interface");
            WriteTopLevelSignatureFlag();
            WriteAttributeLine("call_before_online_change_concurrent_slot", "500", "Latency optimized");
            WriteAttributeLine(CompileAttributes.ATTRIBUTE_IGNORE_FOR_FAST_ONLINE_CHANGE_TEST);
            WriteImplicitOn();
            WriteCodeLine("PROGRAM __SymbolConfigPrepareOnlineChange");
            WriteCodeLine("VAR");
            WriteCodeLine("END_VAR");
            WriteCodeLine("VAR_TEMP");
            WriteCodeLine("\ti:int;");
            WriteCodeLine("END_VAR");
            WriteImplicitOff();
            _xmlwriter.WriteEndElement();

            _xmlwriter.WriteStartElement("body");
            WriteMessageGuidPragma();
            WriteImplicitOn();
            // Enters access on the var-access object of the __Copy GVL before any exit calls.
            WriteCodeLine("__Copy.__Symbols.__varAccess.VarAccEnterAccess();");

            var gvlEntries = GVLEntries;
            foreach (IVariable variable in gvlSignature.All)
            {
                // Constants and the var-access object are never given exit calls.
                if (variable.HasFlag(VarFlag.CONSTANT) || variable.Name.Equals(VAR_ACCESS_BASE_NAME, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                ICompiledType compiledType = variable.CompiledType;
                string typeString = compiledType.ToString();
                // A variable neither needing deletion nor flagged NO_EXIT is skipped.
                if (!gvlEntries.NeedsToBeDeleted(variable.OrgName, typeString, -1) && !variable.HasFlag(VarFlag.NO_EXIT))
                {
                    continue;
                }

                // Block instances get one FB_Exit call; the search stops at the first method named
                // FB_EXIT.
                if (compiledType.Class == TypeClass.Userdef)
                {
                    var subSignatures = compileContext.GetSignatureById(((IUserdefType)compiledType).SignatureId).SubSignatures;
                    if (subSignatures != null)
                    {
                        foreach (ISignature subSignature in subSignatures)
                        {
                            // Name comparison is ordinal and case-sensitive against FB_EXIT.
                            if (subSignature.POUType == Operator.METHOD && subSignature.Name.Equals("FB_EXIT"))
                            {
                                WriteCodeLine("__Copy.__Symbols.{0}.FB_Exit(TRUE);", variable.OrgName);
                                break;
                            }
                        }
                    }
                }
                else if (compiledType.Class == TypeClass.Array && compiledType.BaseType.Class == TypeClass.Userdef)
                {
                    var arrayType = compiledType as IArrayType;
                    // Only one-dimensional arrays with literal bounds are handled; other array
                    // shapes get no exit calls.
                    if (arrayType != null && arrayType.Dimensions.Length == 1
                        && arrayType.Dimensions[0].LowerBorder is ILiteralExpression
                        && arrayType.Dimensions[0].UpperBorder is ILiteralExpression)
                    {
                        long lowerBorder = ((ILiteralExpression)arrayType.Dimensions[0].LowerBorder).LongValue;
                        long upperBorder = ((ILiteralExpression)arrayType.Dimensions[0].UpperBorder).LongValue;
                        // The borders must satisfy lower <= upper. An ARRAY[3..3] therefore
                        // produces a one-element loop. An ARRAY[0..9] produces `FOR i := 0 to 9`, which calls
                        // FB_Exit on all ten elements.
                        if (lowerBorder <= upperBorder)
                        {
                            // The element type must be user-defined, as checked by the enclosing
                            // condition, so its signature can be looked up for FB_EXIT.
                            var elementType = compiledType.BaseType;
                            var subSignatures = compileContext.GetSignatureById(((IUserdefType)elementType).SignatureId).SubSignatures;
                            if (subSignatures != null)
                            {
                                foreach (ISignature subSignature in subSignatures)
                                {
                                    if (subSignature.POUType == Operator.METHOD && subSignature.Name.Equals("FB_EXIT"))
                                    {
                                        WriteCodeLine("FOR i := {0} to {1} DO", lowerBorder.ToString(CultureInfo.InvariantCulture), upperBorder.ToString(CultureInfo.InvariantCulture));
                                        WriteCodeLine("__COPY.__Symbols.{0}[i].FB_Exit(TRUE);", variable.OrgName);
                                        WriteCodeLine("END_FOR");
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            WriteImplicitOff();
            _xmlwriter.WriteEndElement();
            _xmlwriter.WriteEndElement();
        }

        /// <summary>
        /// Declares each interned string as a constant sized to its length. With none, no
        /// VAR_GLOBAL CONSTANT block is written.
        /// </summary>
        private void WriteConstants()
        {
            if (Model.ConstantStringIds.IsEmpty)
            {
                return;
            }

            WriteCodeLine("VAR_GLOBAL CONSTANT");
            foreach (var constant in Model.ConstantStringIds.GetSorted())
            {
                // Example: key abc with identifier S1 gives S1 : STRING(3) := 'abc';. The length
                // counts the key's characters.
                WriteCodeLine("\t{0} : STRING({1}) := '{2}';", constant.Value, constant.Key.Length, constant.Key);
            }
            WriteCodeLine("END_VAR");
            WriteLine();
        }

        /// <summary>
        /// Declaration order: namespace node variables, the OPC UA type list, type descriptors, the
        /// call descriptor array, and the var-access object last.
        /// </summary>
        private void WriteVariableDeclarations()
        {
            WriteCodeLine("VAR_GLOBAL");

            WriteNameSpaceTreeVariableDeclarationsIf();

            if (Model.SupportOpcua)
            {
                int typeCount = Model.AllExportedTypesCount - Model.ExportedExecutableTypes.Count;
                // At least one element is declared, so the type list exists even when no browsable
                // types remain.
                WriteArrayDeclarationIfCount(TypeListMember, SuffixType.None, "IecVarAccessLibrary.IecVarAccess_Interfaces.ITypeDesc", Math.Max(typeCount, 1));
            }

            var declarationVisitor = new DeclarationVisitor(this);
            declarationVisitor.WriteTypeTreeVariableDeclarations();

            if (_writeExecutables && Model.ExportedExecutableTypes.Count > 0)
            {
                // Indexed by ExecutableIndex; InitTypeTreeVisitor fills each slot.
                WriteCodeLine("\t{0}: ARRAY[0..{1}] OF IecVarAccessLibrary.IecVarAccess_Interfaces.ITypeDescExecutable;", CALL_TYPEDESC_ARRAY, Model.ExportedExecutableTypes.Count.ToString(CultureInfo.InvariantCulture));
            }

            // Declared without no-copy or latency attributes.
            WriteVariableDeclaration(VarAccessMember, "IecVarAccessLibrary.IecVarAccess", false);
            WriteCodeLine("END_VAR");
            WriteLine();
        }

        /// <summary>
        /// Declares the root instance, its interface variable and the recursive child arrays only
        /// when the root node has children.
        /// </summary>
        private void WriteNameSpaceTreeVariableDeclarationsIf()
        {
            var rootNode = Model.NameSpaceRoot.VirtualOrRealRootNode;
            if (rootNode.SortedChildren.Count > 0)
            {
                // The root uses the OPC UA branch type when namespace node flags are exported,
                // otherwise the plain root type.
                string rootNodeType = ExportNamespaceNodeFlags ? BRANCH_NODE_TYPE_OPC_UA : NODE_TYPE_ROOT;
                WriteVariableDeclaration(rootNode.InstanceBaseName, SuffixType.Root, rootNodeType);
                WriteVariableDeclaration(rootNode.InstanceBaseName, SuffixType.RootItf, NODE_TYPE_INTERFACE);
                WriteChildArrayVariableDeclarations(rootNode);
            }
        }

        /// <summary>
        /// Per container node: Branches holds branch children, Vars holds leaves and properties
        /// together, PropertyInfo holds one entry per property, Itf one interface slot per child.
        /// Example: 2 branches, 3 plain leaves and 1 property give Branches[0..1], Vars[0..3] and
        /// PropertyInfo[0..0].
        /// </summary>
        private void WriteChildArrayVariableDeclarations(AbstractNameSpaceContainerNode parentNode)
        {
            var children = parentNode.SortedChildren;
            int branchCount = parentNode.BranchChildCount;
            int leafCount = parentNode.LeafChildCount;
            int propCount = parentNode.PropChildCount;
            int varCount = leafCount + propCount;

            // Child attributes switch the branch type only when WriteAttributesForBranchNodes is
            // set.
            bool hasChildAttributes = WriteAttributesForBranchNodes && parentNode.HasChildrenWithCommentsOrAttributesForRuntime;
            string branchNodeType = (ExportNamespaceNodeFlags || hasChildAttributes) ? BRANCH_NODE_TYPE_OPC_UA : BRANCH_NODE_TYPE;
            WriteArrayDeclarationIfCount(parentNode.InstanceBaseName, SuffixType.Branches, branchNodeType, branchCount);

            string leafNodeType;
            // Hidden children, or properties under PropertyFixForSp10, force the OPC UA leaf type
            // for the whole Vars array; otherwise the constructor's choice applies.
            if (parentNode.HasHiddenChildren)
            {
                leafNodeType = OPCUA_LEAF_NODE_TYPE;
            }
            else if (Model.PropertyFixForSp10 && propCount > 0)
            {
                leafNodeType = OPCUA_LEAF_NODE_TYPE;
            }
            else
            {
                leafNodeType = EffectiveNamespaceLeafNodeType;
            }

            // Vars is sized by leaves plus properties, so both kinds share one implementation
            // array.
            WriteArrayDeclarationIfCount(parentNode.InstanceBaseName, SuffixType.Vars, leafNodeType, varCount);
            WriteArrayDeclarationIfCount(parentNode.InstanceBaseName, SuffixType.PropertyInfo, PROPERTY_INFO_TYPE, propCount);
            // Itf is sized by the full child count; InitNameSpaceVisitor fills slot InterfaceIndex
            // for each child.
            WriteArrayDeclarationIfCount(parentNode.InstanceBaseName, SuffixType.Itf, NODE_TYPE_INTERFACE, children.Count);

            // Recurses depth-first into each branch, then declares that branch's attribute-pointer
            // array; a count of 0 declares nothing.
            foreach (var branch in children.OfType<NameSpaceBranchNode>())
            {
                WriteChildArrayVariableDeclarations(branch);
                WriteArrayDeclarationIfCount(branch.InstanceBaseName, SuffixType.Attributes, "POINTER TO STRING", branch.CommentsOrAttributesForRuntimeCount);
            }

            foreach (var leaf in children.OfType<NameSpaceLeafNode>())
            {
                // A leaf without comments and attributes gets no attribute array.
                if (leaf.Variable.CommentsAndAttributes != null)
                {
                    var count = leaf.Variable.CommentsAndAttributes.AttributesAndCommentsCountRuntime;
                    WriteArrayDeclarationIfCount(leaf.Variable.InstanceBaseName, SuffixType.Attributes, "POINTER TO STRING", count);
                }
            }
        }

        /// <summary>
        /// Walks the namespace tree from the root, writes each node's fields into the array entry
        /// that WriteChildArrayVariableDeclarations declared for it, and assigns that entry to the
        /// parent's interface slot.
        /// </summary>
        sealed class InitNameSpaceVisitor : AbstractVisitor, INameSpaceTreeVisitor
        {
            internal InitNameSpaceVisitor(TextualLanguageModelWriter writer)
                : base(writer)
            {
            }

            /// <summary>
            /// Initializes the root instance: its interface variable, its children pointer into its
            /// own Itf array, child count, name, node type and optional flags, then visits all
            /// children.
            /// </summary>
            public void Visit(NameSpaceRootNode rootNode)
            {
                var node = rootNode.VirtualOrRealRootNode;
                var mainDeclName = node.InstanceBaseName;

                // The root interface variable is assigned from the root instance;
                // InitVarAccessRootNode later passes the address of this variable to Initialize.
                Writer.WriteCodeLine("\t" + GVL_NAME + ".{0}_{1} := __Symbols.{0}_{2};", mainDeclName, 
                    (string)SuffixType.RootItf, (string)SuffixType.Root);
                Writer.WriteVariableMemberAddressAssignment(mainDeclName, SuffixType.Root, 
                    "_pChildren", mainDeclName, SuffixType.Itf);
                Writer.WriteVariableMemberAssignment(mainDeclName, SuffixType.Root,
                    "_iChildCount", node.SortedChildren.Count.ToString(CultureInfo.InvariantCulture));
                // The root has no father, written as 0.
                Writer.WriteVariableMemberAssignment(mainDeclName, SuffixType.Root, "_Father", "0");
                Writer.WriteVariableMemberStringAddressAssignment(mainDeclName, SuffixType.Root, 
                    "_pstName", node.Name);
                Writer.WriteVariableMemberAssignment(mainDeclName, SuffixType.Root, "_type",
                    "IecVarAccessLibrary.SymbolicVarsBase.InstancePathBuildingNodeType.StructuredNode");

                // Node flags are written in the form NamespaceFlagFormatter gives for the root's
                // flag value.
                if (Writer.ExportNamespaceNodeFlags)
                {
                    var value = NamespaceFlagFormatter.GetIecRepresentation(rootNode.NamespaceNodeFlagsValue);
                    Writer.WriteVariableMemberAssignment(mainDeclName, SuffixType.Root, "_eNamespaceNodeFlags", value);
                }
                

                // Children are visited in SortedChildren order, the same order used for
                // declarations.
                VisitChildren(node);
            }
            internal void VisitChildren(AbstractNameSpaceContainerNode parent)
            {
                foreach (var child in parent.SortedChildren)
                {
                    child.Visit(this);
                }
            }

            /// <summary>
            /// Assigns this branch's implementation entry to the parent's interface slot, then
            /// fills children pointer, child count, father, name, type, optional flags and
            /// attributes, and visits its children.
            /// </summary>
            public void Visit(NameSpaceBranchNode node)
            {
                var fatherArrayBaseName = node.ParentNode.InstanceBaseName;

                // Branches are expected to have children; the assertion reports an empty one.
                Trace.Assert((node.SortedChildren.Count > 0), "SortedChildCount");

                SuffixType implSUf = node.ImplementationArraySuffix;
                int implIdx = node.BranchNodeIndex;

                // The parent's slot InterfaceIndex is assigned this branch's implementation entry,
                // found by the branch's suffix and BranchNodeIndex in the parent's arrays.
                Writer.WriteArrayAssignmentReferencingOtherArray(fatherArrayBaseName, SuffixType.Itf, 
                    node.InterfaceIndex, fatherArrayBaseName, node.ImplementationArraySuffix,
                    implIdx);
                // The children pointer targets the branch's own Itf array, filled as its children
                // are visited.
                Writer.WriteArrayMemberAddressAssignment(fatherArrayBaseName, implSUf, implIdx, "_pChildren", 
                    node.InstanceBaseName, SuffixType.Itf);
                Writer.WriteArrayAssignment(fatherArrayBaseName, implSUf, implIdx, "_iChildCount", 
                    node.SortedChildren.Count.ToString(CultureInfo.InvariantCulture));
                // Writes _Father before the name; see WriteFatherNodeAssignment for how the
                // parent's entry is located.
                WriteFatherNodeAssignment(node, fatherArrayBaseName, implSUf, implIdx);
                Writer.WriteArrayMemberStringAddressAssignment(fatherArrayBaseName, implSUf, implIdx, 
                    "_pstName", node.Name);
                Writer.WriteArrayAssignment(fatherArrayBaseName, implSUf, implIdx, "_type",
                    "IecVarAccessLibrary.SymbolicVarsBase.InstancePathBuildingNodeType.StructuredNode");
                if (Writer.ExportNamespaceNodeFlags)
                {
                    var value = NamespaceFlagFormatter.GetIecRepresentation(node.NamespaceNodeFlagsValue);
                    Writer.WriteArrayAssignment(fatherArrayBaseName, implSUf, implIdx, "_eNamespaceNodeFlags", value);
                }

                // Attributes are written only when branch attributes are enabled and the branch
                // has some; each slot of the branch's attribute array gets the address of the GVL
                // member named by the attribute's Id.
                if (Writer.WriteAttributesForBranchNodes && node.CommentsOrAttributesForRuntimeCount > 0)
                {
                    Writer.WriteArrayAssignment(fatherArrayBaseName, implSUf, implIdx, "_numOfAttributes", 
                        node.CommentsOrAttributesForRuntimeCount.ToString(CultureInfo.InvariantCulture));
                    Writer.WriteArrayMemberAddressAssignment(fatherArrayBaseName, implSUf, implIdx, "_pAttributes",
                        node.InstanceBaseName, SuffixType.Attributes);
                    var index = 0;
                    foreach (var attr in node.CommentsAndAttributesForRuntime)
                    {
                        Writer.WriteArrayAssignmentReferencingOtherMemberByAddress(node.InstanceBaseName, SuffixType.Attributes, index, attr.Id);
                        index++;
                    }
                }

                VisitChildren(node);
            }

            /// <summary>
            /// A node whose parent is a real branch points _Father at that parent's entry, which
            /// lives in the grandparent's arrays. Example: node under B, B under A writes _Father
            /// := __Symbols.A_&lt;B's suffix&gt;[B.BranchNodeIndex]. Children of the root, or of
            /// the virtual root, point at the root instance instead.
            /// </summary>
            private void WriteFatherNodeAssignment(NameSpaceTreeNode node, string father, SuffixType implSuf, int implIdx)
            {
                var virtualRoot = Model.NameSpaceRoot.VirtualOrRealRootNode;
                var parentBranch = node.ParentNode as NameSpaceBranchNode;
                // The virtual root is treated like the root even though it is a branch node.
                if (parentBranch != null && parentBranch != virtualRoot)
                {
                    var fatherFather = node.ParentNode.ParentNode.InstanceBaseName;
                    Writer.WriteArrayAssignmentOfTreeNode(father, implSuf, implIdx, "_Father", 
                        fatherFather, parentBranch.ImplementationArraySuffix, parentBranch.BranchNodeIndex);
                }
                else
                {
                    // Here father is the root's base name, so the target is
                    // __Symbols.father_<Root>.
                    Writer.WriteArrayAssignmentOfRoot(father, implSuf, implIdx, "_Father", father);                    
                }
            }

            public void Visit(NameSpaceVariableNode node)
            {
                WriteNamespaceVariableNodeCommon(node);
            }

            public void Visit(NameSpaceDirectAddressVariableNode node)
            {
                WriteNamespaceVariableNodeCommon(node);
            }

            public void Visit(NameSpaceVariablePropertyNode node)
            {
                WriteNamespaceVariableNodeCommon<ExportedVariablePropertyVariable>(node);
            }

            /// <summary>
            /// Writes the common leaf fields, then _pAddress as the address of the exported
            /// variable by its fully qualified name.
            /// </summary>
            private void WriteNamespaceVariableNodeCommon<T>(NameSpaceLeafNode<T> node) where T : AbstractExportedVariable
            {
                var father = node.ParentNode.InstanceBaseName;
                var implSUf = node.ImplementationArraySuffix;
                var implIdx = node.LeafNodeIndex;

                WriteCommonLeafNodeInitialization(node, father, implSUf, implIdx, false);

                // ------------ Own: -------------
                var fqString = node.Variable.GetFullyQualifiedVariableIdentifier();
                
                var exportedReferenceSignature = node.Variable.ExportedTypesSignature as ExportedReferenceSignature;
                // Non-cyclic references use __REFADR; cyclic ones, declared with the simple
                // descriptor type, fall back to ADR like plain variables.
                if ((exportedReferenceSignature != null) && !exportedReferenceSignature.CreatesCycle)
                {
                    Writer.WriteArrayMemberReferenceAddressAssignmentOfFullyQualifiedInstance(father, 
                        implSUf, implIdx, "_pAddress", fqString);
                }
                else
                {
                    Writer.WriteArrayMemberAddressAssignmentOfFullyQualifiedInstance(father, implSUf, implIdx, "_pAddress", fqString);
                }
            }

            /// <summary>
            /// Shared by variable and call-property leaves: interface slot, father, name, type
            /// descriptor, access rights, OPC UA attributes and node flags. forceNodeFlags writes
            /// flags even when namespace node flags are not exported.
            /// </summary>
            private void WriteCommonLeafNodeInitialization(NameSpaceLeafNode node, string father, SuffixType implSuf, int implIdx, bool forceNodeFlags) 
            {
                // ------------------ Common : -------------
                Writer.WriteArrayAssignmentReferencingOtherArray(father, SuffixType.Itf, 
                    node.InterfaceIndex, father, node.ImplementationArraySuffix, implIdx);

                WriteFatherNodeAssignment(node, father, implSuf, implIdx);

                Writer.WriteArrayMemberStringAddressAssignment(father, implSuf, 
                    implIdx, "_pstName", node.Name);
                // _ITypeDesc copies the type's descriptor variable, which the type-tree step has
                // already filled earlier in the same body.
                Writer.WriteArrayAssignmentReferencingOtherMember(father, implSuf, 
                    implIdx, "_ITypeDesc", node.Variable.ExportedTypesSignature.InstanceBaseName);
                // Access rights are written as the integer value of EffectiveAccess.
                Writer.WriteArrayAssignment(father, implSuf, implIdx, "_accessRights", 
                    ((int)node.Variable.EffectiveAccess).ToString(CultureInfo.InvariantCulture));

                int attributeCount = 0;
                // Per-variable attributes are written only with OPC UA support; otherwise the
                // count stays 0 and the block below is skipped.
                if (Writer.Model.SupportOpcua)
                {
                    if (node.Variable.CommentsAndAttributes != null)
                    {
                        attributeCount = node.Variable.CommentsAndAttributes.AttributesAndCommentsCountRuntime;
                    }
                }
                if (attributeCount > 0)
                {
                    Writer.WriteArrayAssignment(father, implSuf, implIdx, "_numOfAttributes",
                        attributeCount.ToString(CultureInfo.InvariantCulture));
                    Writer.WriteArrayMemberAddressAssignment(father, implSuf, implIdx, "_pAttributes",
                        node.Variable.InstanceBaseName, SuffixType.Attributes);

                    int attrIdx = 0;
                    foreach (var attr in node.Variable.CommentsAndAttributes.AttributesAndCommentsRuntime)
                    {
                        Writer.WriteArrayAssignmentReferencingOtherMemberByAddress(node.Variable.InstanceBaseName, SuffixType.Attributes, attrIdx, attr.Id);
                        attrIdx++;
                    }
                }

                // Flags are written only when non-zero and either exported or forced, as for call
                // properties under PropertyFixForSp10.
                if ((Writer.ExportNamespaceNodeFlags || forceNodeFlags) && node.NamespaceNodeFlagsValue != 0)
                {
                    Writer.WriteArrayAssignment(father, implSuf, implIdx, "_eNamespaceNodeFlags", NamespaceFlagFormatter.GetIecRepresentation(node.NamespaceNodeFlagsValue));
                }
            }

            /// <summary>
            /// A call property leaf points _pAddress at its PropertyInfo entry in the parent's
            /// arrays and fills that entry's getter and setter addresses according to its access
            /// rights.
            /// </summary>
            public void Visit(NameSpaceCallPropertyNode node)
            {
                var fatherBaseName = node.ParentNode.InstanceBaseName;
                var implSUf = node.ImplementationArraySuffix;
                var implIdx = node.LeafNodeIndex;
                var propIdx = node.PropertyNodeIndex;

                WriteCommonLeafNodeInitialization(node, fatherBaseName, implSUf, implIdx, 
                    Model.PropertyFixForSp10);

                //Assign LeafTreeNode to PropInfo
                Writer.WriteArrayMemberAssignmentReferencingOtherArrayByAdress(fatherBaseName, implSUf, 
                    implIdx, "_pAddress", fatherBaseName, SuffixType.PropertyInfo, propIdx);

                // Builds prefix + __get + name, then reuses the builder for __set. Example: prefix
                // P. and name Val give P.__getVal and P.__setVal; the capacity reserves exactly 5
                // characters for either infix.
                var prefix = node.VariableTyped.GetFullyQualifiedVariablePrefix();
                StringBuilder str = new StringBuilder(prefix.Length + 5 + node.Variable.Name.Length);
                str.Append(prefix);
                if (node.Variable.EffectiveAccess.HasFlag(SymbolAccess.Read))
                {
                    Debug.Assert(node.Variable.Variable.HasAttribute(CompileAttributes.ATTRIBUTE_GET));
                    str.Append("__get");
                    str.Append(node.Variable.Name);
                    var fqname = str.ToString();
                    Writer.WriteArrayMemberAddressAssignmentOfFullyQualifiedInstance(fatherBaseName, SuffixType.PropertyInfo, propIdx, "ppfGet", fqname);
                }

                if (node.Variable.EffectiveAccess.HasFlag(SymbolAccess.Write))
                {
                    Debug.Assert(node.Variable.Variable.HasAttribute(CompileAttributes.ATTRIBUTE_SET));
                    // Truncating to the prefix length removes __get and the name, so the setter
                    // name does not inherit them.
                    str.Length = prefix.Length;
                    str.Append("__set");
                    str.Append(node.Variable.Name);
                    var fqname = str.ToString();
                    Writer.WriteArrayMemberAddressAssignmentOfFullyQualifiedInstance(fatherBaseName, SuffixType.PropertyInfo, propIdx, "ppfSet", fqname);
                }
            }
        }

        /// <summary>
        /// Writes the init assignments for every exported type descriptor and, through the member
        /// visits, every component entry. One visitor instance numbers the type-list slots in visit
        /// order.
        /// </summary>
        sealed class InitTypeTreeVisitor : AbstractVisitor, IExportedTypeSignatureVisitor, IExportedTypeMemberVisitor
        {
            /// <summary>
            /// Selects whether the enum's resolved InitialValues are preferred over each member's
            /// declared Initial text.
            /// </summary>
            private readonly bool _fix_enum_literals = CompilerVersions.GE_V35_6_40;
            /// <summary>
            /// Next free type-list slot; starts at 0 and grows by one for each type registered
            /// while OPC UA is on.
            /// </summary>
            private Int32 _indexInBrowseableTypeList;

            public InitTypeTreeVisitor(TextualLanguageModelWriter writer) : base(writer) 
            {
            }

            #region Helper methods
            /// <summary>
            /// Writes type class, data size and swap size, and registers the type in the type list
            /// when OPC UA is on.
            /// </summary>
            private void AssignBasicValues(ExportedTypesSignature exportSignature)
            {
                var declaredName = exportSignature.InstanceBaseName;
                
                Writer.WriteVariableMemberAssignment(declaredName, "_typeClass", TextualLanguageModelWriter.QualifyTypeClass(exportSignature));
                Writer.WriteVariableMemberAssignment(declaredName, "_dwSize", exportSignature.OutputDataSize.ToString(CultureInfo.InvariantCulture));
                Writer.WriteVariableMemberAssignment(declaredName, "_dwSwapSize", exportSignature.OutputSwapSize.ToString(CultureInfo.InvariantCulture));

                // Registration is what advances the shared type-list index.
                if (Model.SupportOpcua)
                {
                    Writer.WriteQueryInterfaceTypeListAssignment(declaredName, ref _indexInBrowseableTypeList);
                }
            }
            
            #endregion

            public void Visit(ExportedInterfaceUnionSignature exportSignature)
            {
                AssignBasicValues(exportSignature);
            }

            public void Visit(ExportedPointerSignature exportSignature)
            {
                AssignBasicValues(exportSignature);
            }

            /// <summary>
            /// With GenerateSubrangeType the descriptor carries name, base descriptor and both
            /// borders, matching the subrange descriptor type the declaration pass chose; otherwise
            /// it is treated as a basic type.
            /// </summary>
            public void Visit(ExportedSubrangeSignature exportSignature)
            {
                if (Model.GenerateSubrangeType)
                {
                    var exportedTypeName = exportSignature.InstanceBaseName;

                    Writer.WriteVariableMemberAssignment(exportedTypeName, "_typeClass", TextualLanguageModelWriter.QualifyTypeClass(exportSignature));
                    Writer.WriteVariableMemberAssignment(exportedTypeName, "_dwSize", exportSignature.OutputDataSize.ToString(CultureInfo.InvariantCulture));
                    Writer.WriteVariableMemberAssignment(exportedTypeName, "_dwSwapSize", exportSignature.OutputSwapSize.ToString(CultureInfo.InvariantCulture));

                    //Write Fullqualified Name:
                    var fullyQualifiedName = exportSignature.GetFullQualifiedInstanceIdentifier();
                    Writer.WriteVariableMemberStringAddressAssignment(exportedTypeName, "_pszName", fullyQualifiedName);
                    
                    // The base descriptor is copied by value.
                    Writer.WriteVariableMemberAssignmentOfOtherMember(exportedTypeName, "_IBaseTypeDesc", exportSignature.BaseSignature.InstanceBaseName);
                    Writer.WriteVariableMemberLWordValueAssignment(exportedTypeName, "_lwLowerBorder", Common.IecStringForLiteralValue(exportSignature.LowerBorder));
                    Writer.WriteVariableMemberLWordValueAssignment(exportedTypeName, "_lwUpperBorder", Common.IecStringForLiteralValue(exportSignature.UpperBorder));

                    if (Model.SupportOpcua)
                    {
                        Writer.WriteQueryInterfaceTypeListAssignment(exportedTypeName, ref _indexInBrowseableTypeList);
                    }
                }
                else
                {
                    AssignBasicValues(exportSignature);
                }
            }

            public void Visit(ExportedSimpleSignature exportSignature)
            {
                AssignBasicValues(exportSignature);
            }

            /// <summary>
            /// Writes class, sizes, the optional OPC UA name and attributes, the value table and,
            /// when any member has runtime attributes, the per-member attribute tables.
            /// </summary>
            public void Visit(ExportedEnumSignature exportSignature)
            {
                var exportedTypeName = exportSignature.InstanceBaseName;

                // The type class comes from the enum's base signature, so the descriptor carries
                // the underlying type's class.
                Writer.WriteVariableMemberAssignment(exportedTypeName, "_typeClass", QualifyTypeClass(exportSignature.BaseSignature));
                Writer.WriteVariableMemberAssignment(exportedTypeName, "_dwSize", exportSignature.OutputDataSize.ToString(CultureInfo.InvariantCulture));
                Writer.WriteVariableMemberAssignment(exportedTypeName, "_dwSwapSize", exportSignature.OutputSwapSize.ToString(CultureInfo.InvariantCulture));

                if (Model.SupportOpcua)
                {
                    //Write Fullqualified Name:
                    var fullyQualifiedName = exportSignature.GetFullQualifiedInstanceIdentifier();
                    Writer.WriteVariableMemberStringAddressAssignment(exportedTypeName, "_pszName", fullyQualifiedName);
                    
                    Writer.WriteQueryInterfaceTypeListAssignment(exportedTypeName, ref _indexInBrowseableTypeList);

                    WriteTypeAttributeListIf(exportSignature.CommentsAndAttributes, exportedTypeName);
                }

                // The value count is written even for an empty enum; the value array is only
                // pointed at when members exist, since it is declared only then.
                var enumMembers = exportSignature.EnumMembers;
                Writer.WriteVariableMemberAssignment(exportedTypeName, "_numOfEnumValues", enumMembers.Length.ToString(CultureInfo.InvariantCulture));
                if (enumMembers.Length != 0)
                {
                    Writer.WriteVariableMemberAssignmentOfOtherMemberByAddress(exportedTypeName, "_enumValues", exportedTypeName, SuffixType.EnumMembers);

                    for (int i = 0; i < enumMembers.Length; i++)
                    {
                        string initValueInIec = null;
                        // Value choice: the resolved initial value when enabled and present, else
                        // the member's Initial text, else 0. Example: a member with neither gets
                        // TO_LWORD(0).
                        if (_fix_enum_literals && (exportSignature.InitialValues[i] != null))
                        {
                            initValueInIec = Common.IecStringForLiteralValue(exportSignature.InitialValues[i]);
                        }

                        if (initValueInIec == null)
                        {
                            if (enumMembers[i].Initial != null)
                            {
                                initValueInIec = enumMembers[i].Initial.ToString();
                            }
                            else
                            {
                                initValueInIec = "0";
                            }
                        }

                        Writer.WriteArrayMemberLWordValueAssignment(exportedTypeName, SuffixType.EnumMembers, i, "value", initValueInIec);

                        Writer.WriteArrayMemberStringAddressAssignment(exportedTypeName, SuffixType.EnumMembers, i, "pValueName", enumMembers[i].OrgName);
                    }
                }


                // Runs only with OPC UA support and when at least one member has runtime
                // attributes, the same Any test the declaration pass uses.
                if (Writer.Model.SupportOpcua && exportSignature.MemberCommentsAndAttributes != null)
                {
                    //If there is anything to write at all:
                    if (exportSignature.MemberCommentsAndAttributes.Any(e => e != null && e.AttributesAndCommentsCountRuntime > 0))
                    {
                        Writer.WriteVariableMemberAssignmentOfOtherMemberByAddress(exportedTypeName, "_pEnumAttributes", exportedTypeName, SuffixType.EnumMemberAttributes);
                        for (int memberIndex = 0; memberIndex < exportSignature.MemberCommentsAndAttributes.Length; ++memberIndex)
                        {
                            var memberAttributes = exportSignature.MemberCommentsAndAttributes[memberIndex];

                            if (memberAttributes != null)
                            {
                                var count = memberAttributes.AttributesAndCommentsCountRuntime;
                                if (count != 0)
                                {
                                    // target names the member's entry in the per-member table,
                                    // e.g. E_<suffix>[2], and is used as a plain name by the
                                    // member-assignment helpers.
                                    var target = string.Format(CultureInfo.InvariantCulture, "{0}_{1}[{2}]", exportedTypeName, SuffixType.EnumMemberAttributes, memberIndex);
                                    Writer.WriteVariableMemberAssignment(target, "nNumOfAttributes", count.ToString(CultureInfo.InvariantCulture));

                                    // Built the same way as
                                    // WriteIndexedArrayForEnumMemberAttributeListDeclarationIfCount
                                    // names the declared array.
                                    var suffixIdentifier = string.Format(CultureInfo.InvariantCulture, "{0}_{1}_{2}", exportedTypeName, SuffixType.EnumMemberAttributes, memberIndex);
                                    Writer.WriteVariableMemberAddressAssignment(target, "pAttributes", suffixIdentifier);

                                    var attrIndex = 0;
                                    foreach (var attr in memberAttributes.AttributesAndCommentsRuntime)
                                    {
                                        Writer.WriteArrayAssignmentReferencingOtherMemberByAddress(suffixIdentifier, attrIndex, attr.Id);
                                        attrIndex++;
                                    }
                                }
                            }
                        }
                    }
                }


            }

            /// <summary>
            /// Writes the basic values, marks the descriptor as a reference, and copies the base
            /// descriptor; with ReferenceFixForSp11 it also writes nesting depth and a REFERENCE TO
            /// name.
            /// </summary>
            public void Visit(ExportedReferenceSignature exportSignature)
            {
                var exportedTypeName = exportSignature.InstanceBaseName;

                AssignBasicValues(exportSignature);
                Writer.WriteVariableMemberAssignment(exportedTypeName, "_typeFlags", "IecVarAccessLibrary.SymbolicVarsBase.TypeFlags.TYPEFLAG_REFERENCE");
                Writer.WriteVariableMemberAssignmentOfOtherMember(exportedTypeName, "_IBaseTypeDesc", exportSignature.BaseSignature.InstanceBaseName);

                // Example name: a base type T gives REFERENCE TO T as the stored string.
                if (Model.ReferenceFixForSp11)
                {
                    Writer.WriteVariableMemberAssignment(exportedTypeName, "_maxNestingDepth", exportSignature.MaxPropertyReferenceNestingDepth.ToString(CultureInfo.InvariantCulture));
                    var qualifiedName = "REFERENCE TO " + exportSignature.BaseSignature.GetFullQualifiedInstanceIdentifier();
                    Writer.WriteVariableMemberStringAddressAssignment(exportedTypeName, "_pszName", qualifiedName);
                }
            }

            /// <summary>
            /// Writes size, name and base pointer, plus type-list registration and attributes with
            /// OPC UA; no type class is written here.
            /// </summary>
            public void Visit(ExportedAliasTypeSignature exportSignature)
            {
                var exportedTypeName = exportSignature.InstanceBaseName;

                Writer.WriteVariableMemberAssignment(exportedTypeName, "_dwSize", exportSignature.OutputDataSize.ToString(CultureInfo.InvariantCulture));

                //Write Fullqualified Name:
                var fullyQualifiedName = exportSignature.GetFullQualifiedInstanceIdentifier();
                Writer.WriteVariableMemberStringAddressAssignment(exportedTypeName, "_pszName", fullyQualifiedName);

                // _pIBaseTypeDesc holds the base descriptor's address rather than a copy.
                Writer.WriteVariableMemberAssignmentOfOtherMemberByAddress(exportedTypeName, "_pIBaseTypeDesc", exportSignature.BaseSignature.InstanceBaseName);

                if (Model.SupportOpcua)
                {
                    Writer.WriteQueryInterfaceTypeListAssignment(exportedTypeName, ref _indexInBrowseableTypeList);

                    WriteTypeAttributeListIf(exportSignature.CommentsAndAttributes, exportedTypeName);
                }
            }

            /// <summary>
            /// Visits the members first, which writes their Components entries, then sizes, OPC UA
            /// data and the component lists. Returns the descriptor variable name.
            /// </summary>
            private string WriteUserDefTypeSignature(AbstractExportedUserDefTypeSignature exportSignature, string pouType)
            {
                foreach (var member in exportSignature.ExportedMembers)
                {
                    member.Visit(this);
                }

                var exportedTypeName = exportSignature.InstanceBaseName;
                var typeClass = TextualLanguageModelWriter.QualifyTypeClass(exportSignature);

                // Combines the type class and POU type with a bitwise OR in UINT and converts the
                // result back to INT.
                string stTypeFlags = string.Format("UINT_TO_INT(INT_TO_UINT({0}) OR INT_TO_UINT({1}))", typeClass, pouType);

                Writer.WriteVariableMemberAssignment(exportedTypeName, "_dwSize", exportSignature.OutputDataSize.ToString(CultureInfo.InvariantCulture));
                Writer.WriteVariableMemberAssignment(exportedTypeName, "_dwNativeSize", exportSignature.NativeSize.ToString(CultureInfo.InvariantCulture));



                // Without OPC UA, no type class, name, type-list slot, base or attributes are
                // written for user-defined types.
                if (Model.SupportOpcua)
                {
                    Writer.WriteVariableMemberAssignment(exportedTypeName, "_typeClass", stTypeFlags);

                    //Write Fullqualified Name:
                    var fullyQualifiedName = exportSignature.GetFullQualifiedInstanceIdentifier();
                    Writer.WriteVariableMemberStringAddressAssignment(exportedTypeName, "_pszName", fullyQualifiedName);

                    Writer.WriteQueryInterfaceTypeListAssignment(exportedTypeName, ref _indexInBrowseableTypeList);

                    if (exportSignature.BaseSignature != null)
                    {
                        Writer.WriteVariableMemberAssignmentOfOtherMember(exportedTypeName, "_IBaseTypeDesc", exportSignature.BaseSignature.InstanceBaseName);
                    }

                    WriteTypeAttributeListIf(exportSignature.CommentsAndAttributes, exportedTypeName);
                }

                WriteMemberComponentLists(exportSignature, exportedTypeName);

                return exportedTypeName;
            }

            /// <summary>
            /// Writes the component count and list pointers. An empty type gets 0 for both
            /// pointers; a type whose members are already alphabetical reuses ComponentsPtr as the
            /// sorted list.
            /// </summary>
            private void WriteMemberComponentLists(AbstractExportedUserDefTypeSignature exportSignature, string name)
            {
                int memberCount = exportSignature.ExportedMemberCount;
                Writer.WriteVariableMemberAssignment(name, "_iComponents", memberCount.ToString(CultureInfo.InvariantCulture));

                if (memberCount > 0)
                {
                    Writer.WriteVariableMemberAssignmentOfOtherMemberByAddress(name, "_Components", name, SuffixType.ComponentsPtr);
                }
                else
                {
                    Writer.WriteVariableMemberAssignment(name, "_Components", "0");
                }

                // The three cases match the declaration pass, which declares SortedComponentsPtr
                // only for a non-empty, not already sorted type with GenerateSortedTypeMemberList.
                if (Model.GenerateSortedTypeMemberList)
                {
                    if (memberCount == 0)
                    {
                        Writer.WriteVariableMemberAssignment(name, "_SortedComponents", "0");
                    }
                    else if (exportSignature.MembersAreAlphabeticallySortedByChance)
                    {
                        //sorted members list points directly to member list
                        Writer.WriteVariableMemberAssignmentOfOtherMemberByAddress(name, "_SortedComponents", name, SuffixType.ComponentsPtr);
                    }
                    else
                    {
                        //sorted members list points to sorted list
                        Writer.WriteVariableMemberAssignmentOfOtherMemberByAddress(name, "_SortedComponents", name, SuffixType.SortedComponentsPtr);
                        // Sorted slot i points at the component of the i-th member alphabetically.
                        // Example: members declared b, a give Sorted[0] := ADR(Components[1]) and
                        // Sorted[1] := ADR(Components[0]).
                        var i = 0;
                        foreach (var alphaVariable in exportSignature.AlphabeticallySortedTypeMembers)
                        {
                            Writer.WriteArrayAssignmentReferencingParallelArrayByAddress(exportSignature.InstanceBaseName, SuffixType.SortedComponentsPtr, i, SuffixType.Components, alphaVariable.IndexInComponentTable);
                            i++;
                        }
                    }
                }
            }

            /// <summary>
            /// Returns without writing when OPC UA is off, no info exists, or the runtime count is
            /// 0; otherwise writes count, pointer and one address per attribute.
            /// </summary>
            private void WriteTypeAttributeListIf(CommentAndAttributeInfo cas, string name)
            {
                if (!Writer.Model.SupportOpcua)
                {
                    return;
                }

                if (cas == null)
                {
                    return;
                }
                var attrCount = cas.AttributesAndCommentsCountRuntime;
                if (attrCount == 0)
                {
                    return;
                }

                Writer.WriteVariableMemberAssignment(name, "_numOfAttributes", attrCount.ToString(CultureInfo.InvariantCulture));
                Writer.WriteVariableMemberAddressAssignment(name, "_pAttributes", name, SuffixType.Attributes);
                var idx = 0;
                foreach (var attr in cas.AttributesAndCommentsRuntime)
                {
                    Writer.WriteArrayAssignmentReferencingOtherMemberByAddress(name, SuffixType.Attributes, idx, attr.Id);
                    idx++;
                }
            }

            /// <summary>
            /// Derives the POU type from the signature and delegates to WriteUserDefTypeSignature.
            /// </summary>
            public void Visit(ExportedUserDefTypeSignature exportSignature)
            {
                var pouType = GetPouType(exportSignature.Signature);
                WriteUserDefTypeSignature(exportSignature, pouType);
            }

            /// <summary>
            /// Functions, function blocks and programs map to their POU type constants; every other
            /// POU type is treated as a structure.
            /// </summary>
            private static string GetPouType(ISignature signature)
            {
                string pouType;
                if (signature.POUType == Operator.FUNCTION)
                {
                    pouType = "IecVarAccessLibrary.SymbolicVarsBase.POUTypeClass.TYPE_POU_FUNCTION";
                }
                else if (signature.POUType == Operator.FUNCTION_BLOCK)
                {
                    pouType = "IecVarAccessLibrary.SymbolicVarsBase.POUTypeClass.TYPE_POU_FUNCTION_BLOCK";
                }
                else if (signature.POUType == Operator.PROGRAM)
                {
                    pouType = "IecVarAccessLibrary.SymbolicVarsBase.POUTypeClass.TYPE_POU_PROGRAM";
                }
                else
                {
                    pouType = "IecVarAccessLibrary.SymbolicVarsBase.POUTypeClass.TYPE_POU_STRUCTURE";
                }
                return pouType;
            }

            /// <summary>
            /// Unions share the user-defined path, with the union POU type.
            /// </summary>
            public void Visit(ExportedUnionTypeSignature exportSignature)
            {
                var pouType = "IecVarAccessLibrary.SymbolicVarsBase.POUTypeClass.TYPE_POU_UNION";

                WriteUserDefTypeSignature(exportSignature, pouType);
            }

            /// <summary>
            /// Bit fields add their bit offset to the basic values.
            /// </summary>
            public void Visit(ExportedBitFieldSignature exportSignature)
            {
                AssignBasicValues(exportSignature);

                var exportedTypeName = exportSignature.InstanceBaseName;

                Writer.WriteVariableMemberAssignment(exportedTypeName, "_byBitOffset", exportSignature.BitOffset.ToString(CultureInfo.InvariantCulture));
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
            /// Writes base descriptor, native and output size, dimension count and each dimension's
            /// bounds, then registers the type with OPC UA.
            /// </summary>
            private void VisitAbstractArraySignature(ExportedAbstractArraySignature exportSignature)
            {
                var exportedTypeName = exportSignature.InstanceBaseName;

                Writer.WriteVariableMemberAssignmentOfOtherMember(exportedTypeName, "_IBaseTypeDesc", exportSignature.BaseSignature.InstanceBaseName);
                
                var dwNativeSize = exportSignature.NativeSize.ToString(CultureInfo.InvariantCulture);
                Writer.WriteVariableMemberAssignment(exportedTypeName, "_dwNativeSize", dwNativeSize);
                
                var dwSize = exportSignature.OutputDataSize.ToString(CultureInfo.InvariantCulture);
                Writer.WriteVariableMemberAssignment(exportedTypeName, "_dwSize", dwSize);

                // LowerBounds and UpperBounds are read in parallel. Example: bounds 1..3 and 0..4
                // give _iDimensions 2, _Dimension[0] 1..3 and _Dimension[1] 0..4.
                var iDimensions = exportSignature.UpperBounds.Length.ToString(CultureInfo.InvariantCulture);
                Writer.WriteVariableMemberAssignment(exportedTypeName, "_iDimensions", iDimensions);

                for (int i = 0; i < exportSignature.UpperBounds.Length; i++)
                {
                    var lowStr = exportSignature.LowerBounds[i].ToString(CultureInfo.InvariantCulture);
                    var highStr = exportSignature.UpperBounds[i].ToString(CultureInfo.InvariantCulture);

                    Writer.WriteArrayDimensionAssignment(exportedTypeName, "_Dimension", i, "MinRange", lowStr);
                    Writer.WriteArrayDimensionAssignment(exportedTypeName, "_Dimension", i, "MaxRange", highStr);
                }

                if (Model.SupportOpcua)
                {
                    Writer.WriteQueryInterfaceTypeListAssignment(exportedTypeName, ref _indexInBrowseableTypeList);
                }
            }

            /// <summary>
            /// With PropertyFixForSp10 the descriptor gets class, size, base and nesting depth;
            /// otherwise basic values, and the base only with the GE_V35_9_0 flag.
            /// </summary>
            public void Visit(ExportedPropertySignature exportSignature)
            {
                var exportedTypeName = exportSignature.InstanceBaseName;

                // The type-list registration happens only inside this branch when OPC UA is on;
                // the else branch registers through AssignBasicValues.
                if (Model.PropertyFixForSp10)
                {
                    Writer.WriteVariableMemberAssignment(exportedTypeName, "_typeClass", TextualLanguageModelWriter.QualifyTypeClass(exportSignature));
                    Writer.WriteVariableMemberAssignment(exportedTypeName, "_dwSize", exportSignature.OutputDataSize.ToString(CultureInfo.InvariantCulture));
                    Writer.WriteVariableMemberAssignmentOfOtherMember(exportedTypeName, "_IBaseTypeDesc", exportSignature.BaseSignature.InstanceBaseName);
                    Writer.WriteVariableMemberAssignment(exportedTypeName, "_maxNestingDepth", exportSignature.MaxPropertyReferenceNestingDepth.ToString(CultureInfo.InvariantCulture));
                    if (Model.SupportOpcua)
                    {
                        Writer.WriteQueryInterfaceTypeListAssignment(exportedTypeName, ref _indexInBrowseableTypeList);
                    }
                }
                else
                {
                    AssignBasicValues(exportSignature);
                    if (CompilerVersions.GE_V35_9_0)
                    {
                        Writer.WriteVariableMemberAssignmentOfOtherMember(exportedTypeName, "_IBaseTypeDesc", exportSignature.BaseSignature.InstanceBaseName);
                    }
                }
            }

            /// <summary>
            /// Fills the member's Components entry, points its _pAddress at its PropertyInfo entry,
            /// and stores the getter and setter addresses according to access rights.
            /// </summary>
            public void Visit(ExportedCallPropertyTypeMember exportedTypeMember)
            {
                // Two indices: IndexInComponentTable selects the Components entry, IndexInParent
                // the PropertyInfo entry.
                var indexInParent = exportedTypeMember.IndexInParent;
                var indexInComponents = exportedTypeMember.IndexInComponentTable;

                var father = WriteStandardTypeMemberInitCode(exportedTypeMember, indexInComponents);
                // _pAddress holds the address of this property's PropertyInfo entry.
                Writer.WriteArrayAssignmentReferencingOtherMemberByAddress(father, SuffixType.Components, indexInComponents, "_pAddress", father, SuffixType.PropertyInfo, indexInParent);

                if (exportedTypeMember.EffectiveAccess.HasFlag(SymbolAccess.Read))
                {
                    Debug.Assert(exportedTypeMember.Variable.HasAttribute(CompileAttributes.ATTRIBUTE_GET));
                    var fqString = exportedTypeMember.GetFullQualifiedInstanceIdentifier("__get");
                    Writer.WriteArrayMemberAddressAssignmentOfFullyQualifiedInstance(father, SuffixType.PropertyInfo, indexInParent, "ppfGet", fqString);
                }
                if (exportedTypeMember.EffectiveAccess.HasFlag(SymbolAccess.Write))
                {
                    Debug.Assert(exportedTypeMember.Variable.HasAttribute(CompileAttributes.ATTRIBUTE_SET));
                    var fqString = exportedTypeMember.GetFullQualifiedInstanceIdentifier("__set");
                    Writer.WriteArrayMemberAddressAssignmentOfFullyQualifiedInstance(father, SuffixType.PropertyInfo, indexInParent, "ppfSet", fqString);
                }
                // PropertyFixForSp10 sets the call-property flag regardless of the VAR section;
                // otherwise the first matching section flag wins in the order input, output,
                // in-out, var.
                if (Model.SupportOpcua || Model.PropertyFixForSp10)
                {
                    string classValue;
                    if (Model.PropertyFixForSp10)
                    {
                        classValue = "IecVarAccessLibrary.SymbolicVarsBase.NodeFlags.LTNF_CALL_PROP";
                    }
                    else if (exportedTypeMember.Variable.GetFlag(VarFlag.VAR_INPUT))
                    {
                        classValue = "IecVarAccessLibrary.SymbolicVarsBase.NodeFlags.LTNF_VAR_INPUT";
                    }
                    else if (exportedTypeMember.Variable.GetFlag(VarFlag.VAR_OUTPUT))
                    {
                        classValue = "IecVarAccessLibrary.SymbolicVarsBase.NodeFlags.LTNF_VAR_OUTPUT";
                    }
                    else if (exportedTypeMember.Variable.GetFlag(VarFlag.VAR_IN_OUT))
                    {
                        classValue = "IecVarAccessLibrary.SymbolicVarsBase.NodeFlags.LTNF_VAR_IN_OUT";
                    }
                    else if (exportedTypeMember.Variable.GetFlag(VarFlag.VAR))
                    {
                        classValue = "IecVarAccessLibrary.SymbolicVarsBase.NodeFlags.LTNF_VAR";
                    }
                    else
                    {
                        classValue = "IecVarAccessLibrary.SymbolicVarsBase.NodeFlags.LTNF_VAR_NONE";
                    }

                    // Members not declared in this type itself also get the inherited-member flag
                    // when FlagInheritedMembers is set.
                    if ((Model.FlagInheritedMembers) && !ReferenceEquals(exportedTypeMember.OriginatingSignature, exportedTypeMember.Parent))
                    {
                        classValue += " OR IecVarAccessLibrary.SymbolicVarsBase.NodeFlags.LTNF_INHERITED_MEMBER";
                    }

                    Writer.WriteArrayAssignment(father, SuffixType.Components, indexInComponents, "_dwFlags", classValue);
                }

                // A client offset of -1 is written as 16#FFFFFFFF; other values are written in
                // decimal.
                if (Model.GenerateExplicitOffsets)
                {
                    string clientOffsetValue;
                    var clientOffset = exportedTypeMember.ClientOffset;
                    if (clientOffset == -1)
                    {
                        clientOffsetValue = "16#FFFFFFFF";
                    }
                    else
                    {
                        clientOffsetValue = clientOffset.ToString(CultureInfo.InvariantCulture);
                    }
                    Writer.WriteArrayAssignment(father, SuffixType.Components, indexInComponents, "_clientOffset", clientOffsetValue);
                }
            }

            public void Visit(ExportedVariablePropertyTypeMember exportedTypeMember)
            {
                WriteExportedTypeMember(exportedTypeMember, true);
            }

            /// <summary>
            /// A member redirected to a static variable points into the namespace tree; all others
            /// get a full Components entry.
            /// </summary>
            public void Visit(ExportedTypeMember exportedTypeMember)
            {
                var redirect = exportedTypeMember.RedirectToStaticVar;
                if (redirect != null)
                {
                    WriteRedirectedTypeMember(exportedTypeMember, redirect);
                }
                else
                {
                    WriteExportedTypeMember(exportedTypeMember, false);
                }
            }

            public void Visit(ExportedParameterTypeMember exportedTypeMember)
            {
                WriteExportedTypeMember(exportedTypeMember, false);
            }

            /// <summary>
            /// Fills the standard entry with _pAddress as the compiler offset, then OPC UA flags
            /// and attributes and the optional client offset.
            /// </summary>
            private void WriteExportedTypeMember(AbstractExportedTypeMember exportedTypeMember, bool isVarProperty)
            {
                var indexInParent = exportedTypeMember.IndexInParent;

                var father = WriteStandardTypeMemberInitCode(exportedTypeMember, indexInParent);
                // _pAddress holds the member's compiler offset as a plain number, not an address.
                Writer.WriteArrayAssignment(father, SuffixType.Components, indexInParent, "_pAddress", exportedTypeMember.CompilerOffset.ToString(CultureInfo.InvariantCulture));

                if (Model.SupportOpcua)
                {
                    string classValue;
                    // With PropertyFixForSp10, a variable property is flagged as a property
                    // regardless of its VAR section; otherwise the first matching section flag
                    // wins.
                    if (Model.PropertyFixForSp10 & isVarProperty)
                    {
                        classValue = "IecVarAccessLibrary.SymbolicVarsBase.NodeFlags.LTNF_VAR_PROP";
                    }
                    else if (exportedTypeMember.Variable.GetFlag(VarFlag.VAR_INPUT))
                    {
                        classValue = "IecVarAccessLibrary.SymbolicVarsBase.NodeFlags.LTNF_VAR_INPUT";
                    }
                    else if (exportedTypeMember.Variable.GetFlag(VarFlag.VAR_OUTPUT))
                    {
                        classValue = "IecVarAccessLibrary.SymbolicVarsBase.NodeFlags.LTNF_VAR_OUTPUT";
                    }
                    else if (exportedTypeMember.Variable.GetFlag(VarFlag.VAR_IN_OUT))
                    {
                        classValue = "IecVarAccessLibrary.SymbolicVarsBase.NodeFlags.LTNF_VAR_IN_OUT";
                    }
                    else if (exportedTypeMember.Variable.GetFlag(VarFlag.VAR))
                    {
                        classValue = "IecVarAccessLibrary.SymbolicVarsBase.NodeFlags.LTNF_VAR";
                    }
                    else
                    {
                        classValue = "IecVarAccessLibrary.SymbolicVarsBase.NodeFlags.LTNF_VAR_NONE";
                    }

                    if ((Model.FlagInheritedMembers) && !ReferenceEquals(exportedTypeMember.OriginatingSignature, exportedTypeMember.Parent))
                    {
                        classValue += " OR IecVarAccessLibrary.SymbolicVarsBase.NodeFlags.LTNF_INHERITED_MEMBER";
                    }

                    Writer.WriteArrayAssignment(father, SuffixType.Components, indexInParent, "_dwFlags", classValue);
 
                    // Member attributes need both OPC UA and TypeMemberAttributeFixForSp11Patch1,
                    // the same flag under which the declaration pass declares the member's
                    // attribute array.
                    if (Model.TypeMemberAttributeFixForSp11Patch1 &&
                        exportedTypeMember.CommentsAndAttributes != null)
                    {

                        var attrCount = exportedTypeMember.CommentsAndAttributes.AttributesAndCommentsCountRuntime;
                        if (attrCount > 0)
                        {
                            Writer.WriteArrayAssignment(father, SuffixType.Components, indexInParent, "_numOfAttributes",
                                attrCount.ToString(CultureInfo.InvariantCulture));
                            Writer.WriteArrayMemberAddressAssignment(father, SuffixType.Components, indexInParent, "_pAttributes",
                                exportedTypeMember.InstanceBaseName, SuffixType.Attributes);

                            var attrIdx = 0;
                            foreach (var attr in exportedTypeMember.CommentsAndAttributes.AttributesAndCommentsRuntime)
                            {
                                Writer.WriteArrayAssignmentReferencingOtherMemberByAddress(exportedTypeMember.InstanceBaseName, SuffixType.Attributes, attrIdx, attr.Id);
                                attrIdx++;
                            }
                        }
                    }
                }

                // A client offset of -1 becomes 16#FFFFFFFF, anything else its decimal value.
                if (Model.GenerateExplicitOffsets)
                {
                    string clientOffsetValue;
                    var clientOffset = exportedTypeMember.ClientOffset;
                    if (clientOffset == -1)
                    {
                        clientOffsetValue = "16#FFFFFFFF";
                    }
                    else
                    {
                        clientOffsetValue = clientOffset.ToString(CultureInfo.InvariantCulture);
                    }
                    Writer.WriteArrayAssignment(father, SuffixType.Components, indexInParent, "_clientOffset", clientOffsetValue);
                }
            }

            /// <summary>
            /// A redirected member gets only _pAddress, access rights and its ComponentsPtr slot;
            /// name, type descriptor and father are not written.
            /// </summary>
            private void WriteRedirectedTypeMember(ExportedTypeMember exportedTypeMember, ExportedStaticVariable redirected)
            {
                var indexInParent = exportedTypeMember.IndexInParent;

                var father = exportedTypeMember.Parent.InstanceBaseName;

                var nsNode = redirected.NameSpaceNode;

                // _pAddress holds the address of the static variable's interface slot in its
                // namespace parent's Itf array.
                Writer.WriteArrayAssignmentReferencingOtherMemberByAddress(father, SuffixType.Components, indexInParent,
                    "_pAddress", nsNode.ParentNode.InstanceBaseName, SuffixType.Itf, nsNode.InterfaceIndex);

                Writer.WriteArrayAssignment(father, SuffixType.Components, indexInParent, "_accessRights",
                    ((int)exportedTypeMember.EffectiveAccess).ToString(CultureInfo.InvariantCulture));

                // ComponentsPtr[i] gets the address of Components[i], as for standard members.
                Writer.WriteArrayAssignmentReferencingParallelArrayByAddress(father, SuffixType.ComponentsPtr, indexInParent, SuffixType.Components);
            }

            /// <summary>
            /// Executable members carry no address, the execution flag and an all-ones client
            /// offset.
            /// </summary>
            public void Visit(ExportedExecutableTypeMember exportedTypeMember)
            {
                var indexInComponents = exportedTypeMember.IndexInComponentTable;

                var father = WriteStandardTypeMemberInitCode(exportedTypeMember, indexInComponents);

                Writer.WriteArrayAssignment(father, SuffixType.Components, indexInComponents, "_pAddress", "0");

                // Executable members are only expected with OPC UA, inherited-member flags and
                // explicit offsets, so the inherited flag below is added without checking
                // FlagInheritedMembers.
                System.Diagnostics.Trace.Assert(Model.SupportOpcua && Model.FlagInheritedMembers && Model.GenerateExplicitOffsets, "Invalid compiler version for exported executable member");

                string classValue = "IecVarAccessLibrary.SymbolicVarsBase.NodeFlags.LTNF_VAR_EXEC";
                if (!ReferenceEquals(exportedTypeMember.OriginatingSignature, exportedTypeMember.Parent))
                {
                    classValue += " OR IecVarAccessLibrary.SymbolicVarsBase.NodeFlags.LTNF_INHERITED_MEMBER";
                }
                Writer.WriteArrayAssignment(father, SuffixType.Components, indexInComponents, "_dwFlags", classValue);

                // The client offset is expected to be -1 and is written as 16#FFFFFFFF.
                System.Diagnostics.Trace.Assert(exportedTypeMember.ClientOffset == -1);
                Writer.WriteArrayAssignment(father, SuffixType.Components, indexInComponents, "_clientOffset", "16#FFFFFFFF");

            }

            /// <summary>
            /// Writes father 0, name, type descriptor, access rights and the ComponentsPtr slot for
            /// one member, and returns the parent's base name for further assignments.
            /// </summary>
            private string WriteStandardTypeMemberInitCode(AbstractExportedTypeMember exportedTypeMember, int indexInParent)
            {
                var father = exportedTypeMember.Parent.InstanceBaseName;

                // Type members have no father node, so _Father is 0.
                Writer.WriteArrayAssignment(father, SuffixType.Components, indexInParent, "_Father", "0");

                Writer.WriteArrayMemberStringAddressAssignment(father, SuffixType.Components, indexInParent, "_pstName", exportedTypeMember.Name);

                Writer.WriteArrayAssignmentReferencingOtherMember(father, SuffixType.Components, indexInParent, "_ITypeDesc",
                    exportedTypeMember.ExportedTypesSignature.InstanceBaseName);

                Writer.WriteArrayAssignment(father, SuffixType.Components, indexInParent, "_accessRights",
                    ((int)exportedTypeMember.EffectiveAccess).ToString(CultureInfo.InvariantCulture));

                // ComponentsPtr[i] gets the address of Components[i] at the same index.
                Writer.WriteArrayAssignmentReferencingParallelArrayByAddress(father, SuffixType.ComponentsPtr, indexInParent, SuffixType.Components);
                return father;
            }

            /// <summary>
            /// Fills the executable descriptor like a user-defined type, adds its call type index,
            /// and stores it into the call descriptor array.
            /// </summary>
            public void Visit(ExportedExecutableSignature exportSignature)
            {
                var pouType = GetPouType(exportSignature.Signature);

                foreach (var member in exportSignature.ExportedMembers)
                {
                    member.Visit(this);
                }

                var exportedTypeName = exportSignature.InstanceBaseName;
                var typeClass = TextualLanguageModelWriter.QualifyTypeClass(exportSignature);

                string stTypeFlags = string.Format("UINT_TO_INT(INT_TO_UINT({0}) OR INT_TO_UINT({1}))", typeClass, pouType);

                Writer.WriteVariableMemberAssignment(exportedTypeName, "_dwSize", exportSignature.OutputDataSize.ToString(CultureInfo.InvariantCulture));
                Writer.WriteVariableMemberAssignment(exportedTypeName, "_dwNativeSize", exportSignature.NativeSize.ToString(CultureInfo.InvariantCulture));
                Writer.WriteVariableMemberAssignment(exportedTypeName, "_typeClass", stTypeFlags);

                // The stored name is the descriptor variable name, not a fully qualified type
                // name.
                Writer.WriteVariableMemberStringAddressAssignment(exportedTypeName, "_pszName", exportedTypeName);

                if (exportSignature.BaseSignature != null)
                {
                    Writer.WriteVariableMemberAssignmentOfOtherMember(exportedTypeName, "_IBaseTypeDesc", exportSignature.BaseSignature.InstanceBaseName);
                }

                WriteTypeAttributeListIf(exportSignature.CommentsAndAttributes, exportedTypeName);
                WriteMemberComponentLists(exportSignature, exportedTypeName);
                // The same ExecutableIndex is the CASE label in the glue function and the slot in
                // the call descriptor array, which ties the descriptor to its dispatch branch.
                Writer.WriteVariableMemberAssignment(exportedTypeName, "_nMethodCallTypeIndex", exportSignature.ExecutableIndex.ToString(CultureInfo.InvariantCulture));
                
                // _definingSignature copies the containing type's descriptor only when the
                // executable belongs to a user-defined type.
                if (exportSignature.ContainingSignature is ExportedUserDefTypeSignature)
                {
                    Writer.WriteVariableMemberAssignmentOfOtherMember(exportedTypeName, "_definingSignature", exportSignature.ContainingSignature.InstanceBaseName);
                }

                // Stores this descriptor into its slot of the call descriptor array declared in
                // WriteVariableDeclarations.
                Writer.WriteCodeLine("\t" + GVL_NAME + ".{0}[{1}] := {2};", CALL_TYPEDESC_ARRAY, exportSignature.ExecutableIndex, exportSignature.InstanceBaseName);
            }
        }

        /// <summary>
        /// Base for the visitors: holds the writer and exposes its model.
        /// </summary>
        internal class AbstractVisitor
        {
            protected readonly TextualLanguageModelWriter Writer;

            protected AbstractVisitor(TextualLanguageModelWriter writer)
            {
                Writer = writer;
            }

            internal SymbolConfigDataModel Model
            {
                get
                {
                    return Writer.Model;
                }
            }

        }
        /// <summary>
        /// Default value has both names null, which the glue writer reads as a callable without
        /// parameters.
        /// </summary>
        internal struct CachedParameterSet
        {
            internal readonly string MemberName;
            internal readonly string TypeName;

            internal CachedParameterSet(string memberName, string typeName)
            {
                MemberName = memberName;
                TypeName = typeName;
            }
        }

        /// <summary>
        /// One per exported callable: its parameter struct, if any, and for instance calls the
        /// pointer member name and instance type.
        /// </summary>
        internal struct CallableInformationData
        {
            internal CachedParameterSet CachedParameterSet;
            internal ExportedExecutableSignature Callable;
            internal string InstancePointerName;
            internal string PointerType;
        }

        /// <summary>
        /// Declares one descriptor variable per exported type, plus the arrays that
        /// InitTypeTreeVisitor fills. The descriptor type chosen here must have the fields the init
        /// pass assigns.
        /// </summary>
        private sealed class DeclarationVisitor : AbstractVisitor, IExportedTypeSignatureVisitor
        {
            public DeclarationVisitor(TextualLanguageModelWriter parent)
                : base(parent)
            {
            }

            /// <summary>
            /// Uses the same sorted or unsorted choice as InitTypeTree, so declarations and init
            /// visit types in the same order.
            /// </summary>
            internal void WriteTypeTreeVariableDeclarations()
            {
                var exportedTypes = CompilerVersions.GE_V35_8_0
                    ? Model.AllExportedTypesSorted
                    : Model.AllExportedTypesUnsorted;
                foreach (var type in exportedTypes)
                {
                    type.Visit(this);
                }
            }

            public void Visit(ExportedInterfaceUnionSignature topLevelSignature)
            {
                Writer.WriteVariableDeclaration(topLevelSignature.InstanceBaseName, "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Simple");
            }

            public void Visit(ExportedPointerSignature exportedPointerSignature)
            {
                Writer.WriteVariableDeclaration(exportedPointerSignature.InstanceBaseName, "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Simple");
            }

            public void Visit(ExportedSubrangeSignature exportedSubrangeSignature)
            {
                if (Model.GenerateSubrangeType)
                {
                    Writer.WriteVariableDeclaration(exportedSubrangeSignature.InstanceBaseName, "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Subrange");
                }
                else
                {
                    Writer.WriteVariableDeclaration(exportedSubrangeSignature.InstanceBaseName, "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Simple");
                }
            }

            public void Visit(ExportedSimpleSignature exportedSimpleSignature)
            {
                Writer.WriteVariableDeclaration(exportedSimpleSignature.InstanceBaseName, "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Simple");
            }

            /// <summary>
            /// Declares attribute arrays first, then the descriptor with or without attribute
            /// support, then the value table.
            /// </summary>
            public void Visit(ExportedEnumSignature exportedEnumSignature)
            {
                var hasEnumAttributes = false;
                if (exportedEnumSignature.CommentsAndAttributes != null &&
                    exportedEnumSignature.CommentsAndAttributes.AttributesAndCommentsCountRuntime > 0)
                {
                    hasEnumAttributes = true;
                    Writer.WriteArrayDeclarationIfCount(exportedEnumSignature.InstanceBaseName,
                        SuffixType.Attributes, "POINTER TO STRING",
                        exportedEnumSignature.CommentsAndAttributes.AttributesAndCommentsCountRuntime);
                }
                if (exportedEnumSignature.MemberCommentsAndAttributes != null)
                {
                    if (exportedEnumSignature.MemberCommentsAndAttributes.
                        Any(e => e != null && e.AttributesAndCommentsCountRuntime > 0))
                    {
                        hasEnumAttributes = true;
                        // Sized by the full member count, so entries are indexed by member
                        // position even for members without attributes.
                        Writer.WriteArrayDeclarationIfCount(exportedEnumSignature.InstanceBaseName,
                            SuffixType.EnumMemberAttributes, "IecVarAccessLibrary.SymbolicVarsBase.IecVarAccess_Interfaces.EnumAttributes", exportedEnumSignature.MemberCommentsAndAttributes.Length);

                        for (int i = 0; i < exportedEnumSignature.MemberCommentsAndAttributes.Length; ++i)
                        {
                            var memberAttributes = exportedEnumSignature.MemberCommentsAndAttributes[i];
                            if (memberAttributes != null)
                            {
                                var count = memberAttributes.AttributesAndCommentsCountRuntime;
                                if (count != 0)
                                {
                                    // One pointer array per member with attributes, named by
                                    // member index.
                                    Writer.WriteIndexedArrayForEnumMemberAttributeListDeclarationIfCount(exportedEnumSignature.InstanceBaseName, i,
                                        "POINTER TO STRING", count);
                                }
                            }
                        }
                    }
                }

                // The with-attributes descriptor is chosen when either the enum or any member has
                // runtime attributes.
                if (hasEnumAttributes)
                {
                    Writer.WriteVariableDeclaration(exportedEnumSignature.InstanceBaseName, "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_EnumWithAttributes");
                }
                else
                {
                    Writer.WriteVariableDeclaration(exportedEnumSignature.InstanceBaseName, "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Enum");
                }

                // An empty enum declares no value table, matching the init pass, which points at
                // it only when members exist.
                var memberCount = exportedEnumSignature.EnumMembers.Length;
                Writer.WriteArrayDeclarationIfCount(exportedEnumSignature.InstanceBaseName, SuffixType.EnumMembers, "IecVarAccessLibrary.SymbolicVarsBase.IecVarAccess_Interfaces.EnumValues", memberCount);
            }

            /// <summary>
            /// A reference that creates a cycle is declared as a simple descriptor, and its leaves
            /// use ADR instead of __REFADR.
            /// </summary>
            public void Visit(ExportedReferenceSignature exportedReferenceSignature)
            {
                if (exportedReferenceSignature.CreatesCycle)
                {
                    Writer.WriteVariableDeclaration(exportedReferenceSignature.InstanceBaseName, "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Simple");
                }
                else
                {
                    Writer.WriteVariableDeclaration(exportedReferenceSignature.InstanceBaseName, "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Reference");
                }
            }

            /// <summary>
            /// Aliases with runtime attributes get the attribute-aware descriptor and a pointer
            /// array sized by the attribute count.
            /// </summary>
            public void Visit(ExportedAliasTypeSignature exportedAliasTypeSignature)
            {
                if (exportedAliasTypeSignature.CommentsAndAttributes != null &&
                    exportedAliasTypeSignature.CommentsAndAttributes.AttributesAndCommentsCountRuntime > 0)
                {
                    Writer.WriteVariableDeclaration(exportedAliasTypeSignature.InstanceBaseName, "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_AliasWithAttributes");
                    Writer.WriteArrayDeclarationIfCount(exportedAliasTypeSignature.InstanceBaseName, SuffixType.Attributes, "POINTER TO STRING", exportedAliasTypeSignature.CommentsAndAttributes.AttributesAndCommentsCountRuntime);
                }
                else
                {
                    Writer.WriteVariableDeclaration(exportedAliasTypeSignature.InstanceBaseName, "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Alias");
                }
            }

            /// <summary>
            /// Chooses the struct descriptor variant, declares member attribute arrays when
            /// enabled, then the Components, ComponentsPtr, optional sorted and PropertyInfo
            /// arrays. Example: 5 members including 2 call properties give Components[0..4],
            /// ComponentsPtr[0..4] and PropertyInfo[0..1].
            /// </summary>
            private void DeclareUserDefTypeSignature(AbstractExportedUserDefTypeSignature signature)
            {
                //Struct&Union
                var name = signature.InstanceBaseName;

                // With OPC UA, attributes take precedence over a base type when choosing the
                // variant; without OPC UA the plain struct descriptor is used.
                if (Model.SupportOpcua)
                {
                    if (signature.CommentsAndAttributes != null && signature.CommentsAndAttributes.AttributesAndCommentsCountRuntime > 0)
                    {
                        Writer.WriteVariableDeclaration(name, "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Struct2_WithBaseTypeAndAttributes");
                        Writer.WriteArrayDeclarationIfCount(name, SuffixType.Attributes, "POINTER TO STRING", signature.CommentsAndAttributes.AttributesAndCommentsCountRuntime);
                    }
                    else if (signature.BaseSignature != null)
                    {
                        Writer.WriteVariableDeclaration(name, "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Struct2_WithBaseType");
                    }
                    else
                    {
                        Writer.WriteVariableDeclaration(name, "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Struct2");
                    }

                    // Member attribute arrays are declared only under
                    // TypeMemberAttributeFixForSp11Patch1, matching the init pass.
                    if (Model.TypeMemberAttributeFixForSp11Patch1)
                    {
                        foreach (var member in signature.ExportedMembers)
                        {
                            if (member.CommentsAndAttributes != null)
                            {
                                var count = member.CommentsAndAttributes.AttributesAndCommentsCountRuntime;
                                Writer.WriteArrayDeclarationIfCount(member.InstanceBaseName,
                                    SuffixType.Attributes, "POINTER TO STRING", count);
                            }
                        }
                    }
                }
                else
                {
                    Writer.WriteVariableDeclaration(name, "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Struct");
                }

                // Components and ComponentsPtr are sized by ExportedMemberCount; the init pass
                // indexes them by each member's index.
                var memberCount = (signature as AbstractExportedUserDefTypeSignature).ExportedMemberCount;

                // Types that export properties use the element type chosen in the constructor for
                // call properties.
                if (signature.ExportedProps.Count > 0)
                {
                    Writer.WriteArrayDeclarationIfCount(name, SuffixType.Components, Writer.EffectiveTypeWithCallPropertyMemberLeafNodeType, memberCount);
                }
                else
                {
                    Writer.WriteArrayDeclarationIfCount(name, SuffixType.Components, Writer.EffectiveTypememberLeafNodeType, memberCount);
                }

                Writer.WriteArrayDeclarationIfCount(name, SuffixType.ComponentsPtr, "Pointer TO IecVarAccessLibrary.SymbolicVarsBase.LeafTreeNode", memberCount);
                // Declared under the same three conditions WriteMemberComponentLists uses to fill
                // it.
                if (memberCount > 0 && Model.GenerateSortedTypeMemberList && !signature.MembersAreAlphabeticallySortedByChance)
                {
                    Writer.WriteArrayDeclarationIfCount(name, SuffixType.SortedComponentsPtr, "Pointer TO IecVarAccessLibrary.SymbolicVarsBase.LeafTreeNode", memberCount);
                }

                // Sized by the exported property count; call properties use IndexInParent as their
                // index here.
                Writer.WriteArrayDeclarationIfCount(name, SuffixType.PropertyInfo, TextualLanguageModelWriter.PROPERTY_INFO_TYPE, signature.ExportedProps.Count);
            }

            public void Visit(ExportedUserDefTypeSignature signature)
            {
                DeclareUserDefTypeSignature(signature);
            }

            public void Visit(ExportedUnionTypeSignature signature)
            {
                DeclareUserDefTypeSignature(signature);
            }

            public void Visit(ExportedBitFieldSignature exportedBitFieldSignature)
            {
                Writer.WriteVariableDeclaration(exportedBitFieldSignature.InstanceBaseName, "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Simple_Bit");
            }

            public void Visit(ExportedArraySignature exportedSignatureWithBaseType)
            {
                Writer.WriteVariableDeclaration(exportedSignatureWithBaseType.InstanceBaseName, "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Array");
            }

            public void Visit(ExportedByteAddressedIOArraySignature exportedSignatureWithBaseType)
            {
                Writer.WriteVariableDeclaration(exportedSignatureWithBaseType.InstanceBaseName, "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Array_ByteAddressed");
            }

            public void Visit(ExportedPropertySignature exportedSignatureWithBaseType)
            {
                Writer.WriteVariableDeclaration(exportedSignatureWithBaseType.InstanceBaseName, "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Property");
            }

            /// <summary>
            /// Declares the executable descriptor and its component, pointer, property-info and
            /// executables arrays; sizes of 0 declare nothing.
            /// </summary>
            public void Visit(ExportedExecutableSignature signature)
            {
                var name = signature.InstanceBaseName;

                Writer.WriteVariableDeclaration(name, "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Executable");

                var memberCount = signature.ExportedMemberCount;
                Writer.WriteArrayDeclarationIfCount(name, SuffixType.Components, Writer.EffectiveTypememberLeafNodeType,
                    memberCount);

                // The sorted pointer array is declared only under the same conditions
                // WriteMemberComponentLists uses to fill it.
                if (memberCount > 0 && Model.GenerateSortedTypeMemberList &&
                    !signature.MembersAreAlphabeticallySortedByChance)
                {
                    Writer.WriteArrayDeclarationIfCount(name, SuffixType.SortedComponentsPtr,
                        "Pointer TO IecVarAccessLibrary.SymbolicVarsBase.LeafTreeNode", memberCount);
                }

                Writer.WriteArrayDeclarationIfCount(name, SuffixType.ComponentsPtr,
                    "Pointer TO IecVarAccessLibrary.SymbolicVarsBase.LeafTreeNode", memberCount);

                Writer.WriteArrayDeclarationIfCount(name, SuffixType.PropertyInfo,
                    TextualLanguageModelWriter.PROPERTY_INFO_TYPE, signature.ExportedProps.Count);
                // Sized by the count of exported executables of this signature.
                Writer.WriteArrayDeclarationIfCount(name, SuffixType.Executables,
                    "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Executable", signature.ExportedExecutables.Count);


                // Member attribute arrays follow the same flag as for user-defined types.
                if (Model.TypeMemberAttributeFixForSp11Patch1)
                {
                    foreach (var member in signature.ExportedMembers)
                    {
                        if (member.CommentsAndAttributes != null)
                        {
                            var count = member.CommentsAndAttributes.AttributesAndCommentsCountRuntime;
                            Writer.WriteArrayDeclarationIfCount(member.InstanceBaseName,
                                SuffixType.Attributes, "POINTER TO STRING", count);
                        }
                    }
                }
            }
        }
    }
}
