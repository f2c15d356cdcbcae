/*
 * Converts an IEC type declaration string to a bit count. It parses the string with the language
 * model and multiplies the parsed type's size by 8; null or empty input gives 0.
 */
using PELTELOR.ElreVia.Core.LanguageModel;


namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    public static class DataTypeHelper
    {
        public static uint GetDataTypeBitSize(string stIECDataType)
        {
            if (!string.IsNullOrEmpty(stIECDataType))
            {
                IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stIECDataType, false, false, false, false);
                IParser2 parser = APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser2;
                return (uint)parser.ParseTypeDeclaration().Size(null) * 8;
            }
            return 0;
        }
    }
}
