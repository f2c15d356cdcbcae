// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class BaseDataTypes
    {
        /// <summary>
        /// A structure, array or bit field: a type whose values are held by sub-elements.
        /// </summary>
        public static bool IsStructureType(DataType baseDataType)
        {
            return baseDataType == DataType.STRUCT || baseDataType == DataType.ARRAY || baseDataType == DataType.BITFIELD;
        }
    }
}
