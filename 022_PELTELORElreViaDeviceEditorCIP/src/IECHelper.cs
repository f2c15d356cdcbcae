using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    /// <summary>
    /// Helpers that parse IEC type declaration strings with the language model parser.
    /// </summary>
    class IECHelper
    {
        /// <summary>
        /// Look and interprets given string as array string e.g. "ARRAY[0..10] OF INT".
        /// </summary>
        /// <returns>The number of elements in given array.</returns>
        public static int GetIECArrayLength(String stArray)
        {
            // Null or empty input gives 0, and so does a type that is not an array.
            if (true == String.IsNullOrEmpty(stArray))
                return 0;

            int iNumOfElements = 0;

            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stArray, false, false, false, false);
            IParser parser = APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser;
            IArrayType arrayType = parser.ParseTypeDeclaration() as IArrayType;

            //Check for array type
            if (null != arrayType)
            {
                // Only the first dimension counts: ARRAY[0..10] gives 11, and ARRAY[1..4, 0..1]
                // gives 4. Both bounds must be literals, otherwise the casts yield null and the
                // subtraction throws.
                ILiteralExpression lit1 = arrayType.Dimensions[0].UpperBorder as ILiteralExpression;
                ILiteralExpression lit2 = arrayType.Dimensions[0].LowerBorder as ILiteralExpression;

                iNumOfElements = (int)(lit1.LongValue - lit2.LongValue + 1);
            }
            return iNumOfElements;
        }

        /// <summary>
        /// Dermines base data type of given data type declaration string.
        /// Base type for "ARRAY[0..9] OF BOOL" is Bool.
        /// </summary>
        public static TypeClass GetBaseTypeClass(String stDataType)
        {
            // Null or empty input gives Unknown without parsing.
            if (true == String.IsNullOrEmpty(stDataType))
                return TypeClass.Unknown;

            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stDataType, false, false, false, false);
            IParser parser = APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser;

            return parser.ParseTypeDeclaration().BaseType.Class;
        }

        public static TypeClass GetClass(String stDataType)
        {
            if (true == String.IsNullOrEmpty(stDataType))
                return TypeClass.Unknown;

            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stDataType, false, false, false, false);
            IParser parser = APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser;

            // Returns the class of the declaration itself, whereas GetBaseTypeClass returns the
            // class of its base type.
            return parser.ParseTypeDeclaration().Class;
        }
    }
}
