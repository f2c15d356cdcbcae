// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElemRepository
{
    public interface IVisualElementRepository5 : PELTELOR.ElreVia.Core.IVisualElementRepository4
    {
        PELTELOR.ElreVia.Core.IPredefinedPropertyCategories PredefinedCategories { get; }

        bool CheckProfile(PELTELOR.ElreVia.VisualElemRepository.IRepositorySource repository, string stProfile, out System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Messages.IMessage> messages);
    }
}
