/*
 * Exports scope chart data and chart visuals for the user. Series data becomes a CSV file with one
 * timestamp column and one column per series, and a WPF element becomes either a BMP file or a
 * landscape printout. The CSV path first merges all series into rows keyed by timestamp, then asks
 * for a file name and writes the header and rows in the chart dictionary's enumeration order. The
 * bitmap and print paths share the same rendering steps. Each captures the element at 96 dpi
 * before showing its dialog, so the image reflects the element as it was when the method was
 * called.
 */
namespace EvreZo.Inverter.BrilaVia.Model.Scope
{
    using Microsoft.Win32;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Printing;

    //This just does the export and print stuff for the scope not really worth an entire file atm
    public class PrintAndExportService : Common.Scope.IWpfPrintAndExportService
    {
        public PrintAndExportService()
        {
        }

        public void ExportToExcel(Dictionary<String, List<Common.Scope.IChartDataObject>> chartData)
        {
            int totalSeries = chartData.Count;
            SortedDictionary<TimeSpan, CsvData> data = new SortedDictionary<TimeSpan, CsvData>();
            // j is the 1-based series number, in the dictionary's enumeration order. The header
            // loop repeats that order, so column k in every row lines up with the k-th header.
            int j = 1;
            foreach (var kvp in chartData)
            {
                foreach (Common.Scope.IChartDataObject cdo in kvp.Value)
                {
                    // Rows merge across series only on exact TimeStamp equality, and the
                    // SortedDictionary keeps rows in ascending time. For example, series A sampled
                    // at 0 s and 1 s and series B sampled at 1 s give rows 0 → {1:a0} and 1 →
                    // {1:a1, 2:b1}. A series holding the same timestamp twice makes Values.Add
                    // throw ArgumentException.
                    if (!data.ContainsKey(cdo.TimeStamp))
                    {
                        CsvData csvData = new CsvData();
                        csvData.Values.Add(j, cdo.Value);
                        data.Add(cdo.TimeStamp, csvData);
                    }
                    else
                    {
                        //This all data added as manually so if there was an  issue there'd be a gap left in the data instead of
                        //adding incorrect values
                        data[cdo.TimeStamp].Values.Add(j, cdo.Value);
                    }
                }
                j++;
            }

            var saveFileDialog = new Microsoft.Win32.SaveFileDialog()
            {
                Filter = @"CSV Files(*.csv)|*.csv|All(*.*)|*"
            };
            // ShowDialog returns bool?, and only true writes, so cancelling discards the merged
            // data.
            if (saveFileDialog.ShowDialog() == true)
            {
                string fileName = saveFileDialog.FileName;

                StringBuilder sb = new StringBuilder();
                //Add time stamp for first column
                sb.Append("TimeStamp");
                sb.Append(",");

                int i = 1;
                foreach (var kvp in chartData)
                {
                    sb.Append(kvp.Key);
                    // The last header ends the line instead of adding a comma. With no series, the
                    // header stays "TimeStamp," with no line break.
                    if (i < totalSeries)
                        sb.Append(",");
                    else
                        sb.AppendLine();
                    i++;
                }

                foreach (var kvp in data)
                {
                    // A TimeSpan is written in its default format, e.g. 00:00:01.5000000 for 1.5
                    // s.
                    sb.Append(kvp.Key);
                    sb.Append(",");
                    for (int k = 1; k <= totalSeries; k++)
                    {
                        // A series with no sample at this time, or with a null sample, leaves an
                        // empty cell, so the example row at 0 s becomes "00:00:00,a0,". Invariant
                        // culture keeps the decimal point a dot, so it never clashes with the
                        // comma separator.
                        if (kvp.Value.Values.ContainsKey(k))
                        {
                            sb.Append(kvp.Value.Values[k]?.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        }
                        if (k < totalSeries)
                            sb.Append(",");
                        else
                            sb.AppendLine();
                    }
                }
                // WriteAllText replaces any existing file with the same name.
                File.WriteAllText(fileName, sb.ToString());
            }
        }

        internal class CsvData : IComparer<CsvData>
        {
            public TimeSpan TimeStamp { get; set; }
            //Key is index of data series, value is float on the correct row index corresponding to the key if present
            public Dictionary<Int32, Single?> Values { get; set; }

            public CsvData()
            {
                Values = new Dictionary<int, Single?>();
            }

            public int Compare(CsvData x, CsvData y)
            {
                if (x.TimeStamp == y.TimeStamp)
                    return 0;
                else if (x.TimeStamp > y.TimeStamp)
                    return 1;
                else
                    return -1;
            }
        }

        public void ExportElementToBitmap(object frameWorkElement)
        {
            var frameworkElement = frameWorkElement as FrameworkElement;
            //This turns most of the chart area into a bitmap solution does not seem perfect
            double actualWidth = frameworkElement.ActualWidth;
            double actualHeight = frameworkElement.ActualHeight;

            double dpi = 96d;
            // At 96 dpi one device-independent unit is one pixel, and the casts truncate. A 640.7
            // by 480.2 element gives a 640 by 480 bitmap.
            RenderTargetBitmap rtb = new RenderTargetBitmap((int)actualWidth, (int)actualHeight, dpi, dpi, PixelFormats.Default);

            DrawingVisual dv = new DrawingVisual();
            using (DrawingContext ctx = dv.RenderOpen())
            {
                // Painting the element through a VisualBrush into a new visual at the origin puts
                // it at the bitmap's top-left corner, not at its offset inside its parent.
                VisualBrush vb = new VisualBrush(frameworkElement);
                ctx.DrawRectangle(vb, null, new Rect(new System.Windows.Point(), new Size(actualWidth, actualHeight)));
            }

            rtb.Render(dv);

            var saveFileDialog = new Microsoft.Win32.SaveFileDialog()
            {
                Filter = @"Bitmap Files(*.bmp)|*.bmp|All(*.*)|*"
            };
            if (saveFileDialog.ShowDialog() == true)
            {
                string filename = saveFileDialog.FileName;
                // FileMode.Create replaces an existing file. The using block closes the stream
                // after the encoder writes the single frame.
                using (var fs = new FileStream(filename, FileMode.Create))
                {
                    BitmapEncoder encoder = new BmpBitmapEncoder();
                    encoder.Frames.Add(BitmapFrame.Create(rtb));
                    encoder.Save(fs);
                }
            }
        }

        public void Print(object frameWorkElement)
        {
            var frameworkElement = frameWorkElement as FrameworkElement;
            //This turns most of the chart area into a bitmap solution does not seem perfect
            double actualWidth = frameworkElement.ActualWidth;
            double actualHeight = frameworkElement.ActualHeight;

            double dpi = 96d;
            // Same capture as ExportElementToBitmap, done before the print dialog is shown.
            RenderTargetBitmap rtb = new RenderTargetBitmap((int)actualWidth, (int)actualHeight, dpi, dpi, PixelFormats.Default);

            DrawingVisual dv = new DrawingVisual();
            using (DrawingContext ctx = dv.RenderOpen())
            {
                VisualBrush vb = new VisualBrush(frameworkElement);
                ctx.DrawRectangle(vb, null, new Rect(new System.Windows.Point(), new Size(actualWidth, actualHeight)));
            }

            rtb.Render(dv);

            try
            {
                var printDialog = new PrintDialog();
                // Set before the dialog opens, so landscape is the default the user sees. The same
                // ticket is then used to query the page capabilities.
                printDialog.PrintTicket.PageOrientation = PageOrientation.Landscape;
                if (printDialog.ShowDialog().Value)
                {
                    PrintCapabilities capabilities = printDialog.PrintQueue.GetPrintCapabilities(printDialog.PrintTicket);
                    var pageVisual = new DrawingVisual();

                    using (DrawingContext ctx2 = pageVisual.RenderOpen())
                    {
                        double pageImageableWidth = capabilities.PageImageableArea.ExtentWidth;
                        double pageImageableHeight = capabilities.PageImageableArea.ExtentHeight;
                        // The width term reduces to the imageable width minus 40, and the height
                        // likewise. The image is stretched to fill the printable area with a
                        // 20-unit margin on each side, whatever its aspect ratio. For a 1000 by
                        // 700 imageable area, it is drawn at (20,20) with size 960 by 660.
                        ctx2.DrawImage(rtb, new Rect(20, 20, (rtb.Width * (pageImageableWidth / rtb.Width) - 40), rtb.Height * (pageImageableHeight / rtb.Height) - 40));
                    }

                    printDialog.PrintVisual(pageVisual, "AC30 Scope Print");
                }
            }
            catch (MissingMethodException)
            {
                {
                    // Only MissingMethodException is caught and reported in a message box. Any
                    // other exception from the print path goes back to the caller.
                    MessageBox.Show("A Security Update for Microsoft .NET Framework 4.6 (KB3136000) is installed and creates a printing problem. You can choose to remove this security update as a workaround or create a bitmap and print from that.");
                }
            }
        }
    }
}
