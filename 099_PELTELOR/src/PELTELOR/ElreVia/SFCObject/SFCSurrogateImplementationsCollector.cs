namespace PELTELOR.ElreVia.SFCObject
{
	#region Namespaces


	using PELTELOR.ElreVia.Utilities;

	#endregion

	/// <summary>
	/// <see cref="ISFCElementVisitor"/> for gather all implementations
	/// of <see cref="ISFCElement"/>s.
	/// </summary>
	/// <exclude/>
	internal class SFCSurrogateImplementationsCollector : ISFCElementVisitor
	{
		#region fields

		private LStringBuilder	_sbImpl = new LStringBuilder();

		#endregion

		#region SFCSurrogateImplementationsCollector Members

		/// <summary>The variable which makes IL to parse but ignores all. Every name
		/// that contain no whitespace is valid.</summary>
		public static readonly string DUMMY_VAR = "__srg";

		/// <summary>Empty declaration part with the dummy variable declared.</summary>
		public static string SurrogateDeclaration
		{
			get
			{
				LStringBuilder sb = new LStringBuilder();
				// Implicit declarations are switched on only around this VAR block, so the hidden
				// dummy variable is the sole declaration added.
				sb.Append("{implicit on}\r\nVAR\r\n");
				sb.Append("{attribute 'hide'}\r\n");
				sb.AppendFormat("{0}: BOOL;\r\n", DUMMY_VAR);
				sb.Append("END_VAR\r\n{implicit off}\r\n");
				return sb.ToString();
			}
		}

		/// <summary>Gets the result. Can be used this with <see cref="SurrogateDeclaration"/>
		/// for double check constructing.</summary>
		public string SurrogateImplementation
		{
			get { return _sbImpl.ToString(); }
		}

		#endregion

		#region ISFCElementVisitor Members

		///<summary>Makes the actions for the visitor which are necessary for the sfc-branch.</summary>
		///<param name="sfcbranch">Calling sfc-branch</param>
		public void VisitBranch(ISFCBranch sfcbranch)
		{
			// Every segment of a branch is walked in order, so elements in all alternative or
			// parallel paths reach the output.
			for (int i = 0; i < sfcbranch.SegmentCount; i++)
				sfcbranch.GetSegment(i).Accept(this);
		}

		///<summary>Makes the actions for the visitor which are necessary for the sfc-actionassociation.</summary>
		///<param name="sfcaa">Calling sfc-action association</param>
		public void VisitActionAssociation(ISFCActionAssociation sfcaa)
		{
			string actName = Common.GetIdentifier(sfcaa.Name);

			_sbImpl.AppendFormat("\t{0}{1} := {2};\r\n",
				Common.GetPositionPragma(sfcaa.Name.Id),
				actName,
				DUMMY_VAR);
		}

		///<summary>Makes the actions for the visitor which are necessary for the sfc-jump.</summary>
		///<param name="sfcjump">Calling sfc-jump</param>
		public void VisitJump(ISFCJump sfcjump)
		{
			// No forwarder created, jumps are completely ignored in intelli-sense.
		}

		///<summary>Makes the actions for the visitor which are necessary for the sfc-macro.</summary>
		///<param name="sfcmacro">Calling sfc-macro</param>
		public void VisitMacro(ISFCMacro sfcmacro)
		{
			// A macro adds nothing itself; only the elements of its inner segment are emitted.
			sfcmacro.GetSegment().Accept(this);
		}

		///<summary>Makes the actions for the visitor which are necessary for the sfc-segment.</summary>
		///<param name="sfcsegment">Calling sfc-segment</param>
		public void VisitSegment(ISFCSegment sfcsegment)
		{
			for (int i = 0; i < sfcsegment.ElementCount; i++)
				sfcsegment.GetElement(i).Accept(this);
		}

		/// <summary>Visits a transition item.</summary>
		/// <param name="sfctrans">Calling <see cref="ISFCTransition"/> item.</param>
		public void VisitTransition(ISFCTransition sfctrans)
		{
			_sbImpl.AppendFormat("{0} := {1}{2};\r\n",
				DUMMY_VAR,
				Common.GetPositionPragma(sfctrans.Name.Id),
				sfctrans.Name.Value.Value);
		}

		///<summary>Makes the actions for the visitor which are necessary for the sfc-step.</summary>
		///<param name="sfcstep">Calling sfc-step</param>
		public void VisitStep(ISFCStep sfcstep)
		{
			// Steps emit no code of their own, only their action associations.
			for (int i = 0; i < sfcstep.ActionCount; i++)
				sfcstep.GetActionAssociation(i).Accept(this);
		}

		#endregion		
	}
}
