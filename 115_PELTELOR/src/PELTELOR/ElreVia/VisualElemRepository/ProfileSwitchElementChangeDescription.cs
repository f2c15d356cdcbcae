// Part 115's own class, missing from the first commit (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElemRepository
{
    public class ProfileSwitchElementChangeDescription : ProfileSwitchChangeDescriptionBase
    {
    }
}
