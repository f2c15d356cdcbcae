using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;

using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.CFCEditor
{
    public enum AdviseToRoutingMode : byte
    {
        /// <summary>
        /// user is not advised
        /// </summary>
        None,

        /// <summary>
        /// System.Windows.Forms.Message-Box
        /// </summary>
        AdviseUser,

        /// <summary>
        /// user is offered the automatic routing
        /// </summary>
        AdviseToAutomatic
    }

    /// <summary>
    /// Interface which describes the host of the CFCControl.
    /// </summary>
    internal interface IHost
    {
        /// <summary>
        /// Gets the project-handle of the owning project.
        /// </summary>
        int ProjectHandle { get; }

        /// <summary>
        /// Gets the Guid of the CFC implementation object.
        /// </summary>
        Guid ObjectGuid { get; }

        /// <summary>
        /// Called when the user attempts to modify the CFC.
        /// </summary>
        /// <returns>true, if the modification should be allowed; otherwise, false.</returns>
        bool AttemptToModify();

        /// <summary>
        /// Gets the CFC implementation object.
        /// </summary>
        ICFCImplementationObject ImplementationObject { get; }

        /// <summary>
        /// Gets a CFCImplementationObject with only the selected page (including virtual pages) of the CFC.
        /// </summary>
        ICFCImplementationObject GetReducedImplementationObject(bool includePage);
        
        /// <summary>
        /// Returns the chart model behind a given editor.
        /// </summary>
        ICFCImplementationObject GetImplementationObjectFromEditor(IEditor editor);

        ICFCRoutingImplementationObject RoutingImplementationObject { get; }

        ICFCParameterImplementationObject ParameterImplementationObject { get; }

        /// <summary>
        /// Gets and sets the selected page id.
        /// </summary>
        long[] SelectedPageIds { get; set; }

        /// <summary>
        /// Gives the online application and instance path that monitoring lookups use.
        /// </summary>
        OnlineState OnlineState { get; }

        /// <summary>
        /// Begin and end calls are meant to bracket a group of actions as one compound step.
        /// </summary>
        void BeginCompoundAction();

        void EndCompoundAction();

        /// <summary>
        /// bStructuralChanges defaults to true when left out.
        /// </summary>
        void PerformAction(IUndoableAction action, bool recordForUndo, bool restoreOldSelection = false, bool bStructuralChanges = true);

        /// <summary>
        /// Runs the executor's actions through the host with the given undo and selection options.
        /// </summary>
        void PerformActions(ICommandExecutor executor, bool bRecordForUndo, bool restoreOldSelection = false);

        /// <summary>
        /// Packs items into clipboard data under the named format; extraction uses the same format.
        /// </summary>
        IDataObject CreateDataObject(ICFCItem[] items, string format);

        ICFCItem[] ExtractFromDataObject(IDataObject dataObject, string format);
        ItemType ToolBoxItemFromDataObject(IDataObject dataObject);

        ItemType SelectedToolBoxItem { get; }

        ICFCCustomToolBoxItem SelectedCustomToolBoxItem { get; }

        void SelectPointerTool();

        /// <summary>
        /// Tells whether the user is advised about routing through a message box.
        /// </summary>
        AdviseToRoutingMode AdviseRoutingMode { get; }

        /// <summary>
        /// Null when no group is selected.
        /// </summary>
        System.Nullable<Guid> SelectedGroup { get; set; }

        void RaiseSelectionChanged(CFCSelectionChangedEventArgs e);

        /// <summary>
        /// Neutral model whose elements monitoring prefers for expressions.
        /// </summary>
        ICFCImplementationObject GetNeutralImplementationObject();
    }
}
