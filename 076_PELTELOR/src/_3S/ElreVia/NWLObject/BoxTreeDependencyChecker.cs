/*
 * Walks a box tree as a visitor and raises a flag when any visited operand expression starts with
 * an underscore, a letter and a digit and is longer than three characters. Descent follows box
 * inputs, assignment right-hand sides and demux inputs, while mux, terminator and parallel nodes
 * end the walk. The flag is never reset, so one instance gathers the result over every tree it
 * visits.
 */
namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// This class analyzes the box tree of a nwl box to find out the dependencies.
	/// </summary>
	public class BoxTreeDependencyChecker : IBoxTreeVisitor4
	{
		/// <summary>
		/// Set only by VisitOperand and read through UseIntermediateResults.
		/// </summary>
		private bool _bUseIntermediateResults;

		public BoxTreeDependencyChecker()
		{
			_bUseIntermediateResults = false;
		}

		#region IBoxTreeVisitor-Member

		public void VisitOperand(IBoxTreeOperand ibto)
		{
			if (ibto.Operand.OperandExpr != null)
			{
				string sRValueExpr = ibto.Operand.OperandExpr;
				int nLength = sRValueExpr.Length;

				// Example: "_a1x" matches (length 4, underscore, letter, digit), while "_a1" fails
				// the length test and "_ab1" fails the digit test at index 2.
				if (nLength > 3 && sRValueExpr[0] == '_'
					&& ((sRValueExpr[1] >= 'A' && sRValueExpr[1] <= 'Z')
					|| (sRValueExpr[1] >= 'a' && sRValueExpr[1] <= 'z'))
					&& (sRValueExpr[2] >= '0' && sRValueExpr[2] <= '9'))
				{
					_bUseIntermediateResults = true;
				}
			}
		}

		public void VisitBox(IBoxTreeBox ibtb)
		{
			IBoxTree[] aibt = ibtb.InputItemList;
			// Null input slots are skipped, so unconnected pins need no operand object.
			for (int i = 0; i < aibt.Length; i++)
			{
				if (aibt[i] != null)
					(aibt[i]).Visit(this);
			}
		}

		public void VisitAssign(IBoxTreeAssign ibta)
		{
			if (ibta.RValue != null)
				(ibta.RValue).Visit(this);
		}

		public bool UseIntermediateResults
		{
			get{return _bUseIntermediateResults;}
		}

		#endregion IBoxTreeVisitor-Member 

		#region IBoxTreeVisitor2-Member

		/// <summary>
		/// IBoxTreeDemux
		/// </summary>
		/// <param name="ibtdm"></param>
		public void VisitDemux(IBoxTreeDemux ibtdm)
		{
			if(ibtdm.Input != null)
				(ibtdm.Input).Visit(this);
		}

		/// <summary>
		/// IBoxTreeMux
		/// </summary>
		/// <param name="ibtm"></param>
		public void VisitMux(IBoxTreeMux ibtm)
		{
		}

		public void Visit(IBoxTreeTerminator ibtt)
		{
		}

		public void Visit(IBoxTreeParallel ibtp)
		{
		}

		#endregion IBoxTreeVisitor2-Member 
		
	}
}
