// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public interface IVisualElementRepository5 : IVisualElementRepository4
    {
        IPredefinedPropertyCategories PredefinedCategories { get; }

        bool CheckProfile(IRepositorySource repository, string stProfile, out IEnumerable<IMessage> messages);
    }
}
