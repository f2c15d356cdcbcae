#pragma warning disable 618

using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualElem.Obsolete
{
	/// <summary>
	/// mapt events zu methoden im input handler bzw aktionen inder action
	/// </summary>
	internal class InputEventHelper : PELTELOR.ElreVia.VisualElem.InputEventHelper
	{
		IVisualElem _visualelem;
		//Hashtable mit allen Events, über deren Input in Wizards konfiguriert werden kann
		//Key: Event, Value: Methode
		private Hashtable _htEventMethods = new Hashtable();

		/// <summary>
		/// Creates a new instance.
		/// </summary>
		/// <param name="elem"></param>
		public InputEventHelper(GenericVisualElem elem) : base(elem)
		{
			// This check runs only after the base constructor has already received elem.
			if(elem == null) throw new ArgumentNullException("elem");
			_visualelem = elem;
			FillEventList();
		}

		/// <summary>
		/// Liste mit allen Events, für die Input in Wizards konfigurierbar ist
		/// </summary>
		public override IEnumerable<InputEventInfo> AvailableEvents
		{
			get
			{
				List<InputEventInfo> l = new List<InputEventInfo>();
				// Only the event names are exposed. The other two InputEventInfo arguments are
				// always null here.
				foreach (string s in _htEventMethods.Keys)
					l.Add(new InputEventInfo(s, null, null));
				return l;
			}
		}

		/// <summary>
		/// Returns the method-name mapped to the event by Attribut "InputEvent"
		/// </summary>
		/// <param name="stEvent"></param>
		/// <returns></returns>
		public override string MethodFromEvent(string stEvent)
		{
			// An unknown event yields null.
			return (string)_htEventMethods[stEvent];
		}

		/// <summary>
		/// Fill hashtable with events and methods: Keys==Events, Values==Methoden
		/// </summary>
		private void FillEventList()
		{
			// When the element type has no configurable inputs, or VisuFbInputBase is not found,
			// the table stays empty and no events are offered.
			if (InputInformationTool.Singleton.HasConfigurableInputs(_visualelem))
			{
				ISignature sigFbInputBase = LanguageModelUtilities.FindSignatureGlobally("VisuFbInputBase");
				if (sigFbInputBase != null)
				{
					ISignature[] sig = LanguageModelUtilities.GetAllSubSignatures(sigFbInputBase);
					foreach(ISignature s in sig)
					{
						if(s.HasAttribute("InputEvent"))
						{	
							string stEvent = s.GetAttributeValue("InputEvent");
							string SiName = s.Name;

							// With an empty InputEvent attribute, the signature name is used as
							// the event name.
							if(string.IsNullOrEmpty(stEvent))
								stEvent = SiName;

							// Indexer assignment, so when two signatures give the same event, the
							// later one wins without throwing.
							_htEventMethods[stEvent] = SiName;
						}
					}
				}
			}
		}
	}
}
#pragma warning restore 618
