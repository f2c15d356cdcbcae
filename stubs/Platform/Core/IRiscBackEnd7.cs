// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IRiscBackEnd7 : PELTELOR.ElreVia.Core.IRiscBackEnd6
    {
        int GetExternalInputSize(int iIndexInput, PELTELOR.ElreVia.Core.LanguageModel.IVariable varInput);
    }
}
