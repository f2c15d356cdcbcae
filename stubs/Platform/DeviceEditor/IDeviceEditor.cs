// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceEditor
{
    /// <summary>The pages of a device, shown in the frame of the device editor.</summary>
    public interface IDeviceEditor
    {
        IDeviceEditorFrame DeviceEditorFrame { get; set; }

        bool HideGenericEditor { get; }

        IEditorPage[] Pages { get; }

        HideParameterDelegate GetParameterFilter();

        void Reload();

        void Save(bool bCommit);

        int ComparePositions(long nPosition1, int nOffset1, long nPosition2, int nOffset2);

        IEditorPage Select(long lPosition, int nOffset, int nLength);
    }
}
