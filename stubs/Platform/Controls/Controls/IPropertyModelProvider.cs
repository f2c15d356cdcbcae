// Stand-in for the platform: what the property control asks the provider of its properties.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public interface IPropertyModelProvider
    {
        IPropertyModel PropertyModel { get; }

        IPropertyNode[] PropertyRootNodes { get; }
    }
}
