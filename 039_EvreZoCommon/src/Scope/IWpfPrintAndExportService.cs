/*
 * Print and bitmap export take object rather than a WPF element type, so a wrong argument is not
 * caught at compile time.
 */
using PELTELOR.ElreVia.Core.Components;
using System.Collections.Generic;
using System.Windows;

namespace EvreZo.Common.Scope
{
    [ReleasedInterface]
    public interface IWpfPrintAndExportService
    {
        void Print(object frameWorkElement);
        void ExportElementToBitmap(object frameworkElement);
        void ExportToExcel(Dictionary<string, List<IChartDataObject>> chartData);
    }
}
