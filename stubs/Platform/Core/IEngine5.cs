// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IEngine5 : PELTELOR.ElreVia.Core.IEngine4
    {
        PELTELOR.ElreVia.Core.IResourceManager ResourceManager { get; }

        PELTELOR.ElreVia.Core.IProjects Projects { get; }

        PELTELOR.ElreVia.Core.Views.IFrame Frame { get; }

        void EndSuppressUpdateLanguageModel();

        void BeginSuppressUpdateLanguageModel();
    }
}
