// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Views
{
    public interface IPerspective
    {
        string Name { get; }

        void Remove();

        void Activate(bool arg0);

        void Update();
    }
}
