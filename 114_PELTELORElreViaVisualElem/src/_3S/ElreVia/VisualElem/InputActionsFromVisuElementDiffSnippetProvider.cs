using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Content provider for input actions of visu elements.
	/// It implements the snippet functionality for diffing, i.e. in provides facilities for IDiffGenericSnippetContext objects
	/// which are of type IInputActionFromVisualElemDiffSnippetContext.
	/// The context has to be obtained from the <see cref="VisualElemsDiffSnippetProviderElementTypes"/> content provider which
	/// is able to generate an appropriate context type for an IInputActionFromVisualElemDiffSnippetContext
	/// </summary>
	[TypeGuid("{E3C699C5-8DA2-41D9-9E75-37D3EFB9B755}")]
	public class InputActionsFromVisuElementDiffSnippetProvider : InputActionsDiffSnippetProviderBase, IDiffGenericSnippetProvider
	{
		internal override IInputAction GetInputAction(IObject obj, IDiffGenericSnippetContext ctx)
		{
			IVisualObject visualObject = obj as IVisualObject;
			Debug.Assert(visualObject != null, "visualObject != null");
			IInputActionFromVisualElemDiffSnippetContext inputCtx = ctx as IInputActionFromVisualElemDiffSnippetContext;
			Debug.Assert(inputCtx != null, "inputCtx != null");
			// A value of -1 means the element has no parent element. A parent id is only present
			// on contexts that implement the newer context interface.
			int iParentId=-1;
			if (inputCtx is IInputActionFromVisualElemDiffSnippetContext2)
				iParentId = ((IInputActionFromVisualElemDiffSnippetContext2)inputCtx).ParentElementId;
			IVisualElem elem = FindElementById(iParentId, inputCtx.ElementId, visualObject.VisualElemList);

			Debug.Assert(elem != null, "elem != null");
			IInputConfiguration inputConfig = elem.InputConfiguration;
			// EventNr and ActionNr are indexes into the element's arrays and are only checked by
			// asserts. An index that is out of range throws in release builds.
			Debug.Assert(inputConfig.InputEvents.Length > inputCtx.EventNr, "inputConfig.InputEvents.Length > inputCtx.EventNr");
			IInputEvent ev = inputConfig.InputEvents[inputCtx.EventNr];
			Debug.Assert(ev.Actions.Length > inputCtx.ActionNr, "ev.Actions.Length > inputCtx.ActionNr");
			IInputAction action = ev.Actions[inputCtx.ActionNr];

			return action;
		}
		private IVisualElem FindElementById(int iParentId, int iId, IVisualElemList vel)
		{
			IFlatVisualElementList flatVisualElemList = APEnvironment.CreateFlatVisualElementWrapper();
			flatVisualElemList.Initialize(vel);
			int id=iId;
			// When a parent id is given, the search first looks for the parent and then for the
			// child iId among the parent's direct sub elements.
			if (iParentId != -1)
				id = iParentId;
			foreach (IVisualElem elem in (IEnumerable<IVisualElem>)flatVisualElemList)
			{
				IVisualElem6 elem1 = elem as IVisualElem6;
				if (elem1 != null && elem1.Id == id)
				{
					if (iParentId != -1)
					{
						IVisualElem8 firstVisu8 = elem1 as IVisualElem8;
						if (firstVisu8 !=null)
						{
							IVisualElemList subElements = firstVisu8.GetSubElements();
							foreach (IVisualElem elem2 in subElements)
							{
								IVisualElem6 subElem = elem2 as IVisualElem6;
								if (subElem != null && subElem.Id == iId)
									return subElem;
							}
						}
					}
					// Falls back to the parent element itself when no sub element matches iId, or
					// when the parent exposes no sub elements.
					return elem1;
				}
			}
			//Hilfskonstruktion für UID
			foreach (IVisualElem elem in (IEnumerable<IVisualElem>)flatVisualElemList)
			{
				IVisualElem8 firstVisu8 = elem as IVisualElem8;
				if (firstVisu8 !=null)
				{
					IVisualElemList subElements = firstVisu8.GetSubElements();
					foreach (IVisualElem elem2 in subElements)
					{
						IVisualElem6 subElem6 = elem2 as IVisualElem6;
						if (subElem6 != null && subElem6.Id == iId)
						{
							return subElem6;
						}
					}
				}
			}
			// The caller only asserts that the result is not null, so null leads to an exception
			// at the InputConfiguration access.
			return null;
		}

		#region IDiffGenericSnippetProvider implementation
		/// <summary>
		/// Implementation of IDiffGenericSnippetProvider.GetTree(IObject, IDiffGenericSnippetContext)
		/// <seealso cref="ElreVia.ProjectCompare.IDiffGenericSnippetProvider"/>
		/// </summary>
		/// <param name="obj">Object to query the tree for</param>
		/// <param name="ctx">the initial input for the GetTree() callback of the SnippetProvide</param>
		/// <returns>The tree of input actions related to obj->ctx</returns>
		public IDiffGenericNode GetTree(IObject obj, IDiffGenericSnippetContext ctx)
		{
			if (obj == null)
				throw new ArgumentNullException("obj");
			if (ctx == null)
				throw new ArgumentNullException("ctx");
			IInputActionFromVisualElemDiffSnippetContext inputCtx = ctx as IInputActionFromVisualElemDiffSnippetContext;
			if (inputCtx == null)
				throw new ArgumentException("Implementation of IInputActionFromVisualElemDiffSnippetContext expected", "ctx");
			// The sentinel is always returned, even when no action is found. A missing action
			// yields a sentinel with no children.
			InputActionsSentinelNode sentinel = new InputActionsSentinelNode(this);
			IInputAction action = GetInputAction(obj, ctx);
			if (action != null)
				sentinel.AddChild(new InputActionDiffNode(this, ctx, action));
			return sentinel;
		}
		#endregion
	}
}
