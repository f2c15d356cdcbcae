// Stand-in for Seldelio.Common.IAmSeldelio (the drive maker's library): marks the drive maker's
// plug-in classes, which its service information lists.
namespace Seldelio.Common
{
    public interface IAmSeldelio
    {
    }
}
