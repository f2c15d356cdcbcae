/*
 * Creates a visual element from its identifier and numeric id for an owning object, optionally
 * initialized by default, with a hotkey provider and configuration passed in.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor
{
	public interface IVisualElementCreator
	{
		IVisualElem Create(string stElemIdentifer, int nId, Guid gdOwningObject, bool bInitByDefault, IAvailableHotkeysProvider hotkeysProvider, IHotkeysConfiguration hotkeysConfig);
	}
}
