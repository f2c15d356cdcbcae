/*
 * Decides whether the end of a chart path counts as a jump. Only the last element of each segment
 * is visited, an empty segment counts as a jump, and a branch counts as a jump only if every one
 * of its segments does.
 */
namespace PELTELOR.ElreVia.SFCObject
{
	internal class SFCVirtualJumpFinder : ISFCElementVisitor
	{
		public bool IsJump
		{
			get
			{
				return this._bJump;
			}
		}
		
		public void VisitSegment(ISFCSegment sfcsegment)
		{
			// empty segment = virtual jump to beginning of sfc
			if (sfcsegment.Count > 0)
					sfcsegment.Get(sfcsegment.Count - 1).Accept(this);
		}

		public void VisitTransition(ISFCTransition sfctrans)
		{
			this._bJump = false;
		}

		public void VisitStep(ISFCStep sfcstep)
		{
			this._bJump = false;
		}

		public void VisitBranch(ISFCBranch sfcbranch)
		{
			for (int i = 0; i < sfcbranch.SegmentCount; i++)
			{
				sfcbranch.GetSegment(i).Accept(this);
			}
		}
		
		public void VisitJump(ISFCJump sfcjump)
		{
			// is jump, so do nothing
		}
		
		public void VisitMacro(ISFCMacro sfcmacro)
		{
			this._bJump = false;
		}
		
		public void VisitActionAssociation(ISFCActionAssociation sfcaa)
		{
			this._bJump = false;
		}
		
		/// <summary>
		/// Starts true and is only ever cleared, so a single non-jump ending makes the whole result
		/// false.
		/// </summary>
		private bool _bJump = true;		
	}
}
