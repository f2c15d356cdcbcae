using PELTELOR.ElreVia.Core.Components;
using System.Linq;

namespace EvreZo.Common
{
    /// <summary>
    /// The Seldelio.Ap.Common MenuItem1 Menu item as read from the xml file
    /// </summary>
    [ReleasedInterface]
    public interface IMenuItem1 : IMenuItem
    {
        /// <summary>
        /// Sets the id.
        /// </summary>
        /// <param name="id">The id.</param>
        void SetId(int id);

        /// <summary>
        /// Sets the parent id.
        /// </summary>
        /// <param name="id">The id.</param>
        void SetParentId(int? id);
    }
}
