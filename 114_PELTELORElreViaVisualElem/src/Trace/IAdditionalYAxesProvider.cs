/*
 * Supplies the default y-axis description and additional y-axis settings, with a hook before
 * closing.
 */
using PELTELOR.ElreVia.TraceObject;
namespace PELTELOR.ElreVia.VisualElem.Trace
{
	internal interface IAdditionalYAxesProvider
	{
		string GetDefaultYAxisDescription();
		IAxisSettings[] GetAdditionalYAxes();
		void BeforeClose();
	}
}
