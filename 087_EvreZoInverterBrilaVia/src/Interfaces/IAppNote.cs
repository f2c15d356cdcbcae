// One application note file.
namespace EvreZo.Inverter.BrilaVia.Interfaces
{
    public interface IAppNote
    {
        string Description { get; set; }
        string Folder { get; set; }
        string FullFileName { get; }
        string FileName { get; set; }
        bool IsFilePresent { get; set; }
        string Name { get; set; }
        string Topic { get; set; }
    }
}
