// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.AutoDeclare
{
    public enum AutoDeclareItems
    {
        ADI_Comment,
        ADI_Name,
        ADI_Address,
        ADI_SelectedObject,
        ADI_InitValue,
        ADI_Type,
        ADI_Flags
    }
}
