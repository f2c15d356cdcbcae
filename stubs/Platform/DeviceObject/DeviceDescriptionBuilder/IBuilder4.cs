// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilder4 : IBuilder3
    {
        void AddArrayType(string typeName, string arg1, int arg2, int arg3);

        string GetNewUniqueTypeName();

        void AddArrayType(string stName, string stBaseType, int iLowerBorderFirst, int iUpperBorderFirst, int iLowerBorderSecond, int iUpperBorderSecond, int iLowerBorderThird, int iUpperBorderThird);

        void AddArrayType(string stName, string stBaseType, int iLowerBorderFirst, int iUpperBorderFirst, int iLowerBorderSecond, int iUpperBorderSecond);
    }
}
