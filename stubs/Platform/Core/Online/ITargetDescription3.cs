// Stand-in for the platform's ITargetDescription interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface ITargetDescription3 : ITargetDescription2
    {
        PELTELOR.ElreVia.Core.Online.BlockDriverType BlockDriver { get; set; }

        string BlockDriverAddress { get; set; }
    }
}
