/*
 * Walks an SFC element tree as a visitor and records one input assistant item, labelled with the
 * trimmed element name and the element's class icon, for each step and each parallel branch.
 * Segments, branches and macros are descended into. Transitions, action associations and jumps add
 * nothing.
 */
using System;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SFCObject
{
	/// <summary>
	/// Collector class for collecting the labels of the steps of the implementation.
	/// </summary>
	internal class SFCLabelItemCollector : ISFCElementVisitor
	{
		private LList<IInputAssistantItem> _iaItems = new LList<IInputAssistantItem>();

		private SFCElementFactory factory = new SFCElementFactory();

		#region Constructor

		/// <summary>
		/// Constructs an instance of this class.
		/// </summary>
		public SFCLabelItemCollector()
		{
		}

		#endregion

		#region Methods

		/// <summary>
		/// Returns all gathered input assistant items.
		/// </summary>
		public IInputAssistantItem[] Items
		{
			get
			{
				// Builds a fresh array on each read, holding everything gathered so far.
				return _iaItems.ToArray();
			}
		}

		private void Process(ISFCElement element)
		{

			_iaItems.Add(new SimpleInputAssistantItem(element.Name.Value.Value.Trim(), factory.GetElementClassIcon(element)));
		}

		#endregion

		#region ISFCElementVisitor Members

		public void VisitBranch(ISFCBranch sfcbranch)
		{
			// Only a parallel branch is added itself. The segments of any branch are visited
			// either way.
			if (sfcbranch.Parallel)
				Process(sfcbranch);

			for (int i = 0; i < sfcbranch.SegmentCount; ++i)
				sfcbranch.GetSegment(i).Accept(this);
		}

		public void VisitTransition(ISFCTransition sfctrans)
		{
		}

		public void VisitSegment(ISFCSegment sfcsegment)
		{
			for (int i = 0; i < sfcsegment.ElementCount; i++)
				sfcsegment.GetElement(i).Accept(this);
		}

		public void VisitStep(ISFCStep sfcstep)
		{
			Process(sfcstep);
		}

		public void VisitActionAssociation(ISFCActionAssociation sfcaa)
		{
		}

		public void VisitJump(ISFCJump sfcjump)
		{
		}

		public void VisitMacro(ISFCMacro sfcmacro)
		{
			// The macro itself gets no item; only the steps inside its segment are collected.
			sfcmacro.GetSegment().Accept(this);
		}

		#endregion
	}
}
