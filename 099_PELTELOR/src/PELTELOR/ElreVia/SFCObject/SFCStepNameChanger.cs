/*
 * Walks segments, branches and macro segments recursively and appends an underscore and the given
 * suffix to the name of each step and jump it reaches, leaving transitions and action associations
 * untouched.
 */
namespace PELTELOR.ElreVia.SFCObject
{
	/// <summary>
	/// Appends a suffix to the names of the visited steps and jumps.
	/// </summary>
	internal class SFCStepNameChanger : ISFCElementVisitor
	{
        string _stNameSuffix;

        public SFCStepNameChanger(string stNameSuffix)
        {
            _stNameSuffix = stNameSuffix;
        }

        #region ISFCElementVisitor Members

        public void VisitSegment(ISFCSegment sfcsegment)
        {
            for (int i = 0; i < sfcsegment.ElementCount; i++)
                sfcsegment.GetElement(i).Accept(this);
        }

        public void VisitTransition(ISFCTransition sfctrans)
        {
        }

        public void VisitStep(ISFCStep sfcstep)
        {
            var n = sfcstep.Name.Value;
            // Step 'S1' with suffix 'copy' becomes 'S1_copy'; a second visit appends again, giving
            // 'S1_copy_copy', and a null suffix gives 'S1_'.
            n.Value = n.Value + "_" + _stNameSuffix;
        }

        public void VisitBranch(ISFCBranch sfcbranch)
        {
            for (int i = 0; i < sfcbranch.SegmentCount; i++)
                sfcbranch.GetSegment(i).Accept(this);
        }

        public void VisitJump(ISFCJump sfcjump)
        {
            var n = sfcjump.Name.Value;
            n.Value = n.Value + "_" + _stNameSuffix;
        }

        public void VisitMacro(ISFCMacro sfcmacro)
        {
            sfcmacro.GetSegment().Accept(this);
        }

        public void VisitActionAssociation(ISFCActionAssociation sfcaa)
        {
        }

		#endregion


    }
}
