/*
 * Command executed on a visual object, with flags for lengthy runs and refresh scope.
 */
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor
{
	public interface IVisualObjectCommand
	{
		void Execute(IVisualObject obj);

		bool LenghtyOperation { get; }

		string LenghtyOperationTitle { get; }
		
		bool RefreshLanguageModelOnly { get; }
	}
}
