/*
 * Extends element creation with a project handle, so an element can be created for a given project
 * together with all the arguments of the base overload.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor
{
	public interface IVisualElementCreator2 : IVisualElementCreator
	{
		IVisualElem Create ( string stElemIdentifer, int nId, int iProjectHandle, Guid gdOwningObject,
			bool bInitByDefault, IAvailableHotkeysProvider hotkeysProvider, IHotkeysConfiguration hotkeysConfig);
	}
}
