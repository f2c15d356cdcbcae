/*
 * Tracks tool views and editor views for the main form in two lists. The constructor creates the
 * view factory manager and a frame, cancels the frame's own view openings, and subscribes to
 * project close, which empties both lists. OpenView and OpenEditorView get a factory from the
 * factory manager and create a view. They let ViewOpening handlers cancel it and, if it goes
 * through, add it to views or editorViews. CloseView takes a view out again, saving and closing an
 * editor view's editor. ActiveView holds the current view, and EditorViewInFront wraps it with
 * visibility notifications.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.CFCEditor;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.POUEditor;
using EvreZo.Inverter.BrilaVia.Interfaces;

namespace EvreZo.Inverter.BrilaVia.Models
{
    /// <summary>
    /// Keeps its own lists of tool views and editor views instead of letting the ELREVIA frame host
    /// them; features it does not support throw NotImplementedException.
    /// </summary>
    class ViewManager : IViewManager
    {
        #region Declarations

        /// <summary>
        /// Component GUIDs used only in the constructor to create the frame and the view factory
        /// manager.
        /// </summary>
        private static Guid GUID_NORMALFRAME = new Guid(0xf9e83065, 0x701c, 0x4cb4, 0x90, 0xd4, 0xdd, 0xc4, 0xc1, 0xfb, 0x8e, 0xb6);
        private static Guid GUID_VIEWFACTORYMANAGER = new Guid(0xb744c7b9, 0x86e1, 0x47e3, 0xac, 0x32, 0x44, 0xb7, 0x56, 0xde, 0x8a, 0x2b);

        /// <summary>
        /// Every view the ELREVIA frame tries to open is cancelled in elreviaFrame_ViewOpening, so
        /// the frame never shows a view itself.
        /// </summary>
        private IFrame elreviaFrame = null;        
        /// <summary>
        /// Backing store for ActiveView; EditorViewInFront reads and writes it through that
        /// property.
        /// </summary>
        private IView activeView = null;
        /// <summary>
        /// Source of the factories used by OpenView and OpenEditorView.
        /// </summary>
        private IViewFactoryManager viewFactoryManager = null;
        private MainForm mainForm = null;

        #endregion

        #region Constructor

        public ViewManager(MainForm mainForm)
        {
            this.mainForm = mainForm;
            // Both components are created by GUID through the ELREVIA component manager, so a GUID
            // not registered in the plug-in cache fails here and the manager is not built.
            viewFactoryManager = ComponentManager.Singleton.CreateInstance<PELTELOR.ElreVia.Core.Views.IViewFactoryManager>(GUID_VIEWFACTORYMANAGER);
            elreviaFrame = ComponentManager.Singleton.CreateInstance<PELTELOR.ElreVia.Core.Views.IFrame>(GUID_NORMALFRAME);            
            elreviaFrame.ViewOpening += elreviaFrame_ViewOpening;
            PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.ProjectClosed += ObjectMgr_ProjectClosed;
        }

        /// <summary>
        /// Empties both lists only: editors are not saved or closed here, no events are raised, and
        /// ActiveView keeps whatever it held.
        /// </summary>
        private void ObjectMgr_ProjectClosed(object sender, ProjectClosedEventArgs e)
        {
            editorViews.Clear();
            views.Clear();          
        }

        #endregion     

        #region View management

        /// <summary>
        /// Editor views opened through OpenEditorView, in opening order; each successful modeless
        /// open adds a new entry.
        /// </summary>
        List<IEditorView> editorViews = new List<IEditorView>();
        /// <summary>
        /// Tool views from OpenView, each paired with the factory GUID it came from; OpenView keeps
        /// at most one per factory.
        /// </summary>
        List<ViewWrapper> views = new List<ViewWrapper>();

        private void elreviaFrame_ViewOpening(object sender, PELTELOR.ElreVia.Core.Views.ViewCancelEventArgs e)
        {
            e.Cancel = true;
        }

        #endregion

        #region IViewManager Members

        public event EventHandler ActiveViewChanged;
        public event ModalViewCancelEventHandler ModalViewOpening;
        public event ViewEventHandler ViewClosed;
        public event ViewCancelEventHandler ViewClosing;
        public event ViewEventHandler ViewOpened;
        public event ViewCancelEventHandler ViewOpening;

        public void AutoHide()
        {
            throw new NotImplementedException("Seldelio ViewManager.Auto Hide has not been implemented");
        }

        public IFrame ElreviaFrame
        {
            get
            {
                return elreviaFrame;
            }
        }

        public void CloseView(IView view)
        {
            // Matches by reference and keeps the last matching index, so if the same view were
            // listed twice only the later entry would be removed.
            int nIndex = -1;
            for (int x = 0; x < views.Count; x++)
            {
                if (views[x].View == view)
                {
                    nIndex = x;
                }
            }
            if (nIndex > -1)
            {
                views.RemoveAt(nIndex);
            }

            // A view found in editorViews is cast to IEditorView, and its editor is saved and then
            // closed through the engine's EditorManager before the list entry is removed; a view
            // in neither list is ignored.
            nIndex = -1;
            for (int x = 0; x < editorViews.Count; x++)
            {
                if (editorViews[x] == view)
                {
                    nIndex = x;
                }
            }

            if (nIndex > -1)
            {
                PELTELOR.ElreVia.Core.SystemInstances.Engine.EditorManager.SaveEditor(((IEditorView)view).Editor, true);
                PELTELOR.ElreVia.Core.SystemInstances.Engine.EditorManager.CloseEditor(((IEditorView)view).Editor);
                editorViews.RemoveAt(nIndex);
                // Clears the active view only when the closed view was the one in front.
                if (EditorViewInFront == view)
                {
                    EditorViewInFront = null;
                }
            }
        }

        #endregion

        #region Private Methods

        private void InitializeCfcEditor(IEditorView editorView)
        {
            try
            {
                if (editorView is IPOUEditor)
                {
                    var cfcEditor = (((IPOUEditor)editorView).ImplementationEditorView) as ICFCEditor;

                    if (cfcEditor != null)
                    {
                        var fieldInfo = cfcEditor.GetType().GetField("_implementationObjectProvider", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                        var value = fieldInfo.GetValue(cfcEditor);

                        var privateMethods = cfcEditor.GetType().GetMethods(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                        var method = privateMethods.FirstOrDefault(m => m.Name == "Initialize" && m.GetParameters()[3].ParameterType == typeof(bool));

                        method.Invoke(cfcEditor, new object[] { editorView, value, false, false });
                    }
                }
            }
            catch
            {
            }
        }

        #endregion

        #region IViewManager Members

        public void Dock()
        {
            throw new NotImplementedException("Seldelio ViewManager.Dock has not been implemented");
        }

        public void Float()
        {
            throw new NotImplementedException("Seldelio ViewManager.Float has not been implemented");
        }

        /// <summary>
        /// Returns a new array, so callers can close views while looping over it.
        /// </summary>
        public IEditorView[] GetEditorViews()
        {
            return editorViews.ToArray();
        }

        public IEditorView[] GetEditorViews(IMetaObjectStub mos)
        {
            if (mos == null)
            {
                throw new ArgumentNullException("mos");
            }

            // Delegates with the stub's project handle and object GUID.
            return GetEditorViews(mos.ProjectHandle, mos.ObjectGuid);
        }

        /// <summary>
        /// Matches both the editor's object GUID and its project handle, so the same object GUID in
        /// another project is not returned; the array is empty when nothing matches.
        /// </summary>
        public IEditorView[] GetEditorViews(int nProjectHandle,
                                                                  Guid objectGuid)
        {
            List<IEditorView> matchingViews = new List<IEditorView>();

            foreach (IEditorView editorView in editorViews)
            {
                if (editorView.Editor.ObjectGuid == objectGuid
                     && editorView.Editor.ProjectHandle == nProjectHandle)
                {
                    matchingViews.Add(editorView);
                }
            }

            return matchingViews.ToArray();
        }

        public PELTELOR.ElreVia.Core.Views.IViewInfo GetViewInfo(IView view)
        {
            throw new NotImplementedException("Seldelio ViewManager.GetViewInfo has not been implemented");
        }

        /// <summary>
        /// Lists tool views only; editor views come from GetEditorViews.
        /// </summary>
        public IView[] GetViews()
        {
            List<IView> viewList = new List<IView>();

            foreach (ViewWrapper wrapper in views)
            {
                viewList.Add(wrapper.View);
            }

            return viewList.ToArray();
        }

        /// <summary>
        /// Returns the tool views of this factory plus every editor view, whatever its factory. For
        /// example, with two tool views from factory A, one from B and three editor views,
        /// GetViews(A) returns 2 + 3 = 5 views.
        /// </summary>
        public IView[] GetViews(Guid factoryGuid)
        {
            List<IView> lViews = new List<IView>();

            foreach (ViewWrapper wrapper in views)
            {
                if (wrapper.FactoryGuid == factoryGuid)
                {
                    lViews.Add(wrapper.View);
                }
            }

            foreach (IEditorView editorView in editorViews)
            {
                lViews.Add(editorView);
            }

            return lViews.ToArray();
        }

        public bool IsVisible(IView viewOrEditorView)
        {
            throw new NotImplementedException("Seldelio ViewManager.IsVisible(IView viewOrEditorView) has not been implemented");
        }

        public void LoadEditorViews()
        {
            throw new NotImplementedException("Seldelio ViewManager.LoadEditorViews() has not been implemented");
        }

        public void LoadViews()
        {
            throw new NotImplementedException("Seldelio ViewManager.LoadViews() has not been implemented");
        }

        public void NewHorizontalTabGroup()
        {
            throw new NotImplementedException("Seldelio ViewManager.NewHorizontalTabGroup() has not been implemented");
        }

        public void NewVerticalTabGroup()
        {
            throw new NotImplementedException("Seldelio ViewManager.NewVerticalTabGroup() has not been implemented");
        }

        public void NextEditorView()
        {
            throw new NotImplementedException("Seldelio ViewManager.NextEditorView() has not been implemented");
        }

        public void NextPane()
        {
            throw new NotImplementedException("Seldelio ViewManager.NextPane() has not been implemented");
        }

        public PELTELOR.ElreVia.Core.Views.IEditorView OpenEditorView(IMetaObjectStub mos,
                                                                                       Guid factoryGuid,
                                                                                       string stInstanceData)
        {
            if (mos == null)
            {
                throw new ArgumentNullException("mos");
            }

            // Guid.Empty asks SelectEditorViewFactory, which returns its fixed GUID whatever the
            // stub.
            if (factoryGuid == Guid.Empty)
            {
                factoryGuid = SelectEditorViewFactory(mos);
            }

            IEditorViewFactory factory = viewFactoryManager.GetEditorViewFactory(factoryGuid);

            if (factory != null)
            {
                // Only modeless factories produce a view that is tracked here; for an external
                // factory, Create is called with the stub and the method still returns null.
                if (factory is IModelessEditorViewFactory)
                {
                    IEditorView editorView = ((IModelessEditorViewFactory)factory).Create();
                    if (editorView != null)
                    {
                        // The editor is bound to the object before ViewOpening fires, so handlers
                        // receive a view that already points at mos.
                        editorView.Editor.SetObject(mos.ProjectHandle, mos.ObjectGuid);

                        ViewCancelEventArgs cancelArgs = new ViewCancelEventArgs(editorView);

                        if (ViewOpening != null)
                        {
                            ViewOpening(this, cancelArgs);
                        }

                        // On cancel, the new view's control is disposed and nothing is registered
                        // with EditorManager or added to the list.
                        if (cancelArgs.Cancel)
                        {
                            if (editorView.Control != null)
                            {
                                editorView.Control.Dispose();
                            }
                            return null;
                        }

                        IEditorView alreadyOpenedView = null;
                        if (alreadyOpenedView == null)
                        {
                            if (editorView is INotifyOnVisibilityChanged)
                            {
                                ((INotifyOnVisibilityChanged)editorView).EnableVisibilityChangeNotification();
                            }

                            // Reloading, registering with EditorManager and adding to the list
                            // happen only once handlers have let the open through; making the view
                            // the front one then sends OnVisibilityChanged(true) if it supports
                            // that.
                            editorView.Editor.Reload();

                            PELTELOR.ElreVia.Core.SystemInstances.Engine.EditorManager.AddEditor(editorView.Editor);

                            editorViews.Add(editorView);
                            EditorViewInFront = editorView;

                            return editorView;
                        }
                        else
                        {
                            if (editorView.Control != null)
                            {
                                editorView.Control.Dispose();
                            }

                            EditorViewInFront = alreadyOpenedView;

                            return alreadyOpenedView;
                        }
                    }
                }
                else if (factory is IExternalEditorViewFactory)
                {
                    ((IExternalEditorViewFactory)factory).Create(mos);
                }
            }

            // Reached for a null factory, a factory that made no view, an external factory, or a
            // factory of neither kind.
            return null;
        }

        public PELTELOR.ElreVia.Core.Views.IView OpenView(Guid factoryGuid,
                                                                          string stInstanceData)
        {
            // One tool view per factory: an existing view for the same GUID is returned without
            // raising ViewOpening, and stInstanceData is not used.
            foreach (ViewWrapper wrapper in views)
            {
                if (wrapper.FactoryGuid == factoryGuid)
                {
                    return wrapper.View;
                }
            }

            IViewFactory factory = viewFactoryManager.GetViewFactory(factoryGuid);

            if (factory != null)
            {
                PELTELOR.ElreVia.Core.Views.IView view = factory.Create();

                if (view != null)
                {
                    PELTELOR.ElreVia.Core.Views.ViewCancelEventArgs cancelArgs = new ViewCancelEventArgs((IView)view);

                    if (ViewOpening != null)
                    {
                        ViewOpening(this, cancelArgs);
                    }
                    // A cancelled view is not added, and null is returned.
                    if (!cancelArgs.Cancel)
                    {                      
                        if (view is INotifyOnVisibilityChanged)
                        {
                            ((INotifyOnVisibilityChanged)view).EnableVisibilityChangeNotification();
                        }
                        Guid ViewKey = Guid.NewGuid();
                        views.Add(new ViewWrapper() { FactoryGuid = factoryGuid, View = view });
                        return view;

                    }                    
                }
            }

            return null;
        }

        public void PreviousEditorView()
        {
            throw new NotImplementedException();
        }

        public void PreviousPane()
        {
            throw new NotImplementedException();
        }

        public void ResetOpenViewReason()
        {
            throw new NotImplementedException();
        }

        public void ResetWindowLayout()
        {
            throw new NotImplementedException();
        }

        public void SaveEditorViews()
        {
            throw new NotImplementedException();
        }

        public void SaveViews()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Ignores mos and returns the same GUID on every call, so each OpenEditorView call with
        /// Guid.Empty uses that one factory.
        /// </summary>
        public Guid SelectEditorViewFactory(IMetaObjectStub mos)
        {
            return Guid.Parse("8048FFC2-69D2-4B62-9077-D216C1504EB5");
        }

        public void SetOpenViewReason(OpenViewReason reason)
        {
            throw new NotImplementedException();
        }

        public void UpdateCaption(IView view)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Plain get and set; setting this directly sends no visibility notifications, unlike
        /// EditorViewInFront.
        /// </summary>
        public IView ActiveView
        {
            get
            {
                return activeView;
            }
            set
            {
                activeView = value;
            }
        }

        public bool CanAutoHide
        {
            get
            {
                throw new NotImplementedException();            }
        }

        public bool CanDock
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public bool CanFloat
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public bool CanNewHorizontalTabGroup
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public bool CanNewVerticalTabGroup
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public bool DuringDocking
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public IEditorView EditorViewInFront
        {
            get
            {
                // When a tool view is the active view, this reads as null.
                if(ActiveView is IEditorView)
                {
                    return ActiveView as IEditorView;
                }
                return null;
            }
            set
            {
                // The old view is told it is hidden only when the value changes. For example,
                // setting the current front view again skips the false call and just repeats
                // OnVisibilityChanged(true), and setting null hides the old view and notifies
                // nothing else.
                if (ActiveView != (IView)value)
                {
                    if (ActiveView is INotifyOnVisibilityChanged)
                    {
                        ((INotifyOnVisibilityChanged)ActiveView).OnVisibilityChanged(false);
                    }
                }
                
                ActiveView = value;
                
                if (ActiveView is INotifyOnVisibilityChanged)
                {
                    ((INotifyOnVisibilityChanged)ActiveView).OnVisibilityChanged(true);
                }
            }
        }

        public bool IsAutoHidden
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        #endregion
    }
}
