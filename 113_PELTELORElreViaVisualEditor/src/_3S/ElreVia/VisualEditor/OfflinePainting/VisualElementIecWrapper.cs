using System;
using System.Collections;
using System.Diagnostics;

using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisuGenerated;

namespace PELTELOR.ElreVia.VisualEditor.OfflinePainting
{
	/// <summary>
	/// Wraps access to external visu element. IEC interface is wrapped in this class.
	/// IEC elements are not required to implement INET-interfaces because IEC-interfaces don't support these features (generic animation e.g.)
	/// </summary>
	class VisualElementIecWrapper
	{
		/// <summary>
		/// The wrapper's methods call through these fields without null checks, so every field must
		/// be set before any method runs.
		/// </summary>
		IVisualElementIEC m_elemIec;
		IVisualElem m_elem;
		IGenericAccess m_elemGenericAccess;

		public VisualElementIecWrapper(IVisualElementIEC elemIec, IVisualElem elem)
		{
			Debug.Assert(elemIec != null, "elemIec != null");

			m_elemIec = elemIec;
			m_elem = elem;
			// Hard cast: the IEC element must also implement IGenericAccess, otherwise
			// construction throws InvalidCastException.
			m_elemGenericAccess = (IGenericAccess)elemIec;
		}

		/// <summary>
		/// Initialize IEC-element.
		/// </summary>
		/// <param name="parentVisu">The parent IEC-visu.</param>
		/// <param name="clientData">Object for "client special properties".</param>
		/// <param name="globalContext">The global context.</param>
		/// <param name="bStaticElement">Returns true if static element.</param>
		public void Initialize(IVisualisationIEC parentVisu, IVisuStructClientData clientData, IGlobalContext globalContext, out bool bStaticElement)
		{
			Debug.Assert(parentVisu != null, "parentVisu != null");
			Debug.Assert(clientData != null, "clientData != null");
			Debug.Assert(globalContext != null, "globalContext != null");

			// Client data is set before Initialize and set again at the end, so whatever
			// Initialize or SetStaticState did to it is replaced by the caller's values.
			m_elemIec.SetClientData(clientData, globalContext);
			m_elemIec.Initialize(parentVisu, globalContext);
			m_elemIec.SetStaticState(globalContext);

			// Elements that do not implement IVisualElementStaticIEC are always treated as
			// dynamic.
			bStaticElement = false;
			if (m_elemIec is IVisualElementStaticIEC)
			{
				bStaticElement = ((IVisualElementStaticIEC)m_elemIec).IsStaticElement(globalContext);
			}

			//Special handling for polygon element and static painting:
			//Falls back to normal paint routine if pPointArray is used.
			if (bStaticElement && "Polygon".Equals(m_elem.ElementName) && "VisuFbElemPolygon".Equals(m_elem.TypeName))
			{
				// A polygon stays static only while its point-array member is an empty string. Any
				// non-empty text means the points are dynamic, so it is painted the normal way. A
				// missing or non-string member leaves the earlier static result unchanged.
				IVisualElemMember member = m_elem.GetVisualElemMember("m_pDynamicPolygonVariable..pPointArray");
				if (member != null && member.Value != null && member.Value is string)
				{
					bStaticElement = String.IsNullOrEmpty((string)member.Value);
				}
			}
			m_elemIec.SetClientData(clientData, globalContext);
		}

		/// <summary>
		/// Assigns the configured values for static elements.
		/// </summary>
		/// <param name="createArguments">The create arguments.</param>
		/// <param name="tnt">The TypeNodeTree.</param>
		/// <param name="globalContext">The global context.</param>
		/// <param name="elem">The visuElement.</param>
		/// <param name="bForStaticElements">if set to <c>true</c> [for static elements].</param>
		public void AssignConfiguredValues(IVisualisationFactoryCreateArguments createArguments, ITypeNodeTree tnt, IGlobalContext globalContext, IVisualElem elem, bool bForStaticElements)
		{
			Debug.Assert(tnt != null, "tnt != null");
			Debug.Assert(globalContext != null, "globalContext != null");
			Debug.Assert(createArguments != null, "createArguments != null");

			//Assign default member values to generic access
			IInitializeAssignmentsCollector collector = (IInitializeAssignmentsCollector)ComponentManager.Singleton.CreateInstance(Guids.InitializeAssignmentsCollector);
			collector.Initialize(createArguments, tnt);
			IAssignment[] arrAssignments = collector.InitializeAssignments;
			Hashtable htValues = new Hashtable();
			foreach (IAssignment ass in arrAssignments)
			{
				// If an Id appears more than once, the later assignment overwrites the earlier
				// one.
				htValues[ass.Id] = ass.Value;
			}
			m_elemGenericAccess.SetValuesGeneric(htValues);

			IVisualElem10 elemV10 = elem as IVisualElem10;
			// The configured values above are always applied. Animation instances are created only
			// for static elements that implement IVisualElem10.
			if (elemV10 == null || !bForStaticElements)
			{
				return;
			}

			IVisuGlobalContextAccess visuGlobalContext = globalContext as IVisuGlobalContextAccess;
			// Hard cast: the generic access object must also implement
			// IVisualElementIECGenericAccess.
			IVisualElementIECGenericAccess genericIECAccess = (IVisualElementIECGenericAccess)m_elemGenericAccess;

			Hashtable htAnimationInstancesParams = new Hashtable();

			//Include all members parameters in identifiers (supress version hashtable).
			IVisualElemMemberList memberList = elemV10.GetMemberList(createArguments, null);

			for (int i = 0, c = memberList.Count; i < c; i++)
			{
				IVisualElemMember member = memberList.GetVisualElemMember(i);
				// Members whose value is an empty string are skipped. Null and non-string values
				// are still included.
				if (member.Value != null && member.Value is string)
				{
					string strParts = (string)member.Value;
					if (strParts.Length == 0)
					{
						continue;
					}
				}

				//Skip the anchorPoints. These values never contains animation parameters.
				if (member.Id != 1285906596L && member.Id != 3184209983L)
				{
					// Every entry maps to the same context object, so only the key set tells which
					// members get an animation instance.
					htAnimationInstancesParams[member.Id] = visuGlobalContext;
				}
			}
			genericIECAccess.CreateAnimationInstances(htAnimationInstancesParams, visuGlobalContext);
		}

		/// <summary>
		/// Calls the iec sequence for paint.
		/// </summary>
		/// <param name="lPaintFlags">The paint flags.</param>
		/// <param name="globalContext">The global context.</param>
		public void DrawElement(long lPaintFlags, IGlobalContext globalContext)
		{
			// Update runs before Paint so the element draws from freshly updated state.
			Debug.Assert(globalContext != null, "globalContext != null");

			//IEC-access to update
			m_elemIec.Update(globalContext);
			//IEC-access to paint
			m_elemIec.Paint(lPaintFlags, globalContext);
		}
	}
}
