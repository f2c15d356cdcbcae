/*
 * Describes which types an input variable accepts: either one parsed compiled type, a bare type
 * class, or a membership set of type classes. Shared static instances are built once, when the
 * class is first used, by scanning and parsing type-name strings through the language model
 * manager. The constructors set Type and AllowedTypeClass. Only the multi-name path of CreateType
 * fills AllowedTypeClasses.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisuGenerated;

namespace PELTELOR.ElreVia.VisualElem
{
    internal class InputVariableType : IInputVariableType2
    {
        /// <summary>
        /// The allowed class is taken from the parsed type itself, so Type and AllowedTypeClass
        /// always agree for these instances.
        /// </summary>
        internal InputVariableType(ICompiledType type)
        {
            if (type == null) throw new ArgumentNullException("type");
            _type = type;
            _allowedTypeClass = _type.Class;
        }
        /// <summary>
        /// Type stays null here, so callers must handle a null Type for class-only instances such
        /// as AnyType.
        /// </summary>
        internal InputVariableType(TypeClass tc)
        {
            _type = null;
            _allowedTypeClass = tc;
        }

        public ICompiledType Type { get { return _type; } }
        ICompiledType _type;

        public TypeClass AllowedTypeClass
        {
            get { return _allowedTypeClass; }
        }
        TypeClass         _allowedTypeClass;

        public ICollection<TypeClass> AllowedTypeClasses
        {
            get { return _lstAllowedTypeClasses; }
        }
        /// <summary>
        /// Left null unless CreateType receives more than one type name.
        /// </summary>
        List<TypeClass> _lstAllowedTypeClasses;

        private static ICompiledType CreateCompiledType(string stType)
        {
			// Each name is parsed as a type declaration, with all four scanner flags off.
			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stType, false, false, false, false);
			IParser parser = APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser2;
			ICompiledType result = parser.ParseTypeDeclaration();
			// The assertion only runs in debug builds, so release builds return the parse result
			// unchecked.
			Debug.Assert(result != null);
            return result;
        }

        private static IInputVariableType CreateType(params string[] stTypes)
        {
            Debug.Assert(stTypes != null && stTypes.Length != 0);
            ICompiledType type = null;
            // For example, CreateType("STRING") returns a single-type instance.
            // CreateType("STRING", "WSTRING") returns a Membership instance whose list holds both
            // classes in argument order, keeping any duplicates.
            if (1 == stTypes.Length)
            {
                type = CreateCompiledType(stTypes[0]);
                return new InputVariableType(type);
            }
            else
            {
                List<ICompiledType> lstTypes = new List<ICompiledType>();
                foreach (string stType in stTypes)
                {
                    type = CreateCompiledType(stType);
                    lstTypes.Add(type);
                }
                InputVariableType ivt = new InputVariableType(TypeClass.Membership);
                ivt._lstAllowedTypeClasses = new List<TypeClass>();
                foreach (ICompiledType ct in lstTypes)
                {
                    ivt._lstAllowedTypeClasses.Add(ct.Class);
                }
                return ivt;
            }
        }

        public static readonly IInputVariableType AnyType
			= new InputVariableType(TypeClass.Any);

		public static readonly IInputVariableType AnyNumType
            = new InputVariableType(TypeClass.AnyNum);

        public static readonly IInputVariableType AnyIntType	
			= new InputVariableType(TypeClass.AnyInt);

	    /// <summary>
	    /// These initializers run at type initialization and parse through APEnvironment, so the
	    /// language model manager must already be available.
	    /// </summary>
	    public static readonly IInputVariableType StdLengthStringType
			= InputVariableType.CreateType("STRING");

        internal static readonly IInputVariableType StdLengthWStringType
            = InputVariableType.CreateType("WSTRING");

        internal static readonly IInputVariableType StdLengthStringOrWStringType
            = InputVariableType.CreateType("STRING", "WSTRING");

        public static readonly IInputVariableType BoolType
			= InputVariableType.CreateType("BOOL");

        public static readonly IInputVariableType ConversionType
            = InputVariableType.CreateType("CONVERSION");
   }
}
