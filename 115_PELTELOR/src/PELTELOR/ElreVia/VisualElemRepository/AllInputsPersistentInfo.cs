// What the "inputs" file of a profile holds
// (the inputs of all its elements).
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    [TypeGuid("{9d4c1e87-2a6b-4f03-8e59-b6a07c3d12f9}")]
    public class AllInputsPersistentInfo : GenericObject2
    {
        /// <summary>
        /// Starts as an empty array, so an object made with the parameterless constructor reports
        /// no inputs rather than null.
        /// </summary>
        [DefaultSerialization("AllInputs")]
        private IVisualElementInputInformation[] _inputs = new IVisualElementInputInformation[0];

        public AllInputsPersistentInfo()
        {
        }

        public AllInputsPersistentInfo(IVisualElementInputInformation[] inputs)
        {
            // A null argument is replaced by an empty array; a given array is stored as is, so
            // later changes to it show through AllInputs.
            _inputs = inputs ?? new IVisualElementInputInformation[0];
        }

        public IVisualElementInputInformation[] AllInputs { get { return _inputs; } }
    }
}
