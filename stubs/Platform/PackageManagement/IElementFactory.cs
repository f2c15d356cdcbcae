// Stand-in for the platform's package interfaces: a factory of the elements of a package design.
using System.Drawing;

namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IElementFactory
    {
        string Name { get; }

        string Description { get; }

        Icon Icon { get; }

        object Create(object tag);

        FactoryCategory Category { get; }

        bool AcceptsParent(object tag);
    }
}
