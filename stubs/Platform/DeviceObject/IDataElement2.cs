// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDataElement2 : PELTELOR.ElreVia.DeviceObject.IDataElement
    {
        long LanguageModelPositionId { get; }

        bool HasBaseType { get; }

        PELTELOR.ElreVia.Composer.IIoMapping IoMapping { get; }

        string BaseType { get; }

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.DeviceObject.IDataElement2> SubElements { get; }

        string VisibleName { get; }

        string Description { get; }

        bool CanWatch { get; }

        bool HasSubElements { get; }

        string Identifier { get; }

        object EditorPositionId { get; }

        string GetTypeString();

        PELTELOR.ElreVia.Core.Online.IOnlineVarRef CreateWatch();

        long GetBitSize();
    }
}
