/*
 * Lets input-action nodes in a project compare override how selections are accepted.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Each Can… query pairs with its Accept… call; AcceptBlock yields each affected node pair
    /// together with a boolean.
    /// </summary>
    internal interface IInputActionDiffBehaviourOverride
    {
        bool CanAcceptSingle(InputActionsDiffSnippetProviderBase provider, IDiffGenericNodePair selection);
        bool AcceptSingle(InputActionsDiffSnippetProviderBase provider, IDiffGenericNodePair selection);
        bool CanAcceptBlock(InputActionsDiffSnippetProviderBase provider, IDiffGenericNodePair selection);
        IEnumerable<KeyValuePair<IDiffGenericNodePair, bool>> AcceptBlock(InputActionsDiffSnippetProviderBase provider, IDiffGenericNodePair selection);
    }

    /// <summary>
    /// Implemented by diff nodes that carry such an override.
    /// </summary>
    internal interface IInputActionDiffBehaviourOverrideNode
    {
        IInputActionDiffBehaviourOverride BehaviourOverride { get; }
    }
}
