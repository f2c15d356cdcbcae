/*
 * Declares the contract for opening, closing, listing and arranging tool views and object editor
 * views. It includes cancellable events raised before a view opens or closes, plain events after,
 * and properties for the active view and the editor view in front. ViewManager in this program
 * implements it with its own view lists.
 */
using System;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.CFCEditor;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

namespace EvreZo.Inverter.BrilaVia.Interfaces
{
    interface IViewManager
    {

        IView ActiveView { get; set; }
        event EventHandler ActiveViewChanged;
        bool CanAutoHide { get; }
        bool CanDock { get; }
        bool CanFloat { get; }
        bool CanNewHorizontalTabGroup { get; }
        bool CanNewVerticalTabGroup { get; }
        bool DuringDocking { get; }
        /// <summary>
        /// In ViewManager this is the active view when that is an editor view and null otherwise;
        /// setting it also sends visibility notifications to the old and new view.
        /// </summary>
        IEditorView EditorViewInFront { get; set; }


        IFrame ElreviaFrame { get; }

        bool IsAutoHidden { get; }


        event ModalViewCancelEventHandler ModalViewOpening;


        void AutoHide();


        void CloseView(IView view);


        void Dock();


        void Float();

        IEditorView[] GetEditorViews();


        IEditorView[] GetEditorViews(IMetaObjectStub mos);


        IEditorView[] GetEditorViews(int nProjectHandle, Guid objectGuid);

        IViewInfo GetViewInfo(IView view);

        IView[] GetViews();


        IView[] GetViews(Guid factoryGuid);


        bool IsVisible(IView viewOrEditorView);


        void LoadEditorViews();

        void LoadViews();


        void NewHorizontalTabGroup();


        void NewVerticalTabGroup();


        void NextEditorView();


        void NextPane();


        /// <summary>
        /// An empty factory GUID lets the implementer choose one through SelectEditorViewFactory,
        /// as ViewManager does.
        /// </summary>
        IEditorView OpenEditorView(IMetaObjectStub mos,
                                   Guid factoryGuid,
                                   string stInstanceData);


        IView OpenView(Guid factoryGuid, string stInstanceData);


        void PreviousEditorView();


        void PreviousPane();

        void ResetOpenViewReason();


        void ResetWindowLayout();


        void SaveEditorViews();


        void SaveViews();

        Guid SelectEditorViewFactory(IMetaObjectStub mos);


        void SetOpenViewReason(OpenViewReason reason);


        void UpdateCaption(IView view);

        event ViewEventHandler ViewClosed;


        event ViewCancelEventHandler ViewClosing;


        event ViewEventHandler ViewOpened;


        /// <summary>
        /// A handler that sets Cancel stops the open; ViewManager then returns null from OpenView
        /// or OpenEditorView.
        /// </summary>
        event ViewCancelEventHandler ViewOpening;

    }
}
