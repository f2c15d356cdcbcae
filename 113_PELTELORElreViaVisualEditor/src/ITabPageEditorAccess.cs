/*
 * Lets a tab page ask whether a standard command, identified by a GUID, can run, and then run it.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor
{
	internal interface ITabPageEditorAccess
	{
		bool CanExecuteStandardCommand(System.Guid gd);
		void ExecuteStandardCommand(System.Guid gd);
	}
}
