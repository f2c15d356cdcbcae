/*
 * Builds undoable changes to a project object that is named by a project handle and a Guid, and
 * defines the action classes that carry them out. The UndoAction factories pair a redo delegate
 * with an undo delegate and with two descriptions, one for each direction. They hand these to
 * GenericObjAction, which resolves the object again through OH every time Undo or Redo runs rather
 * than holding a reference to it. GenericObjAction instances for the same project and object can
 * absorb one another through Merge, which builds ordered delegate lists. GenericAction runs plain
 * parameterless delegates, and UndoActionNOP has no effect.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.ApplicationComposer;
using System.Windows.Forms;
using System;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using System.Diagnostics;
using PELTELOR.ElreVia.LibraryManagement;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;
using System.CodeDom;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
    static class UndoAction
    {
        /// <summary>
        /// Returns an action whose redo writes bVal into flag on the slot and whose undo writes the
        /// opposite value. Description always names what redo does. With bVal true, Description is
        /// the set text and ReverseDescription the clear text. With bVal false, redo clears the
        /// flag, so the two texts swap.
        /// </summary>
        public static IUndoableAction SetFlagAction( int nProj, Guid gdSlot, EModuleSlotObjFlags flag, bool bVal )
        {
            String stRedo = string.Format( Strings.Act_SetSlotFlag_1, flag );
            String stUndo = string.Format( Strings.Act_ClearSlotFlags_1, flag );

            Proc1<IModuleSlotObject> redo = delegate( IModuleSlotObject mso )
            {
                SetFlag( mso, flag, bVal );
            };

            Proc1<IModuleSlotObject> undo = delegate( IModuleSlotObject mso )
            {
                SetFlag( mso, flag, !bVal );
            };

            return new GenericObjAction<IModuleSlotObject>( nProj, gdSlot, redo, undo, bVal ? stRedo : stUndo, bVal ? stUndo : stRedo );
        }

        /// <summary>
        /// Touches only the bits in flag and leaves the other bits as they are. For example, Flags
        /// 0110 with flag 0010 and bVal false gives 0100, and bVal true applied to 0100 gives 0110
        /// again.
        /// </summary>
        private static void SetFlag( IModuleSlotObject mso, EModuleSlotObjFlags flag, bool bVal )
        {
            if ( bVal )
            {
                mso.Flags |= flag;
            }
            else
            {
                mso.Flags &= ~flag;
            }
        }

        /// <summary>
        /// Redo removes the mapping by its DeclId. Undo passes the same iom instance captured here
        /// to MapIo. Both descriptions are formatted once, at creation.
        /// </summary>
        public static IUndoableAction RemoveMappingAction( int nProj, Guid gdObj, IIoMapping iom )
        {
            return new GenericObjAction<IModuleInstanceObject>(
                nProj,
                gdObj,
                mio => mio.RemoveIoMapping( iom.DeclId ),
                mio => mio.MapIo( iom ),
                string.Format( Strings.Act_RemoveIoMapping_1, iom.DeclId ),
                string.Format( Strings.Act_AddIoMapping_1, iom.DeclId ) );
        }

        /// <summary>
        /// Redo removes the value stored under pv.DeclId, and undo sets it again from the captured
        /// pv. Both descriptions are built here from pv.Value and pv.DeclId, so they show the
        /// values as they were when the action was created.
        /// </summary>
        public static IUndoableAction RemoveParamValAction( int nProj, Guid gdObj, IParamValue pv )
        {
            return new GenericObjAction<IModuleInstanceObject>(
                nProj,
                gdObj,
                mio => mio.RemoveParamValue( pv.DeclId ),
                mio => mio.SetParamValue( pv ),
                string.Format( Strings.Act_RemoveParamVal_2, pv.Value, pv.DeclId ),
                string.Format( Strings.Act_SetParamVal_2, pv.DeclId, pv.Value ) );
        }
        /// <summary>
        /// Both directions call SetModulePath, with the new path for redo and the old path for
        /// undo. For undo to restore the prior state, the caller must pass the path that is current
        /// before redo as stModulePathOld.
        /// </summary>
        public static IUndoableAction ChangeModulePathAction( int nProj, Guid gdObj, String stModulePathOld, String stModulePathNew )
        {
            return new GenericObjAction<IModuleInstanceObject>(
                nProj,
                gdObj,
                mio => mio.SetModulePath( stModulePathNew ),
                mio => mio.SetModulePath( stModulePathOld ),
                string.Format(Strings.Act_SetModulePath_1, stModulePathNew),
                string.Format( Strings.Act_SetModulePath_1, stModulePathOld ) );
        }

        /// <summary>
        /// Returns a new ReverseAction that wraps a, typed as the same interface.
        /// </summary>
        public static IReversableUndoableAction Reverse( IReversableUndoableAction a )
        {
            return new ReverseAction( a );
        }
    }

    /// <summary>
    /// Undo and Redo return null, Description is an empty string, and Merge returns false, so this
    /// action never absorbs another one.
    /// </summary>
    class UndoActionNOP : IUndoableAction
    {
        #region IUndoableAction Members

        public string Description
        {
            get { return ""; }
        }

        public object Undo()
        {
            return null;
        }

        public object Redo()
        {
            return null;
        }

        public bool Merge( IUndoableAction action )
        {
            return false;
        }

        #endregion
    }

    /// <summary>
    /// Runs caller-supplied parameterless delegates for redo and undo. The debugger shows it by its
    /// Description.
    /// </summary>
    [DebuggerDisplay("{Description}")]
    class GenericAction : IReversableUndoableAction
    {
        private Proc0 m_redo;
        private Proc0 m_undo;
        private string m_stDescription;
        private string m_stReverseDescription;

        public GenericAction( Proc0 redo, Proc0 undo, string stDescription, string stReverseDescription )
        {
            m_redo                 = redo;
            m_undo                 = undo;
            m_stDescription        = stDescription;
            m_stReverseDescription = stReverseDescription;
        }

        public string Description
        {
            get
            {
                return m_stDescription;
            }
        }
        public string ReverseDescription
        {
            get
            {
                return m_stReverseDescription;
            }
        }
        public object Undo()
        {
            m_undo();
            return null;
        }
        public object Redo()
        {
            m_redo();
            return null;
        }

        /// <summary>
        /// Returning false keeps each GenericAction separate from any action offered to it.
        /// </summary>
        public bool Merge( IUndoableAction a )
        {
            return false;
        }
    }

    /// <summary>
    /// A change to one object of type T, kept as a project handle and a Guid and resolved again on
    /// every Undo or Redo. The redo and undo delegates live in lists that start with one entry each
    /// and grow only through Merge.
    /// </summary>
    [DebuggerDisplay( "{Description}" )]
    class GenericObjAction<T> : IReversableUndoableAction where T : IObject
    {
        /// <summary>
        /// Only the target's handle and id are stored, never the object itself, so each run works
        /// on the object as it is at that moment.
        /// </summary>
        private int m_nProj;
        private Guid m_gdObj;
        private List<Proc1<T>> m_redo;
        private List<Proc1<T>> m_undo;
        private string m_stDescription;
        private string m_stReverseDescription;

        public GenericObjAction( int nProj, Guid gdObj, Proc1<T> redo, Proc1<T> undo, string stDescription, string stReverseDescription )
        {
            m_nProj                = nProj;
            m_gdObj                = gdObj;
            m_redo                 = new List<Proc1<T>>();
            m_redo.Add(redo);
            m_undo                 = new List<Proc1<T>>();
            m_undo.Add(undo);
            m_stDescription        = stDescription;
            m_stReverseDescription = stReverseDescription;
        }

        public string Description
        {
            get
            {
                return m_stDescription;
            }
        }
        public string ReverseDescription
        {
            get
            {
                return m_stReverseDescription;
            }
        }
        public object Undo()
        {
            Do( m_undo );
            return null;
        }
        public object Redo()
        {
            Do( m_redo );
            return null;
        }

        /// <summary>
        /// Runs the given delegates in list order against the resolved object. The whole call has
        /// no effect when the handle is negative, when the id equals Guid.Empty, or when OH.Exists
        /// returns false.
        /// </summary>
        private void Do( List<Proc1<T>> ps )
        {
            if ( m_nProj < 0 || m_gdObj == Guid.Empty || !OH.Exists( m_nProj, m_gdObj ) )
            {
                return;
            }

            T obj = OH.ResolveW<T>( m_nProj, m_gdObj );
            if ( obj == null )
            {
                foreach ( Proc1<T> p in ps )
                {
                    p( default( T ) );
                }
            }
            else using ( new CommitWrapper( obj ) )
            {
                // Every delegate runs inside one CommitWrapper scope. That scope is disposed after
                // the last delegate returns, or as soon as one of them throws.
                foreach ( Proc1<T> p in ps )
                {
                    p( obj );
                }
            }
        }

        /// <summary>
        /// Absorbs a only when a is a GenericObjAction of the same T for the same project handle
        /// and object id. With this action A and a merged B, redo runs A then B, and undo runs B's
        /// undo then A's. Changes are therefore undone in reverse order, and Description becomes
        /// "A;B".
        /// </summary>
        public bool Merge( IUndoableAction a )
        {
            if (a is GenericObjAction<T>)
            {
                GenericObjAction<T> ga = (GenericObjAction<T>) a;

                if (ga.m_nProj == m_nProj && ga.m_gdObj == m_gdObj)
                {
                    m_undo.InsertRange( 0, ga.m_undo );
                    m_redo.AddRange( ga.m_redo );
                    // Only Description is extended. ReverseDescription keeps this action's own
                    // text.
                    m_stDescription += ";" + ga.Description;

                    return true;
                }
            }

            return false;
        }
    }
}
