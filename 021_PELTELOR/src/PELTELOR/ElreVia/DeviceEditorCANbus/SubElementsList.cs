/*
 * Holds sub-element descriptions in a sparse list addressed by index and counts the slots that are
 * filled.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
	public class SubElementsDescription
	{
		public bool bMapToExistingVariable = false;
		public string stName = String.Empty;
		public string stDescription = String.Empty;
		public string stVariableName = String.Empty;
		public string stDatatype = String.Empty;
	}

	public class SubElementsList
	{
		List<SubElementsDescription> aSubElements = new List<SubElementsDescription>();
		int iCounter=0;

		public SubElementsDescription GetSubElement(int index)
		{
			if (aSubElements.Count > index)
				return aSubElements[index];

			return null;
		}

		public void SetSubElement(int index, SubElementsDescription SubElement)
		{
			// Pads with null slots up to index: setting index 3 on an empty list adds four slots,
			// fills slot 3 and leaves the count at 1.
			if (aSubElements.Count <= index)
			{
				for (int i = aSubElements.Count; i <= index; i++)
				{
					aSubElements.Insert(i, null);
				}
			}

			// The count changes only when a slot goes from null to filled or back, so replacing
			// one element with another leaves it unchanged.
			if (aSubElements[index] == null && SubElement != null)
				iCounter++;
			else if (aSubElements[index] != null && SubElement == null)
				iCounter--;

			aSubElements[index] = SubElement;
		}
    
		 public bool HasElements { get { return iCounter>0; } }
		 public int ElementCount { get { return iCounter; } }
	}
}
