/*
 * Holds the shared state of one device-description build: the namespace prefixes, the root-level
 * XML section nodes that every builder appends to, per-language Language nodes, the English
 * default texts and the declared type names. It also validates type expressions and identifiers by
 * running them through the language model's scanner and parser. Each builder receives the same
 * context, so a type, string or file registered by one builder is visible to all the others.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceRepository;
using PELTELOR.ElreVia.Utilities;
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	class BuilderContext
	{
		/// <summary>
		/// Prefixes written before a colon in type names and in the name attributes of string and
		/// file references; they are read when each name is built, so changing one affects only
		/// names made afterwards.
		/// </summary>
		private string					_stStringNamespace;
		private string					_stTypeNamespace;
		private string					_stFileNamespace;

		private NodeBuilder				_deviceDescription;
		private NodeBuilder				_types;
		private NodeBuilder				_parameterFilter;
		private NodeBuilder				_strings;
		private NodeBuilder				_files;
		private NodeBuilder				_device;
		private NodeBuilder				_modules;

		/// <summary>
		/// Maps a language code to its Language node, which is created the first time a reference
		/// in that language is added and reused for later entries.
		/// </summary>
		private LSortedList<string, NodeBuilder>	_stringLanguages;
		private LSortedList<string, NodeBuilder>	_fileLanguages;	

		/// <summary>
		/// Maps an identifier to the first English value given for it; references in other
		/// languages use that value as their node text.
		/// </summary>
		private LDictionary<string, string>			_stringDefaults;
		private LDictionary<string, string>			_fileDefaults;

		private LSortedList<string, LDictionary<string, string>> _stringIdentifiers;
		private LSortedList<string, LDictionary<string, string>> _fileIdentifiers;
		/// <summary>
		/// Used as a set of declared type names, keyed by name only, so each type builder can
		/// reject a name already taken.
		/// </summary>
		private LDictionary<string, string>			_typeNames;

		public BuilderContext()
		{
			_stStringNamespace = "localStrings";
			_stTypeNamespace = "localTypes";
			_stFileNamespace = "localFiles";

			_deviceDescription = new NodeBuilder("DeviceDescription");
			_types = new NodeBuilder("Types");
			_parameterFilter = new NodeBuilder("ParameterFilterFlags");
			_strings = new NodeBuilder("Strings");
			_files = new NodeBuilder("Files");
			_device = new NodeBuilder("Device");
			// Stays null until the first module builder creates the Modules node and stores it
			// through the Modules property.
			_modules = null;

			_stringLanguages = new LSortedList<string, NodeBuilder>();
			_fileLanguages = new LSortedList<string, NodeBuilder>();

			_stringDefaults = new LDictionary<string, string>();
			_fileDefaults = new LDictionary<string, string>();

			_stringIdentifiers = new LSortedList<string, LDictionary<string, string>>();
			_fileIdentifiers = new LSortedList<string, LDictionary<string, string>>();
			_typeNames = new LDictionary<string, string>();
		}

		#region Properties
		public string StringNamespace {get {return _stStringNamespace;} set {_stStringNamespace = value;}}
		public string TypeNamespace {get {return _stTypeNamespace;}  set {_stTypeNamespace = value;}}
		public string FileNamespace {get {return _stFileNamespace;} set {_stFileNamespace = value;}}

		public NodeBuilder DeviceDescription {get{return _deviceDescription;}}
		public NodeBuilder Types {get {return _types;}}
		public NodeBuilder ParameterFilter {get {return _parameterFilter;}}
		public NodeBuilder Strings {get {return _strings;}}
		public NodeBuilder Files {get {return _files;}}
		public NodeBuilder Device {get {return _device;}}
		public NodeBuilder Modules {get {return _modules;} set {_modules = value;}}

		public LSortedList<string, NodeBuilder> StringLanguages {get {return _stringLanguages;}}
		public LSortedList<string, NodeBuilder> FileLanguages {get {return _fileLanguages;}}

		public LDictionary<string, string> StringDefaults {get {return _stringDefaults;}}
		public LDictionary<string, string> FileDefaults {get {return _fileDefaults;}}

		public LSortedList<string, LDictionary<string, string>> StringIdentifiers {get {return _stringIdentifiers;}}
		public LSortedList<string, LDictionary<string, string>> FileIdentifiers {get {return _fileIdentifiers;}}
		public LDictionary<string, string> TypeNames {get {return _typeNames;}}

		#endregion

		#region Methods

		// Returns false is a IType is not possible to be translated in a pure iec type.
		// Pure IEC Types are BaseTypes, SubrangeTypes, Array without IExpressions, Strings with no or a literal length IExpression
		private bool IsPureIecType(IType type)
		{
			if (type == null)
				return false;

			// An array is pure only if every lower and upper bound is a literal and its base type
			// is pure; the recursion also covers nested arrays, so ARRAY[0..9] OF ARRAY[1..N] OF
			// INT fails on the inner bound.
			if (type is IArrayType)
			{
				IArrayType arrayType = ((IArrayType) type);
				foreach (IArrayDimension item in arrayType.Dimensions)
				{
					if (!item.LowerBorder.IsLiteral)
						return false;
					if (!item.UpperBorder.IsLiteral)
						return false;
				}
				return IsPureIecType(arrayType.Base);
			}
			else if (type is IPointerType)
				return false;
			else if (type is IUserdefType)
				return false;
			else if (type is IStringType)
			{
				IExpression length = ((IStringType)type).LengthExpression;
				// A string is pure with no length or a literal one, so STRING(80) passes and a
				// length given by a constant name fails.
				return (length == null || length.IsLiteral);
			}
			// Any type not caught above, such as a base or subrange type, counts as pure.
			return true;
		}

		public string MakeTypeName(string stType)
		{
			// Only a name without a colon is prefixed: "INT" becomes "localTypes:INT" under the
			// default namespace, while "std:INT" and "other:X" are returned unchanged.
			if (!stType.StartsWith("std:") && stType.IndexOf(":") == -1)
				stType = _stTypeNamespace + ":" + stType;

			return stType;
		}

		public bool IsTypeSyntaxOk(string stTypeExpr)
		{
			stTypeExpr = MakeTypeName(stTypeExpr);

			// Exactly one colon is required, so "a:b:c" splits into three tokens and is rejected.
			string[] stTokens = stTypeExpr.Split(':');
			if (stTokens.Length != 2)
				return false;

			string stNamespace = stTokens[0];
			string stValue = stTokens[1];

			if(stNamespace == "std")
			{
				IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stValue, false, false, false, false);
				IParser parser = APEnvironment.LanguageModelMgr.CreateParser(scanner);
				ICompiledType type = parser.ParseTypeDeclaration();
				// BIT is accepted even when the parser returns no type for it; every other std
				// type must parse to a pure IEC type.
				if(type == null && stValue == "BIT")
					return true;
				return IsPureIecType(type);
			}
			else if (stNamespace == _stTypeNamespace)
				return IsIdentifierSyntaxOk(stValue, false, false, false);
			else
				return false;
		}

		public bool IsIdentifierSyntaxOk(string stIdentifier, bool bAllowDots, bool bAllowExtendedSyntax, bool bAllowPlaceholder)
		{
			// Each $(...) placeholder is replaced by a single letter, and the lazy match keeps
			// neighbouring placeholders apart, so "$(A)x$(B)" is scanned as "axa".
			if(bAllowPlaceholder)
				stIdentifier = System.Text.RegularExpressions.Regex.Replace(stIdentifier, @"\$\((.*?)\)", "a");

			if(bAllowDots)
				stIdentifier = stIdentifier.Replace('.', 'a');

			if(bAllowExtendedSyntax)
			{
				stIdentifier = stIdentifier.Replace('-', 'a');
				stIdentifier = stIdentifier.Replace('+', 'a');
				// After '-' and '+' are replaced, a leading letter is added so that a name
				// beginning with a digit, such as "1abc", is scanned as "a1abc" and can pass.
				stIdentifier = "a" + stIdentifier;
			}

			IToken token;
			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stIdentifier, false, false, false, false);
			scanner.Match(TokenType.Identifier, false, out token);

			if (token == null)
				return false;

			// The identifier token must cover the whole string, so "ab#" fails because the token
			// spans only "ab".
			if (token != null && token.Length != stIdentifier.Length)
				return false;

			return true;
		}
		#endregion
	}
}
