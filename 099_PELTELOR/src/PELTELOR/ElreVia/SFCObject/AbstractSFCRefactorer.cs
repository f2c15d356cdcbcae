using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Refactoring;

namespace PELTELOR.ElreVia.SFCObject
{
    /// <summary>
    /// Base implementation of refactorings that process sfc objects
    /// </summary>
    internal abstract class AbstractSFCRefactorer : ISFCElementVisitor
    {
		#region fields

		/// <summary>
        /// The dictionary contains one entry for each relevant declaration
        /// which has been renamed, e.g. one of the input parameters of
        /// a function block instance in a sfc step.
        /// The key in the dictionary is the <em>original</em> id of the declaration,
        /// so the file is not modified while creating this collection.
        /// The collection contains nodes with local precise source locations,
        /// at the time the collection has been created, of course.
        /// </summary>
       	protected IDictionary<long, ICrossRefCollection> _dict;
        /// <summary>
        /// Is set to true by a successful processing of one of the visit-methods.
        /// </summary>
        protected bool _bModified;

		#endregion

		#region constructors / destructors / initializers

        /// <param name="dict">The keys are IDs of declarations.</param>
        protected AbstractSFCRefactorer(IDictionary<long, ICrossRefCollection> dict)
        {
            // The dictionary is kept by reference; entries added or removed later are seen by the
            // visits.
            _dict = dict;
        }

        #endregion // constructors / destructors / initializers

		#region properties

        /// <summary>
        /// Is set to true by a successful processing of one of the visit-methods.
        /// </summary>
        public bool Modified { get { return _bModified; } }

        #endregion // properties

        #region ISFCElementVisitor Members

        /// <summary>
        /// Order is the Process hook for the container first, then its children, so an override
        /// sees a parent before its contents.
        /// </summary>
        public void VisitSegment(ISFCSegment sfcsegment)
        {
            Process(sfcsegment);
            for (int i = 0; i < sfcsegment.ElementCount; i++)
                sfcsegment.GetElement(i).Accept(this);
        }

        public void VisitTransition(ISFCTransition sfctrans)
        {
            Process(sfctrans);
        }

        public void VisitStep(ISFCStep sfcstep)
        {
            // Step actions are visited after the step itself, so action associations are processed
            // through VisitActionAssociation rather than by the step hook.
            Process(sfcstep);

            for (int i = 0; i < sfcstep.ActionCount; i++)
                sfcstep.GetActionAssociation(i).Accept(this);
        }

        public void VisitBranch(ISFCBranch sfcbranch)
        {
            // Each segment of a branch is accepted in index order, which recurses through
            // VisitSegment into nested elements.
            Process(sfcbranch);
            for (int i = 0; i < sfcbranch.SegmentCount; i++)
                sfcbranch.GetSegment(i).Accept(this);
        }

        public void VisitJump(ISFCJump sfcjump)
        {
            Process(sfcjump);
        }

        public void VisitMacro(ISFCMacro sfcmacro)
        {
            Process(sfcmacro);
            // A macro holds a single segment, which is traversed like any other.
            sfcmacro.GetSegment().Accept(this);
        }

        public void VisitActionAssociation(ISFCActionAssociation sfcaa)
        {
            // Leaf elements (transitions, jumps, action associations) only run their hook and have
            // no children to visit.
            Process(sfcaa);
        }

		#endregion

        #region implementation

        /// <summary>
        /// The default implementation does nothing.
        /// </summary>
        protected virtual void Process(ISFCSegment sfcsegment)
        {
        }
        /// <summary>
        /// The default implementation does nothing.
        /// </summary>
        protected virtual void Process(ISFCTransition sfctrans)
        {
        }
        /// <summary>
        /// The default implementation does nothing.
        /// </summary>
        protected virtual void Process(ISFCStep sfcstep)
        {
        }
        /// <summary>
        /// The default implementation does nothing.
        /// </summary>
        protected virtual void Process(ISFCBranch sfcbranch)
        {
        }
        /// <summary>
        /// The default implementation does nothing.
        /// </summary>
        protected virtual void Process(ISFCJump sfcjump)
        {
        }
        /// <summary>
        /// The default implementation does nothing.
        /// </summary>
        protected virtual void Process(ISFCMacro sfcmacro)
        {
        }
        /// <summary>
        /// The default implementation does nothing.
        /// </summary>
        protected virtual void Process(ISFCActionAssociation sfcaa)
        {
        }
        #endregion
    }
}
