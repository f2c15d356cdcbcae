/*
 * Gathers origin-variable providers, skipping any already added, and flattens their variables into
 * one sequence on demand.
 */
namespace Protocols.Verifiers
{
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core.Components;

    [TypeGuid("{E8585288-7EE9-42f7-AE71-B156536BF4DD}")]
    [SystemInterface("Protocols.Verifiers.IStoreOriginVariable")]
    public class StoreOriginVariables : IStoreOriginVariable
    {
        private List<IVerifyOriginVariable> _originVariableList;

        public StoreOriginVariables()
        {
            this._originVariableList = new List<IVerifyOriginVariable>();
        }

        public void AddVerifyOriginVariables(IVerifyOriginVariable originVariables)
        {
            // Contains relies on the provider's equality, which is reference equality unless its
            // type overrides Equals.
            if (!this._originVariableList.Contains(originVariables))
            {
                this._originVariableList.Add(originVariables);
            }
        }

        /// <summary>
        /// Each provider's GetOriginVariables is called anew every time the result is enumerated,
        /// in the order the providers were added; variables repeated across providers are all
        /// yielded.
        /// </summary>
        public IEnumerable<OriginVariable> GetVariables()
        {
            foreach (var originVariable in this._originVariableList)
            {
                foreach (var variable in originVariable.GetOriginVariables())
                {
                    yield return variable;
                }
            }
        }
    }
}
