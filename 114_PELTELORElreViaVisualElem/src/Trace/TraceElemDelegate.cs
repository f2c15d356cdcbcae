/*
 * Gives newly created trace and trend elements their default size: a height of 300 and a width of
 * 500, widened to 620 for the trend element. All other delegate hooks do nothing, handing back
 * their input collection, null or false.
 */
using PELTELOR.ElreVia.Core.Objects;
namespace PELTELOR.ElreVia.VisualElem.Trace {
	using System;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using IVisualElemMemberCollection = System.Collections.Hashtable;

	/// <summary>
	/// Is to initialize defaults of trace and trend element.
	/// </summary>
	[TypeGuid("{CDDEB3E8-A32F-4999-8EED-29B0187EA19D}")]
	public sealed class TraceElemDelegate : IVisualElemDelegate {

		/// <summary>
		/// Initializes defaults for trace and trend elements.
		/// </summary>
		/// <param name="visualElemMemberProvider">The created visual elemement.</param>
		public void AfterCreate(IVisualElemMemberProvider visualElemMemberProvider) {
			// The height default applies to every element this delegate handles, whatever its
			// type.
			SetDefaultValue(visualElemMemberProvider, "m_StaticPosition.iHeight", 300);
			int iWidth = 500;
			GenericVisualElem visualElem = visualElemMemberProvider as GenericVisualElem;
			// Both names must match. If the provider is not a GenericVisualElem, the cast yields
			// null and the width stays at 500.
			if ((visualElem != null) && "VisuFbElemTrend".Equals(visualElem.TypeName) && "Trend".Equals(visualElem.ElementName)) {
				// trend element is wider
				iWidth = 620;
			}
			SetDefaultValue(visualElemMemberProvider, "m_StaticPosition.iWidth", iWidth);
		}

		public void AfterDeserialize(ITypeNodeTree typeNodeTree, IVisualElemMemberProvider visualElemMemberProvider) {
		}

		/// <summary>
		/// Hands the subelement collection back unchanged.
		/// </summary>
		public IVisualElemMemberCollection AfterCreatePropertyTree(IVisualElemMemberCollection subelements,
			Guid guidOwningObject, System.Collections.Hashtable htObject2PropertyViewNode, IVisualElem caller) {
			return subelements;
		}

		public void BeforeGetSubElements(IVisualElemMemberCollection subelements, IVisualElem callingElem) {
		}

		/// <summary>
		/// Returns false; AfterSerialize below is empty.
		/// </summary>
		public bool NeedsAfterSerialize() {
			return false;
		}

		public void AfterSerialize(ITypeNodeTree typeNodeTree, IVisualElemMemberProvider visualElemMemberProvider) {
		}

		public object GetAdditionalData(object whichData, IVisualElemMemberProvider visualElemMemberProvider) {
			return null;
		}

		public IInputEvent[] GetInternalInputEvents(IVisualElemMemberCollection subelements, IVisualElem callingElem) {
			return null;
		}

		public bool IsSubelementActive(IVisualElem element, IVisualElem subElement) {
			return false;
		}

		private void SetDefaultValue(IVisualElemMemberProvider visualElemMemberProvider, string stPath, object initValue) {
			// The member is looked up by its dotted path. If the lookup returns null, no value is
			// written. Otherwise the value is assigned explicitly, even though it was also passed
			// to the lookup.
			IVisualElemMember member = visualElemMemberProvider.GetVisualElemMember(stPath, true, initValue);
			if (member != null) {
				member.Value = initValue;
			}
		}
	}
}
