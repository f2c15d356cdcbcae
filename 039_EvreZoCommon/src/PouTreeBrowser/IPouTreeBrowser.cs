/*
 * Declares the contract for adding and editing global variable lists on an application object's
 * tree of POU items. Each method names its target list by an IPouTreeItem.
 */
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace EvreZo.Common.PouTreeBrowser
{
    [ReleasedInterface]
    public interface IPouTreeBrowser
    {
        IApplicationObject ApplicationObject { get; }
        string AddVariable(IPouTreeItem parentGvl);
        void AddVariableToGVL(IPouTreeItem parentGvl, string newVariableName, string variableType, bool isRetain, bool isConstant, string initialvalue, string comment);
        /// <summary>
        /// Because variableFullName is passed by ref, the implementation can replace the caller's
        /// string, and the bool result is returned alongside it.
        /// </summary>
        bool EditGVL(TypeClass variableType, ref string variableFullName);
    }
}
