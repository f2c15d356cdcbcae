// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ImagePool
{
    public interface IImagePoolItem
    {
        string FileID { get; set; }

        string ID { get; set; }

        object Image { get; }
    }
}
