/*
 * Defines built-in categories of the input assistant. Signature categories share an
 * InputAssistantCategoryBase that collects top-level signatures and passes each one to
 * CollectorCallbackSignature, which filters by kind and then defers to the caller's callback.
 * Reserved symbol categories build a fixed item list once from their symbols and return it on
 * every call. The concrete classes differ only in the name resource and the kinds or symbols they
 * pass to their base.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>
    /// What the POUs and the structured types categories share: the top-level signatures of the
    /// scope's pre-compile contexts whose kind is one of the category's (its POU types, or its
    /// defaults) and which the caller's signature callback accepts.
    /// </summary>
    public abstract class SignatureKindInputAssistantCategory : IInputAssistantCategory2, IBuidInInputAssistantCategory
    {
        private readonly InputAssistantCategoryBase _siacBase;
        private readonly Operator[] _defaultKinds;
        /// <summary>
        /// The flags of this category, kept separate from those set on the shared base.
        /// </summary>
        private CategoryFlags _cfFlags;
        private string m_stName;

        protected SignatureKindInputAssistantCategory(string stNameResource, params Operator[] defaultKinds)
        {
            m_stName = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), stNameResource);
            _defaultKinds = defaultKinds;
            _siacBase = new InputAssistantCategoryBase(this);
            // Types in the common exclusion list are never offered.
            _siacBase.typesToExclude = Common.TypesToExclude;
            _siacBase.SetFlag(SelectorFlags.TopLevelSignaturesOnly, true);
            _siacBase.callbackSignature = CollectorCallbackSignature;
        }

        public string Name
        {
            get { return m_stName; }
            set { m_stName = value; }
        }

        public bool EnableStructuredView
        {
            get { return true; }
        }

        public AcceptSignatureEventHandler CallbackSignature { get; set; }

        /// <summary>The kinds of signature offered; null for the category's defaults.</summary>
        public Operator[] POUTypes { get; set; }

        public bool GetFlag(CategoryFlags cfFlag)
        {
            // True only when every bit of cfFlag is set; for example, a value combining two flags
            // needs both of them.
            return (_cfFlags & cfFlag) == cfFlag;
        }

        public void SetFlag(CategoryFlags cfFlag, bool bSetTrue)
        {
            if (bSetTrue)
                _cfFlags |= cfFlag;
            else
                _cfFlags &= ~cfFlag;
        }

        public bool IsEmpty(int nProjectHandle, Guid objectGuid)
        {
            return _siacBase.IsEmpty(nProjectHandle, objectGuid);
        }

        public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
        {
            return _siacBase.GetItems(bStructuredView, nProjectHandle, objectGuid);
        }

        private bool CollectorCallbackSignature(IPreCompileContext pcc, ISignature signature, ISignature signParent, ISignature signCurrent)
        {
            // The signature must pass the common check, and its kind must then be in POUTypes when
            // that is set, or else in the defaults. For example, with POUTypes null the POUs
            // category rejects a struct, while with POUTypes set to Struct alone it accepts only
            // structs.
            if (!Common.Check(signature) || !(POUTypes ?? _defaultKinds).Contains(signature.POUType))
                return false;
            // Without a caller callback, every signature that passes the filter is taken.
            return CallbackSignature == null || CallbackSignature(pcc, signature, signParent, signCurrent);
        }
    }

    /// <summary>The programs, functions and function blocks the scope declares.</summary>
    [TypeGuid("{D21A3FC9-711A-4446-BC4F-AFDB13D4D084}")]
    public class POUsInputAssistantCategory : SignatureKindInputAssistantCategory, IPOUsInputAssistantCategory
    {
        public POUsInputAssistantCategory()
            : base("POUsCategory", Operator.Program, Operator.Function, Operator.FB)
        {
            // Its programs and functions are called: the dialog offers to insert their arguments.
            SetFlag(CategoryFlags.ArgsCheckBoxAlwaysEnabled, true);
        }
    }

    /// <summary>The types the scope declares that a variable may have: function blocks, interfaces and data types.</summary>
    [TypeGuid("{4AB2883E-BB1C-481B-99D3-6358597AE9CF}")]
    public class StructuredTypesInputAssistantCategory : SignatureKindInputAssistantCategory, IStructuredTypesInputAssistantCategory
    {
        public StructuredTypesInputAssistantCategory()
            : base("StructuredTypesCategory", Operator.FB, Operator.Interface, Operator.Struct, Operator.Union, Operator.Enum, Operator.Alias)
        {
        }
    }

    /// <summary>What the keyword and operator categories share: a fixed list of reserved symbols.</summary>
    public abstract class ReservedSymbolsInputAssistantCategory : IInputAssistantCategory2, IBuidInInputAssistantCategory
    {
        private readonly IInputAssistantItem[] _items;
        private string m_stName;

        protected ReservedSymbolsInputAssistantCategory(string stNameResource, IEnumerable<string> symbols)
        {
            m_stName = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), stNameResource);
            // Items are built once here with an empty second argument; GetItems returns this same
            // array every time, whatever project or object is asked about.
            _items = symbols.Select(s => (IInputAssistantItem)new ReservedSymbolInputAssistantItem(s, string.Empty)).ToArray();
        }

        public string Name
        {
            get { return m_stName; }
            set { m_stName = value; }
        }

        public bool EnableStructuredView
        {
            get { return false; }
        }

        public bool GetFlag(CategoryFlags cfFlag)
        {
            // These categories carry no flags, and SetFlag ignores every change.
            return false;
        }

        public void SetFlag(CategoryFlags cfFlag, bool bSetTrue)
        {
        }

        public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
        {
            return _items;
        }
    }

    /// <summary>The keywords of a declaration.</summary>
    [TypeGuid("{0A22A7C4-8378-4A21-8130-107BE8A70D91}")]
    public class DeclarationKeywordsInputAssistantCategory : ReservedSymbolsInputAssistantCategory, IDeclarationKeywordsInputAssistantCategory
    {
        public DeclarationKeywordsInputAssistantCategory()
            : base("DeclarationKeywordsCategory", new[] { "VAR", "VAR_INPUT", "VAR_OUTPUT", "VAR_IN_OUT", "VAR_GLOBAL",
                "VAR_TEMP", "VAR_STAT", "VAR_INST", "VAR_EXTERNAL", "VAR_CONFIG", "END_VAR", "CONSTANT", "RETAIN",
                "PERSISTENT", "AT", "ARRAY", "OF", "POINTER TO", "REFERENCE TO", "STRUCT", "END_STRUCT", "UNION",
                "END_UNION", "TYPE", "END_TYPE" })
        {
        }
    }

    /// <summary>The keywords of structured text statements.</summary>
    [TypeGuid("{8CE8AE5C-8702-49E1-B826-77E806A95C31}")]
    public class STImplementationKeywordsInputAssistantCategory : ReservedSymbolsInputAssistantCategory, ISTImplementationKeywordsInputAssistantCategory
    {
        public STImplementationKeywordsInputAssistantCategory()
            : base("STImplementationKeywordsCategory", new[] { "IF", "THEN", "ELSIF", "ELSE", "END_IF", "CASE", "OF",
                "END_CASE", "FOR", "TO", "BY", "DO", "END_FOR", "WHILE", "END_WHILE", "REPEAT", "UNTIL", "END_REPEAT",
                "EXIT", "CONTINUE", "RETURN", "JMP", "AND", "AND_THEN", "OR", "OR_ELSE", "XOR", "NOT", "MOD",
                "SUPER^", "THIS^" })
        {
        }
    }

    /// <summary>The conversion operators between the elementary types (BOOL_TO_INT, ...).</summary>
    [TypeGuid("{8B56A3E9-657D-4547-831F-FD3F143D9031}")]
    public class ConversionOperatorsInputAssistantCategory : ReservedSymbolsInputAssistantCategory, IConversionOperatorsInputAssistantCategory
    {
        /// <summary>
        /// Static, so it is ready before the constructor initializer below reads it.
        /// </summary>
        private static readonly string[] s_types = new[] { "BOOL", "BYTE", "WORD", "DWORD", "LWORD", "SINT", "USINT",
            "INT", "UINT", "DINT", "UDINT", "LINT", "ULINT", "REAL", "LREAL", "STRING", "WSTRING", "TIME", "LTIME",
            "TOD", "DATE", "DT" };

        /// <summary>
        /// Every ordered pair of distinct types gives one name, from first to second, so 22 types
        /// give 22 times 21, or 462 names, starting with BOOL_TO_BYTE. TRUNC and TRUNC_INT follow,
        /// for 464 items; the base constructor turns the lazy sequence into an array.
        /// </summary>
        public ConversionOperatorsInputAssistantCategory()
            : base("ConversionOperatorsCategory", s_types.SelectMany(from => s_types.Where(to => to != from).Select(to => from + "_TO_" + to))
                .Concat(new[] { "TRUNC", "TRUNC_INT" }))
        {
        }
    }
}
