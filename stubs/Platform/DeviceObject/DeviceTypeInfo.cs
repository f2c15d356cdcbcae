// Stand-in for the platform's device object: the type information of a data element, read from
// its type name (a standard type "std:NAME" or a structure or array of the description).
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
    public class DeviceTypeInfo : IInfo, ITypeInfo
    {
        private readonly DataType _baseDataType;

        public DeviceTypeInfo(string stType, bool bHasSubElements)
        {
            string stName = (stType ?? string.Empty).ToUpperInvariant();
            int nColon = stName.IndexOf(':');
            if (nColon >= 0)
                stName = stName.Substring(nColon + 1);
            DataType type;
            if (bHasSubElements)
                _baseDataType = stName.StartsWith("ARRAY") ? DataType.ARRAY : DataType.STRUCT;
            else if (System.Enum.TryParse(stName, out type))
                _baseDataType = type;
            else
                _baseDataType = DataType.Unknown;
        }

        public ITypeInfo TypeInfo
        {
            get { return this; }
        }

        public object[] ItemsElementName
        {
            get { return new object[0]; }
        }

        public object[] Items
        {
            get { return new object[0]; }
        }

        public DataType BaseDataType
        {
            get { return _baseDataType; }
        }

        public bool IsString(TypeClass expectedType)
        {
            return _baseDataType == DataType.STRING || _baseDataType == DataType.WSTRING;
        }

        public bool IsNumber(TypeClass expectedType)
        {
            return IsInteger(expectedType) || IsReal(expectedType);
        }

        public bool IsReal(TypeClass expectedType)
        {
            return _baseDataType == DataType.REAL || _baseDataType == DataType.LREAL;
        }

        public bool IsInteger(TypeClass expectedType)
        {
            return _baseDataType >= DataType.BYTE && _baseDataType <= DataType.ULINT;
        }

        public bool IsBoolean(TypeClass expectedType)
        {
            return _baseDataType == DataType.BOOL || _baseDataType == DataType.BIT;
        }

        public bool IsSigned(TypeClass expectedType)
        {
            return _baseDataType == DataType.SINT || _baseDataType == DataType.INT || _baseDataType == DataType.DINT || _baseDataType == DataType.LINT
                || IsReal(expectedType);
        }
    }
}
