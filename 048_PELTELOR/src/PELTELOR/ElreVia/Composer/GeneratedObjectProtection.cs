using System;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using static PELTELOR.ElreVia.Core.SystemInstances;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;
using System.Collections.Generic;
using System.Windows.Forms;


namespace PELTELOR.ElreVia.Composer
{
    /// <summary>
    /// This class suspends the protection of generated objects while it is alive.
    /// It only makes sense to protect the generation.
    /// </summary>
    public class NoObjectProtection : IDisposable
    {
        /// <summary>
        /// Each instance pushes one generating flag and its Dispose pops one, so nested scopes keep
        /// generation active until the outermost scope ends.
        /// </summary>
        public NoObjectProtection()
        {
            GeneratedObjectProtection.IsGenerating = true;
        }

        public void Dispose()
        {
            GeneratedObjectProtection.IsGenerating = false;
        }
    }

    /// <summary>
    /// This class handles a protection from modfication for all objects,
    /// that are changed by application generator, if the user is in online mode
    /// or some objects are locked by someone in visualisation.
    /// If an ObjectRemoving event is sent this class decides if the object can
    /// be changed.
    /// </summary>
    public class GeneratedObjectProtection : IDisposable
    {
        /// <summary>
        /// Sets a state if code generation is running to say the protection
        /// that this changes are ok.
        /// However this state can be set by others then ApplicationObjectGenerator.
        /// </summary>
        public static bool IsGenerating
        {
            // A counter kept as a list. Setting true adds an entry and setting false removes one,
            // so true and false must be set in pairs. Extra false settings are ignored once the
            // list is empty.
            get { return s_bIsGenerating.Count > 0; }
            set
            {
                if (value)
                {
                    s_bIsGenerating.Add(true);
                }
                else if (s_bIsGenerating.Count > 0)
                {
                    s_bIsGenerating.Remove(true);
                }
            }
        }

        static IList<bool> s_bIsGenerating = new List<bool>();

        public GeneratedObjectProtection()
        {
            OH.OM.ObjectRemoving += new ObjectCancelEventHandler(OnObjectRemoving);
        }

        public void Dispose()
        {
            OH.OM.ObjectRemoving -= new ObjectCancelEventHandler(OnObjectRemoving);
        }

        void OnObjectRemoving(object sender, ObjectCancelEventArgs e)
        {
            IUndoManager undo = SystemInstances.ObjectMgr.GetUndoManager(e.ProjectHandle);
            // Undo and redo replay earlier changes, so they are not prompted again, and neither
            // are changes made during generation.
            if (!IsGenerating && !undo.InUndo && !undo.InRedo
                && ApplicationComposerObjectProtector.PromptForChangeGeneratedObject(e.ProjectHandle,e.ObjectGuid))
            {
                e.Cancel(new Exception(Strings.Dlg_ChangeGenObjectExeption));
                return;
            }
        }
    }

    /// <summary>
    /// This class handles a protection from modfication for all objects, that
    /// are changed by application generator, if the user is in online mode
    /// or some objects are locked by someone in visualisation. The protection
    /// can be overwritten by set generation state true. This can be done for 
    /// example from generator itself.
    /// If an EditorModifying event is sent then this class gives permission for changing.
    /// HINT: This class is anbsolutly like GeneratedObjectProtection class. However
    /// We neither can remove the one from workspace tree view, because it is
    /// already used by other plugins. We also also not insert another event,
    /// because events are always sended in combination and there we cannot
    /// determine which protection gives the answer. So the redundance is necessary.
    /// </summary>
    [TypeGuid("{303EAE58-67CF-48A2-818E-69400E3B345D}")]
    public partial class ApplicationComposerObjectProtector : IGeneratedObjectProtector
    {
        /// <summary>
        /// Yes-to-all or no-to-all answers are remembered only for the compound action that is
        /// running. The handler resets them when that action ends.
        /// </summary>
        static bool m_bForAll = false;
        static bool m_bEditableAll = false;
        static int m_nProj = -1;

        // The undo manager of the project, with the compound action events.
        static IUndoManager2 UndoManager(int nProj)
        {
            return (IUndoManager2)ObjectMgr.GetUndoManager(nProj);
        }

        public static void OnAfterCompoundAction(object sender, EventArgs e)
        {
            UndoManager(m_nProj).AfterEndCompoundAction -= OnAfterCompoundAction;
            m_bForAll = false;
        }

        public static bool PromptForChangeGeneratedObject(int nProj, Guid gdObj)
        {
            IMetaObjectStub mos;
            AutoGenProperty agp = GenH.GetAutoGenProperty(nProj, gdObj, out mos);
            if (agp != null && !agp.Editable)
            {
                if (!m_bForAll)
                {
                    string strMess;
                    if (OH.HasObjType<IDeviceObject>(mos))
                    {
                        strMess = String.Format(Strings.Dlg_ChangeGenDevice_1, mos.Name);
                    }
                    else
                    {
                        strMess = String.Format(Strings.Dlg_ChangeGenObject_1, mos.Name);
                    }
                    DialogResult res;
                    using(YesNoYesToAllDialog dlg = new YesNoYesToAllDialog(strMess,Strings.Dlg_ChangeGenObject_Canc,Strings.Dlg_ChangeGenObject_OK,Strings.Dlg_ChangeGenObject_OKAll,Strings.Dlg_ChangeGenObject_CancCall,Strings.Dlg_ChangeGenObject_Title))
                    {
                        res = dlg.ShowDialog();
                    }
                    // Retry and Abort are the to-all answers, and only inside a compound action
                    // are they kept. Outside one they act like a single answer.
                    if (res == DialogResult.Retry || res == DialogResult.Abort)
                    {
                        if (UndoManager(nProj).InCompoundAction)
                        {
                            m_bForAll = true;
                            m_nProj = nProj;
                            UndoManager(nProj).AfterEndCompoundAction += OnAfterCompoundAction;
                        }
                        m_bEditableAll = res == DialogResult.Retry;
                    }
                    else
                    {
                        m_bEditableAll = res == DialogResult.Ignore;
                    }
                }
                // The editable flag is written back to the property, so an object the user allowed
                // is not prompted again. The method returns true when the change must be
                // cancelled.
                agp.Editable = m_bEditableAll;
                return !m_bEditableAll;
            }
            return false;
        }

        public void CheckPermissionToModify(object editor, MetaObjectCancelEventArgs args)
        {
            if (!GeneratedObjectProtection.IsGenerating && PromptForChangeGeneratedObject(args.ProjectHandle, args.ObjectGuid))
            {
                args.Cancel(new Exception(Strings.Dlg_ChangeGenObjectExeption));
                return;
            }
        }
    }    
}
