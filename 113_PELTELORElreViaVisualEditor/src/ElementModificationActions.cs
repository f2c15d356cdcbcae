/*
 * Undo/redo actions that change which visualizations a frame element references, looking the
 * element up again by id on each call. SingleElementModificationAction finds the element through
 * the editor and hands it to DoUndo or DoRedo. ChangeFrameReferencesAction records the frame's
 * current references on its first redo. It then writes the new or the old list through a wrapper
 * chosen by which frame-info interface the frame information implements. Afterwards it copies
 * initial parameter values into members of the matching visualization nodes, saves the editor and
 * refreshes the element, property view and drawing; undo needs a redo to have run first.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualEditor.Frameselection;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
namespace PELTELOR.ElreVia.VisualEditor
{
    #region SingleElementModificationAction
    /// <summary>
    /// Stores only the element id, not the element, so each Undo or Redo acts on whatever element
    /// the editor holds under that id at that moment.
    /// </summary>
    internal abstract class SingleElementModificationAction : AbstractVisuAction
    {
        #region Fields
        private int _elementId;
        #endregion Fields

        #region Construction
        internal SingleElementModificationAction(VisualEditor editor, int elementId)
            : base(editor)
        {
            this._elementId = elementId;
        }
        #endregion Construction

        #region ITransactionOperation Member
        public override object Undo()
        {
            return DoUndo(GetElement());
        }
        #endregion

        #region Callback Member
        public override object Redo()
        {
            return DoRedo(GetElement());
        }
        #endregion

        #region Implementation
        protected abstract object DoUndo(IVisualElem modifiableElement);
        protected abstract object DoRedo(IVisualElem modifiableElement);

        /// <summary>
        /// The asserts fire only in debug builds; in release a missing element comes back as null
        /// and is passed on to DoUndo or DoRedo.
        /// </summary>
        private IVisualElem GetElement()
        {
            IVisualElemList vel = GetModifiableVisualElemList();
            Debug.Assert(vel != null, "vel != null");

            IVisualElem element = _editor.FindElementById(_elementId);
            Debug.Assert(element != null, "visualElem != null");

            return element;
        }
        #endregion Implementation

    } // class SingleElementModificationAction
    #endregion SingleElementModificationAction


    #region ChangeFrameReferencesAction
    internal class ChangeFrameReferencesAction : SingleElementModificationAction
    {

        #region Fields
        /// <summary>
        /// The list written on every redo; it is set once in the constructor and not changed
        /// afterwards.
        /// </summary>
        private IEnumerable<IVisualFrameReference> _newReferences;
        /// <summary>
        /// Null until the first redo, which fills it with the frame's references as they were
        /// before the change; undo writes this list back.
        /// </summary>
        private IEnumerable<IVisualFrameReference> _oldReferences;
        #endregion Fields

        #region Construction
        internal ChangeFrameReferencesAction(VisualEditor editor, int elementId, IEnumerable<IVisualFrameReference> newReferences)
            : base(editor, elementId)
        {
            Debug.Assert(newReferences != null, "newReferences != null");
            this._newReferences = newReferences;
        }
        #endregion Construction

        #region ITransactionOperation Member
        public override string Description
        {
            get { return String.Empty; }
        }
        #endregion

        #region Implementation
        #region FrameInfoWrapper
        /// <summary>
        /// Puts one Assign and GetReferences pair over the different frame-info interface versions,
        /// so the action code works with reference objects whatever version the element provides.
        /// </summary>
        private abstract class FrameInfoWrapper
        {
            internal abstract void Assign(IEnumerable<IVisualFrameReference> references, int projectHandle, Guid appGuid);
            internal abstract IEnumerable<IVisualFrameReference> GetReferences();

            /// <summary>
            /// IVisualFrameInfo4 is tested before IVisualFrameInfo3, so an object implementing both
            /// gets the wrapper that passes reference objects through unchanged; an object
            /// implementing neither gets the wrapper that sets ContainedVisualizations.
            /// </summary>
            internal static FrameInfoWrapper CreateFrameInfoWrapperr(IVisualFrameInfo frameInfo)
            {
                Debug.Assert(frameInfo != null, "frameInfo != null");

                IVisualFrameInfo4 fi4 = frameInfo as IVisualFrameInfo4;
                IVisualFrameInfo3 fi3 = frameInfo as IVisualFrameInfo3;

                if (fi4 != null)
                {
                    return new RecentFrameInfoWrapper(fi4);
                }
                if (fi3 != null)
                {
                    return new FrameInfo3WrapperAssigner(fi3);
                }
                return new OldFrameInfoWrapper(frameInfo);
            }

            protected FrameInfoWrapper()
            {
            }
        } // abstract class FrameInfoWrapper

        private abstract class FrameInfoWrapperBase<T> : FrameInfoWrapper where T : IVisualFrameInfo
        {
            protected T _frameInfo;

            protected FrameInfoWrapperBase(T fi)
            {
                Debug.Assert(fi != null, "fi != null");
                this._frameInfo = fi;
            }
        } // FrameInfoWrapperBase<T>

        private class RecentFrameInfoWrapper : FrameInfoWrapperBase<IVisualFrameInfo4>
        {
            internal RecentFrameInfoWrapper(IVisualFrameInfo4 fi)
                : base(fi)
            {
            }

            /// <summary>
            /// Passes the reference objects straight through, together with the project handle and
            /// application GUID.
            /// </summary>
            internal override void Assign(IEnumerable<IVisualFrameReference> references, int projectHandle, Guid appGuid)
            {
                _frameInfo.SetReferencedVisualizations(references, projectHandle, appGuid);
            }

            internal override IEnumerable<IVisualFrameReference> GetReferences()
            {
                return _frameInfo.ReferencedVisualizations;
            }
        } // class RecentFrameInfoWrapper

        /// <summary>
        /// Base for versions that take references only as names: Assign reduces each reference to
        /// its ReferencedVisualization string, and GetReferences rebuilds reference objects from
        /// the frame info.
        /// </summary>
        private abstract class StringBasedFrameInfoWrapper<T> : FrameInfoWrapperBase<T> where T : IVisualFrameInfo
        {
            protected abstract void Assign(string[] references, int projectHandle, Guid appGuid);

            protected StringBasedFrameInfoWrapper(T fi) : base(fi) { }

            internal override void Assign(IEnumerable<IVisualFrameReference> references, int projectHandle, Guid appGuid)
            {
                Debug.Assert(references != null, "references != null");
                // For references named A and B this passes the array {"A", "B"}, in input order;
                // only the name of each reference object reaches the frame info.
                Assign(Fun.ToArr(Fun.Map<IVisualFrameReference, string>(frameRef => frameRef.ReferencedVisualization, references)), projectHandle, appGuid);
            }

            internal override IEnumerable<IVisualFrameReference> GetReferences()
            {
                return Utilities.GetFrameReferenceObjects(_frameInfo);
            }
        } // class StringBasedFrameInfoWrapper

        private class FrameInfo3WrapperAssigner : StringBasedFrameInfoWrapper<IVisualFrameInfo3>
        {
            internal FrameInfo3WrapperAssigner(IVisualFrameInfo3 fi)
                : base(fi)
            {
            }

            protected override void Assign(string[] references, int projectHandle, Guid appGuid)
            {
                _frameInfo.SetContainedVisualizations(references, projectHandle, appGuid);
            }
        } // FrameInfo3WrapperAssigner

        private class OldFrameInfoWrapper : StringBasedFrameInfoWrapper<IVisualFrameInfo>
        {
            internal OldFrameInfoWrapper(IVisualFrameInfo fi)
                : base(fi)
            {
            }

            protected override void Assign(string[] references, int projectHandle, Guid appGuid)
            {
                // This form takes only the name array; projectHandle and appGuid are not used.
                _frameInfo.ContainedVisualizations = references;
            }
        } // OldFrameInfoWrapper
        #endregion FrameInfoWrapper
        #endregion Implementation


        #region SingleElementModificationAction Member
        /// <summary>
        /// Writes back the list captured by the first DoRedo; the assert requires that a redo has
        /// already happened.
        /// </summary>
        protected override object DoUndo(IVisualElem modifiableElement)
        {
            Debug.Assert(modifiableElement.IsFrame, "modifiableElement.IsFrame");
            Debug.Assert(_oldReferences != null, "_oldReferences != null");
            AssignVisus(modifiableElement, _oldReferences);
            return modifiableElement;
        }

        protected override object DoRedo(IVisualElem modifiableElement)
        {
            Debug.Assert(modifiableElement.IsFrame, "modifiableElement.IsFrame");
            // Captured only while still null, so repeated undo/redo cycles restore the state from
            // before this action and not an intermediate one.
            if (_oldReferences == null)
            {
                _oldReferences = FrameInfoWrapper.CreateFrameInfoWrapperr(modifiableElement.FrameInformation).GetReferences();
            }
            AssignVisus(modifiableElement, _newReferences);
            return modifiableElement;
        } // DoRedo
        #endregion

        /// <summary>
        /// Shared by undo and redo. The wrapper is rebuilt from the frame's current
        /// FrameInformation on each call; the project handle comes from the editor and the
        /// application GUID is the parent of the object the editor reads.
        /// </summary>
        private void AssignVisus(IVisualElem frame, IEnumerable<IVisualFrameReference> visus)
        {
            Debug.Assert(frame != null, "frame != null");
            Debug.Assert(visus != null, "visus != null");

            IVisualFrameInfo fi = frame.FrameInformation;
            Debug.Assert(fi != null, "frameinfo != null");
            FrameInfoWrapper assigner = FrameInfoWrapper.CreateFrameInfoWrapperr(fi);

            Debug.Assert(assigner != null, "assigner != null");
            assigner.Assign(visus, Editor.ProjectHandle, Editor.GetObjectToRead().ParentObjectGuid);
            
            // Parameters are matched to references by position, so this walks the same visus list
            // that was just assigned; saving and the refresh calls follow so both changes are
            // saved and shown together.
            AssignParametersIfNecessary(frame, visus);
            
            Editor.Save(true);
            frame.UpdateChanges();
            Editor.UpdatePropertyView();
            Editor.Invalidate();
        }

        /// <summary>
        /// idx counts every reference, including those without initial parameters, so it is the
        /// reference's position in the whole list. Example: for references [plain, withParam] the
        /// second gets idx 1 and is matched to the second visualization node.
        /// </summary>
        private void AssignParametersIfNecessary(IVisualElem frame, IEnumerable<IVisualFrameReference> visus)
        {
            int idx = 0;
            IInitiallyAssignParamInfo initiallyAssignParam;
            foreach(IVisualFrameReference vfr in visus)
            {
                initiallyAssignParam = vfr as IInitiallyAssignParamInfo;
                if (initiallyAssignParam != null)
                {
                    AssignParameter(frame, initiallyAssignParam, idx);
                }
                idx++;
            }
        }

        /// <summary>
        /// Frames that do not implement IVisualElemMemberProvider get no parameters. Otherwise, in
        /// the count-th visualization node, each basic type node whose name equals the variable
        /// name, ignoring case, has its member fetched by CRC id and set to the parameter's value.
        /// </summary>
        private void AssignParameter(IVisualElem frame, IInitiallyAssignParamInfo paramInfo, int count)
        {
            Debug.Assert(frame != null, "frame != null");
            Debug.Assert(paramInfo != null, "paramInfo != null");
            IVisualElemMemberProvider frameMembers = frame as IVisualElemMemberProvider;
            if (frameMembers != null)
            {
                IVisualizationNode refNode = FindNthVisuNode(frame.DescriptionTree, count);
                Debug.Assert(refNode != null, "refNode != null");

                IBasicTypeNode btn;
                IVisualElemMember member;
                // Only the node's direct children are enumerated; names nested deeper are not
                // matched.
                foreach (ITypeNode tn in refNode)
                {
                    btn = tn as IBasicTypeNode;
                    if (btn != null &&
                        btn.Name != null &&
                        btn.Name.Equals(paramInfo.VariableName, StringComparison.OrdinalIgnoreCase))
                    {
                        member = frameMembers.GetVisualElemMember(btn.CRCIdNumber, null, true, paramInfo.Value);
                        member.Value = paramInfo.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the visualization node at a zero-based position in a depth-first,
        /// parent-before-children walk over all top-level nodes, or null when there are fewer. The
        /// count is shared across top-level nodes.
        /// </summary>
        private IVisualizationNode FindNthVisuNode(ITypeNodeTree tnt, int index)
        {
            Debug.Assert(tnt != null, "tnt != null");

            int count = 0;
            foreach (ITypeNode tn in tnt.TypeNodes)
            {
                IVisualizationNode foundNode = WalkAndSearch(tn, index, ref count);
                if (foundNode != null)
                {
                    return foundNode;
                }
            }
            return null;
        }

        /// <summary>
        /// Example, index 2: top-level visualization A containing visualization B, then top-level
        /// visualization C. A is index 0 and count becomes 1, B is 1 and count becomes 2, and C
        /// matches 2 and is returned. Other node types are walked into but not counted.
        /// </summary>
        private IVisualizationNode WalkAndSearch(ITypeNode tn, int requestedIndex, ref int currentCount)
        {
            IVisualizationNode visuNode = tn as IVisualizationNode;
            if (visuNode != null)
            {
                if (requestedIndex == currentCount)
                {
                    return visuNode;
                }
                currentCount++;
            }

            foreach (ITypeNode inner in tn)
            {
                IVisualizationNode foundNode = WalkAndSearch(inner, requestedIndex, ref currentCount);
                if (foundNode != null)
                {
                    return foundNode;
                }
            }
            return null;
        }

    } // class ChangeFrameReferencesAction
    #endregion ChangeFrameReferencesAction
}
