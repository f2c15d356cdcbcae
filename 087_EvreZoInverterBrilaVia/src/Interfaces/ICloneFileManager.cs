// The clone file report: the parameters a drive's clone file holds, shown and printed.
using System;
using System.Collections.Generic;
using System.Windows.Documents;
using System.Windows.Media;
using EvreZo.Common.AC30CloneFile;

namespace EvreZo.Inverter.BrilaVia.Interfaces
{
    public interface ICloneFileManager
    {
        event EventHandler OnReportCreated;
        byte[] ApplicationBinary { get; }
        List<ICloneParameterInfo> CurrentParameterValues { get; }
        FlowDocument DocumentBody { get; }
        FlowDocument Header { get; }
        bool IsPrintPreview { get; set; }
        void CreateReport();
        void PrintReport(Visual vis);
        void SaveReport(Visual vis);
    }
}
