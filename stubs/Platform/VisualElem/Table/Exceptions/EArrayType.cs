// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem.Table.Exceptions
{
    public enum EArrayType
    {
        OneDimensional,
        TwoDimensional,
        ArrayOfStruct,
        IECVariable,
        ColumnArray,
        StructArray,
        BasicArray
    }
}
