/*
 * Creates SFC elements and maps existing elements to class keys, localized display names and
 * icons. Create selects a builder by testing the requested type against the element interfaces in
 * a fixed order. Every Create… method passes its new object through AddAttribuesTo, which adds the
 * attributes supplied by every registered attribute factory. The three lookup methods test an
 * element in the order step, transition, jump, branch, macro, action association, and return null
 * when none match.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.SFCObject
{
	/// <summary>
	/// Create new SFC elements.
	/// </summary>
	// <IO Group="SFC">
	[TypeGuid("{BAB5042C-F193-4f33-8783-01175F3B3267}")]
	public class SFCElementFactory : ISFCElementFactory2
	{
		// <IO Usage="Method"/>
		public ISFCElement Create(System.Type type)
		{
			// The first interface the type is assignable to wins. For example, a type implementing
			// both ISFCStep and ISFCSegment would produce a step.
			if (typeof(ISFCStep).IsAssignableFrom(type))
				return CreateStep();
			if (typeof(ISFCTransition).IsAssignableFrom(type))
				return CreateTransition();
			if (typeof(ISFCJump).IsAssignableFrom(type))
				return CreateJump();
			if (typeof(ISFCMacro).IsAssignableFrom(type))
				return CreateMacro();
			if (typeof(ISFCBranch).IsAssignableFrom(type))
				return CreateBranch();
			if (typeof(ISFCSegment).IsAssignableFrom(type))
				return CreateSegment();
            if (typeof(ISFCActionAssociation).IsAssignableFrom(type))
                return CreateActionAssociation();
   
			// A type that matches none of the seven interfaces produces null rather than an
			// exception.
			return null;
		}

		// <IO Usage="Method"/>
		public ISFCActionAssociation CreateActionAssociation()
		{
			// The attributes are added before the element is returned. Attribute getters such as
			// SFCStep.InitStep rely on these mandatory attributes being present.
			return AddAttribuesTo(new SFCActionAssociation()) as ISFCActionAssociation;
		}

		// <IO Usage="Method"/>
		public ISFCStep CreateStep()
		{
			return AddAttribuesTo(new SFCStep()) as ISFCStep;
		}

		// <IO Usage="Method"/>
		public ISFCTransition CreateTransition()
		{
			return AddAttribuesTo(new SFCTransition()) as ISFCTransition;
		}

		// <IO Usage="Method"/>
		public ISFCJump CreateJump()
		{
			return AddAttribuesTo(new SFCJump()) as ISFCJump;
		}

		// <IO Usage="Method"/>
		public ISFCMacro CreateMacro()
		{
			return AddAttribuesTo(new SFCMacro()) as ISFCMacro;
		}

		// <IO Usage="Method"/>
		public ISFCBranch CreateBranch()
		{
			return AddAttribuesTo(new SFCBranch()) as ISFCBranch;
		}

		// <IO Usage="Method"/>
		public ISFCSegment CreateSegment()
		{
			return AddAttribuesTo(new SFCSegment()) as ISFCSegment;
		}

		/// <summary>
		/// For each attribute factory in APEnvironment.SFCAttributeFactories, this asks for the
		/// attributes belonging to the element's runtime type and adds them. With no factories
		/// registered, the element is returned with no attributes at all.
		/// </summary>
		public static ISFCElement AddAttribuesTo(SFCElement element)
		{
			foreach (ISFCAttributeFactory factory in APEnvironment.SFCAttributeFactories)
				element.AddAttributes(factory.CreateAttributes(element.GetType()));
			return element;
		}

		// <IO Usage="Property"/>
		public ISFCElement[] ClassElements
		{
			get
			{
				// Every read builds new instances, so callers never share them. The list holds six
				// kinds of element and leaves out segments.
				ISFCElement[] retval = new ISFCElement[] {
															 CreateStep(), 
															 CreateTransition(),
															 CreateJump(),
															 CreateMacro(),
															 CreateBranch(),
                                                             CreateActionAssociation(),
							};
				return retval;
			}
		}

		// <IO Usage="Method"/>
		public string  GetElementClassKey(ISFCElement element)
		{
			// The keys are fixed, untranslated strings. Unlike the display name below, they do not
			// change with the language.
			string retval = null;
			if (element is ISFCStep)
			{
				retval = "Step";			
			}
			else if (element is ISFCTransition)
			{
				retval = "Transition";
			}
			else if (element is ISFCJump)
			{
				retval = "Jump";
			}
			else if (element is ISFCBranch)
			{
				retval = "Branch";
			}
			else if (element is ISFCMacro)
			{
				retval = "Macro";
			}
			else if (element is ISFCActionAssociation)
			{
				retval = "ActionAssociation";
			}
			return retval;
		}

		// <IO Usage="Method"/>
		public string GetElementClassName(ISFCElement element)
		{
			string retval = null;
			if (element is ISFCStep)
			{
				retval = Strings.GetString("ClassName.Step");			
			}
			else if (element is ISFCTransition)
			{
				retval = Strings.GetString("ClassName.Transition");
			}
			else if (element is ISFCJump)
			{
				retval = Strings.GetString("ClassName.Jump");
			}
			else if (element is ISFCBranch)
			{
				retval = Strings.GetString("ClassName.Branch");
			}
			else if (element is ISFCMacro)
			{
				retval = Strings.GetString("ClassName.Macro");
			}
			else if (element is ISFCActionAssociation)
			{
				// An action association's display name uses the resource key "ClassName.Action",
				// not one named after ActionAssociation.
				retval = Strings.GetString("ClassName.Action");
			}
			return retval;
		}

		// <IO Usage="Method"/>
		public System.Drawing.Icon GetElementClassIcon(ISFCElement element)
		{
			System.Drawing.Icon retval = null;
			if (element is ISFCStep)
			{
				retval = Strings.GetIcon("SFCStep.ico");			
			}
			else if (element is ISFCTransition)
			{
				retval = Strings.GetIcon("SFCTrans.ico");
			}
			else if (element is ISFCJump)
			{
				retval = Strings.GetIcon("SFCJump.ico");
			}
			else if (element is ISFCBranch)
			{
				retval = Strings.GetIcon("SFCBranch.ico");
			}
			else if (element is ISFCMacro)
			{
				retval = Strings.GetIcon("SFCMacro.ico");
			}
			else if (element is ISFCActionAssociation)
			{
				retval = Strings.GetIcon("SFCActionAssociation.ico");
			}
			return retval;
		}
	}

}
