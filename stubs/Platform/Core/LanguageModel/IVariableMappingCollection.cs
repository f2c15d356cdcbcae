// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IVariableMappingCollection : System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.DeviceObject.IVariableMapping2>
    {
        int Count { get; }

        void Remove(PELTELOR.ElreVia.Core.LanguageModel.IVariableMapping vm);

        PELTELOR.ElreVia.Core.LanguageModel.IAddMapping AddMapping(string stInstName, bool createVariable);

        object this[int arg0] { get; }

        void RemoveAt(int arg0);
    }
}
