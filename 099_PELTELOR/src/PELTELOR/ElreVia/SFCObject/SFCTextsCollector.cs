namespace PELTELOR.ElreVia.SFCObject
{
	using System.Collections.Generic;

	using PELTELOR.ElreVia.Utilities;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Objects;

	/// <summary>
	/// <see cref="ISFCElementVisitor"/> for gathering searchable items.
	/// </summary>
	/// <exclude/>
	internal class SFCTextsCollector : ISFCElementVisitor
	{
		private ISFCImplementationObject	_impl;
		private LList<SearchableTextBlock>	_searchableTextBlocks =
			new LList<SearchableTextBlock>();

		/// <summary>Initializes a new instance of <see cref="SFCTextsCollector"/> class.</summary>
		/// <param name="impl">Implementation to inspect.</param>
		public SFCTextsCollector(ISFCImplementationObject impl)
		{
			_impl = impl;
		}

		/// <summary>Gets the text blocks.</summary>
		public SearchableTextBlock[] TextBlocks
		{
			get { return _searchableTextBlocks.ToArray(); }
		}

		private void Process(ISFCElement element, ISFCAttribute attribute)
		{
			// Attributes whose description is marked hidden yield no block; a missing description
			// still yields one.
			ISFCAttributeDescription desc = _impl.GetAttributeDescription(attribute.AttributeId); 
			if (desc != null && desc.Hidden)
				return;
			
			SearchableTextBlock	block = new SearchableTextBlock();

			block.Text = attribute.Value.Value;
			// Empty text is stored as null, so a block with no text still records its position.
			if (string.IsNullOrEmpty(block.Text))
				block.Text = null;
			// The position is the pair element id, attribute id, with a zero offset for each
			// entry.
			block.PositionIds = new long[] { element.Id, attribute.Id };
			block.PositionOffsets = new int[2];

			_searchableTextBlocks.Add(block);
		}

		private void Process(ISFCAttribute attribute)
		{
			// For attributes other than the main one, a missing description or one that is not an
			// ISFCAttributeDescription2 counts as visible; only a false visibility hint drops it.
			ISFCAttributeDescription2 desc = _impl.GetAttributeDescription(attribute.AttributeId) as ISFCAttributeDescription2;
			if (desc == null || desc.EditorVisibilityHint)
			{
				SearchableTextBlock block = new SearchableTextBlock();

				block.Text = attribute.Value.Value;
				if (string.IsNullOrEmpty(block.Text))
					block.Text = null;
				// Only the attribute id locates these blocks, so they carry a single zero offset.
				block.PositionIds = new long[] { attribute.Id };
				block.PositionOffsets = new int[1];

				_searchableTextBlocks.Add(block);
			}
		}

		private void ProcessAttributes(ISFCElement element, params ISFCAttribute[] excludes)
		{
			LList<ISFCAttribute>	exc = new LList<ISFCAttribute>();

			if (excludes != null)
				exc.AddRange(excludes);

			foreach(ISFCAttribute attr in element.Attributes)
			{
				// Excluded attributes were already handled with their element id; skipping them
				// here keeps each attribute to one block.
				if (exc.IndexOf(attr) < 0)
					Process(attr);
			}
		}

		#region ISFCElementVisitor Members

		/// <summary>Visits the branch item.</summary>
		/// <param name="sfcbranch">Calling <see cref="ISFCBranch"/> item.</param>
		public void VisitBranch(ISFCBranch sfcbranch)
		{
			// Only a parallel branch contributes its name as a separate block; for other branches
			// the name, if among the attributes, goes through the general attribute path.
			if (sfcbranch.Parallel)
			{
				Process(sfcbranch, sfcbranch.Name);
				ProcessAttributes(sfcbranch, sfcbranch.Name);
			}
			else
				ProcessAttributes(sfcbranch);

			for (int i = 0; i < sfcbranch.SegmentCount; i++)
				sfcbranch.GetSegment(i).Accept(this);
		}

		/// <summary>Visits the transition item.</summary>
		/// <param name="sfctrans">Calling <see cref="ISFCTransition"/> item.</param>
		public void VisitTransition(ISFCTransition sfctrans)
		{
			Process(sfctrans, sfctrans.Name);
			ProcessAttributes(sfctrans, sfctrans.Name);
		}

		/// <summary>Visits the segment item.</summary>
		/// <param name="sfcsegment">Calling <see cref="ISFCSegment"/> item.</param>
		public void VisitSegment(ISFCSegment sfcsegment)
		{
			for (int i = 0; i < sfcsegment.ElementCount; i++)
				sfcsegment.GetElement(i).Accept(this);
		}

		/// <summary>Visits the step item.</summary>
		/// <param name="sfcstep">Calling <see cref="ISFCStep"/> item.</param>
		public void VisitStep(ISFCStep sfcstep)
		{
			Process(sfcstep, sfcstep.Name);
			ProcessAttributes(sfcstep, sfcstep.Name);

			for (int i = 0; i < sfcstep.ActionCount; i++)
				sfcstep.GetActionAssociation(i).Accept(this);
		}

		/// <summary>Visits the actionassociation item.</summary>
		/// <param name="sfcaa">Calling <see cref="ISFCActionAssociation"/> item.</param>
		public void VisitActionAssociation(ISFCActionAssociation sfcaa)
		{
			// Qualifier and name are both located by the action association's id and both excluded
			// from the general pass.
			Process(sfcaa, sfcaa.Qualifier);
			Process(sfcaa, sfcaa.Name);
			ProcessAttributes(sfcaa, sfcaa.Qualifier, sfcaa.Name);
		}

		/// <summary>Visits the jump item.</summary>
		/// <param name="sfcjump">Calling <see cref="ISFCJump"/> item.</param>
		public void VisitJump(ISFCJump sfcjump)
		{
			Process(sfcjump, sfcjump.Name);
			ProcessAttributes(sfcjump, sfcjump.Name);
		}

		/// <summary>Visits the macro item.</summary>
		/// <param name="sfcmacro">Calling <see cref="ISFCMacro"/> item.</param>
		public void VisitMacro(ISFCMacro sfcmacro)
		{
			Process(sfcmacro, sfcmacro.Name);
			ProcessAttributes(sfcmacro, sfcmacro.Name);

			// The inner segment is walked after the macro's own texts, so blocks keep chart order.
			sfcmacro.GetSegment().Accept(this);
		}

		#endregion
	}
}
