using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace PELTELOR.ElreVia.SFCEditor
{
    /// <summary>
    /// Treats two references as equal when their names are equal, case-sensitive, so it suits sets
    /// keyed by name. A null Name throws.
    /// </summary>
    class RefNameComparer : IEqualityComparer<SFCObject.ISFCObjectReference>
    {
        #region IEqualityComparer<ISFCObjectReference> Members

        public bool Equals(SFCObject.ISFCObjectReference x, SFCObject.ISFCObjectReference y)
        {
            return x.Name.Equals(y.Name);
        }

        public int GetHashCode(SFCObject.ISFCObjectReference obj)
        {
            return obj.Name.GetHashCode();
        }

        #endregion
    }
    /// <summary>
    /// Treats two references as equal when their object guids are equal, whatever their names.
    /// </summary>
    class RefGuidComparer : IEqualityComparer<SFCObject.ISFCObjectReference>
    {
        #region IEqualityComparer<ISFCObjectReference> Members

        public bool Equals(SFCObject.ISFCObjectReference x, SFCObject.ISFCObjectReference y)
        {
            return x.ObjectGuid.Equals(y.ObjectGuid);
        }

        public int GetHashCode(SFCObject.ISFCObjectReference obj)
        {
            return obj.ObjectGuid.GetHashCode();
        }

        #endregion
    }

    /// <summary>
    /// Substitute embedded objects.
    /// </summary>
    class SFCEmbeddedObjectsDeserializer : SFCObject.ISFCElementVisitor
    {
		//project handle to determine the processed project
		int _nProjectHandle;
		//guid of the parent POU to determine the included objects
		Guid _guidParentPOU;
		//guid of the namespace in which the parent POU is located
		Guid _guidNamespace;
		//the current editor used to add new commands
		SFCEditor _editor;

		/// <summary>
		/// Initial constructor.
		/// </summary>
		/// <param name="nProjectHandle"></param>
		/// <param name="guidParentPOU"></param>
		public SFCEmbeddedObjectsDeserializer(int nProjectHandle, Guid guidParentPOU, SFCEditor editor)
		{
			//set data fields
			_nProjectHandle = nProjectHandle;
			_guidParentPOU = guidParentPOU;
			// The namespace is read once here, so a stub for the parent POU must exist when the
			// deserializer is built; unique names are later made within this namespace.
			Core.Objects.IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidParentPOU);
			_guidNamespace = mos.Namespace;
			//set the editor used to add new commands
			_editor = editor;
		}

		#region ISFCElementVisitor Members

		public void VisitSegment(SFCObject.ISFCSegment sfcsegment)
		{
			for (int i = 0; i < sfcsegment.ElementCount; ++i)
			{
				// Depth-first walk: each element dispatches back into the matching Visit method,
				// so nested branches and macros are reached through this loop.
				sfcsegment.GetElement(i).Accept(this);
			}
		}

		public void VisitTransition(SFCObject.ISFCTransition sfctrans)
		{
			SFCObject.ISFCTransition2 trans = sfctrans as SFCObject.ISFCTransition2;
			// Only transitions that still carry embedded code are converted; a transition that
			// only references an object by name is left alone.
			if (trans != null && trans.EmbeddedTransition != null)
			{
                string newName=ProcessObject(trans.EmbeddedTransition, trans.EmbeddedTransitionProperties, trans.Name);
                //set for transition the new name
                trans.Name.Value.Value = newName;
                //clear action fields        
                trans.EmbeddedTransition = null;
                // Clearing the embedded fields after renaming keeps a second pass from creating
                // the object again.
                trans.EmbeddedTransitionProperties.Clear();
			}
		}

        /// <summary>
        /// Returns the name of the referenced action
        /// </summary>
        /// <param name="attributeAction">ISFCAttribute holding the reference to the action</param>
        /// <returns>the name of the referenced object</returns>
        private string GetReferencedObjectName(SFCObject.ISFCAttribute attributeAction)
        {
            //get the qualified name
			string qualifiedName = Common.GetIdentifier(attributeAction);
            // Blank or whitespace-only identifiers count as "no name", and the caller then
            // asserts.
            if (!string.IsNullOrWhiteSpace(qualifiedName))
            {
                return qualifiedName;
            }
            return null;
        }

        /// <summary>
        /// Generates an unique name for the processed object and the load the object into the current POU
        /// </summary>
        /// <param name="obj">the reference to the embedded object</param>
        /// <param name="objProps">the properties for the object</param>
        /// <param name="sfcAttribute">the SFC Action to be used as reference name</param>
        /// <returns>an unique name for the object</returns>
        private string ProcessObject(Core.Objects.IObject obj, IList<Core.Objects.IObjectProperty> objProps, SFCObject.ISFCAttribute sfcAttribute)
        {
            string uniqueName = null;
			Guid notUsedGuid = Guid.Empty;
            string referencedActionname = GetReferencedObjectName(sfcAttribute);
            Debug.Assert(referencedActionname!=null);
            // The attribute's current name is the base name for GetUniqueName. If another object
            // in the POU already uses it, the name comes back changed, and that changed name is
            // what the attribute must refer to.
            uniqueName = APEnvironment.ObjectMgr.GetUniqueName(_nProjectHandle, _guidParentPOU, _guidNamespace, referencedActionname, ref notUsedGuid);
            // Creation goes through the editor's PerformAction so that it becomes a command there;
            // the object is added under the parent POU with the unique name.
            _editor.PerformAction(new CreateEmbeddedObjectAction(_editor, _nProjectHandle,_guidParentPOU, obj, objProps, uniqueName, false));
            return uniqueName;
        }

        private void ProcessStepAction(Core.Objects.IObject obj, IList<Core.Objects.IObjectProperty> objProps, SFCObject.ISFCStep2 step, SFCObject.ISFCAttribute sfcActionAttribute)
        {
            // A step may have only some of its main, entry and exit actions embedded; null ones
            // are skipped and their attribute keeps its value.
            if (obj != null)
            {
                string uniqueName = ProcessObject(obj, objProps, sfcActionAttribute);
                //set the sfc attribute different here
                step.GetAttribute(sfcActionAttribute.AttributeId).Value.Value = uniqueName;
            }
        }
		public void VisitStep(SFCObject.ISFCStep sfcstep1)
		{
			SFCObject.ISFCStep2 sfcstep = sfcstep1 as SFCObject.ISFCStep2;
			if(sfcstep != null)
			{
				//main action
                ProcessStepAction(sfcstep.EmbeddedMainAction, sfcstep.EmbeddedMainActionProperties, sfcstep, sfcstep.MainAction);
                //clear action fields        
                sfcstep.EmbeddedMainAction = null;
                // The fields are cleared even when nothing was embedded, which leaves the step
                // with no embedded main action either way.
                sfcstep.EmbeddedMainActionProperties.Clear();


				//entry action
                ProcessStepAction(sfcstep.EmbeddedEntryAction, sfcstep.EmbeddedEntryActionProperties, sfcstep, sfcstep.EntryAction);
                //clear action fields        
                sfcstep.EmbeddedEntryAction = null;
                sfcstep.EmbeddedEntryActionProperties.Clear();


				//exit action
                ProcessStepAction(sfcstep.EmbeddedExitAction, sfcstep.EmbeddedExitActionProperties, sfcstep, sfcstep.ExitAction);
                //clear action fields        
                sfcstep.EmbeddedExitAction = null;
                sfcstep.EmbeddedExitActionProperties.Clear();
			}
		}

		public void VisitBranch(SFCObject.ISFCBranch sfcbranch)
		{
			for( int i = 0 ; i < sfcbranch.SegmentCount ; ++i)
			{
				sfcbranch.GetSegment(i).Accept(this);
			}
		}

		public void VisitJump(SFCObject.ISFCJump sfcjump)
		{
			
		}

		/// <summary>
		/// The macro body is walked like a segment, so a macro that contains itself would recurse
		/// without end.
		/// </summary>
		public void VisitMacro(SFCObject.ISFCMacro sfcmacro)
		{
			//works only for non recursive SFC implementations
			sfcmacro.GetSegment().Accept(this);
		}

		public void VisitActionAssociation(SFCObject.ISFCActionAssociation sfcaa)
		{
		}

		#endregion
        
    }
}
