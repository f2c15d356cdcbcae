// The names of a project file.
namespace EvreZo.Inverter.BrilaVia.Interfaces
{
    public interface IFileInfoWrapper
    {
        string FullName { get; }
        string Name { get; }
        string NameNoExtension { get; }
    }
}
