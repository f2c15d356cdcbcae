/*
 * Builds a fixed-width text report of the selected drive's parameters into DocumentBody, reading
 * them through a CollectionViewSource over the wizard's data elements that is created once in the
 * constructor. The ShowDifferencesOnly, ShowHidden, ShowReserved and ShowReadOnly flags drive one
 * filter predicate on that view, IsGrouped groups it by each element's Path, and DisplayMode is
 * passed to the value converter. While IsPrintPreview is true, each of these setters rebuilds the
 * report and raises OnReportCreated. Printing and saving rebuild first, then work from the
 * RichTextBox passed in, while DiffenceCount uses its own view, so the report's filters don't
 * change it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Data;
using PELTELOR.ElreVia.Core.LanguageModel;
using EvreZo.Inverter.BrilaVia.Interfaces;
using EvreZo.Inverter.BrilaVia.Resources.Converters;
using EvreZo.Common;
using System.Windows.Documents;
using System.Net.NetworkInformation;
using System.Windows.Media;
using System.IO;
using System.Windows.Controls;
using System.Printing;
using System.Windows.Xps;
using System.Windows.Controls.Primitives;
using Seldelio.Common.Localisation;

namespace EvreZo.Inverter.BrilaVia.Model.Managers
{
    public class ReportManager
    {
        /// <summary>
        /// Font size for the drive details, the column header and the parameter rows; the title and
        /// group names use 16.
        /// </summary>
        int defaultFontSize = 11;
        /// <summary>
        /// Made once by PopulateParameters in the constructor; IsGrouped and the filter setters
        /// work on its View, so they need it to be set first.
        /// </summary>
        CollectionViewSource parametersCvs = null;
        int valuePadding = 20;         // additional padding between the tag and the name in the report. 
        IWizardManager wizardManager;

        /// <summary>
        /// Raised at the end of every CreateReport, once DocumentBody holds the finished report.
        /// </summary>
        public event EventHandler OnReportCreated;

        #region Property


        /// <summary>
        /// Gets the difference count between the parameters in the drive and those in the project
        /// </summary>
        /// <remarks>This uses a CollectionViewSource to count the number of parameters with are in different</remarks>
        public int DiffenceCount
        {
            // Computed afresh on each read by building and filtering a new view, so the result is
            // not cached; any failure gives 0.
            get
            {
                int count = GetDifferencesCount();
                return count;
            }
        }


        /// <summary>
        /// Gets or sets the type of values to be displayed either string or enum
        /// </summary>
        public DisplayMode DisplayMode
        {
            get
            {
                return displayMode;
            }
            // The mode is read by AddParameterParagraph through the converter; the report is
            // rebuilt only while previewing.
            set
            {
                displayMode = value;
                if (IsPrintPreview)
                {
                    CreateReport();
                }
            }
        }
        private DisplayMode displayMode;

        /// <summary>
        /// Publicly settable; CreateReport clears and refills whichever document is assigned at
        /// that moment.
        /// </summary>
        public FlowDocument DocumentBody
        {
            get;
            set;
        }

        /// <summary>
        /// Adds a "Value In Drive" column; the header and every row read it during one build, so
        /// the columns stay aligned.
        /// </summary>
        public bool DriveValuesUploadedOk
        {
            get;
            set;
        }


        /// <summary>
        /// Set once in the constructor, so its drive details and time are those of construction.
        /// </summary>
        public FlowDocument Header
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether to displayed grouped
        /// </summary>
        public bool IsGrouped
        {
            get
            {
                return isGrouped;
            }
            set
            {
                isGrouped = value;
                // Existing group descriptions are cleared before GroupParameters may add Path, so
                // turning grouping on twice does not nest the same grouping.
                parametersCvs.View.GroupDescriptions.Clear();
                GroupParameters(value);
                if (IsPrintPreview)
                {
                    CreateReport();
                }
            }
        }
        private bool isGrouped;

        /// <summary>
        /// Gets or sets a value indicating whether the document has been created but maybe not printed
        /// </summary>
        public bool IsPrintPreview
        {
            get
            {
                return isPrintPreview;
            }
            set
            {
                // CreateReport runs before the flag is stored, so handlers of the first build
                // still read the previous value; setting false only clears the flag.
                if (value)
                {
                    CreateReport();
                }
                isPrintPreview = value;
            }
        }
        private bool isPrintPreview;

        public CollectionViewSource ParametersCvs
        {
            get
            {
                return parametersCvs;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to display the changes from the project to drive for both directions.
        /// </summary>
        public bool ShowDifferencesOnly
        {
            get
            {
                return showDifferencesOnly;
            }
            set
            {
                showDifferencesOnly = value;
                // FilterParameters reinstalls one predicate that checks all four Show flags, so
                // changing any of them re-evaluates every item against all of them.
                FilterParameters();
                if (IsPrintPreview)
                {
                    CreateReport();
                }
            }
        }
        private bool showDifferencesOnly;

        /// <summary>
        /// Gets or sets a value indicating whether the result should display hidden parameters
        /// </summary>
        public bool ShowHidden
        {
            get
            {
                return showHidden;
            }
            set
            {
                showHidden = value;
                FilterParameters();
                if (IsPrintPreview)
                {
                    CreateReport();
                }
            }
        }
        private bool showHidden;
        /// <summary>
        /// show/hide the readonly parameters
        /// </summary>
        public bool ShowReadOnly
        {
            get
            {
                return showReadOnly;
            }
            set
            {
                showReadOnly = value;
                FilterParameters();
                if (IsPrintPreview)
                {
                    CreateReport();
                }
            }
        }
        private bool showReadOnly;
       
        /// <summary>
        /// Gets or sets a value indicating whether the result should display reserved parameters
        /// </summary>
        public bool ShowReserved
        {
            get
            {
                return showReserved;
            }
            set
            {
                showReserved = value;
                FilterParameters();
                if (IsPrintPreview)
                {
                    CreateReport();
                }
            }
        }
        private bool showReserved;

        #endregion
        public ReportManager(IWizardManager wizardManager)
        {
            this.wizardManager = wizardManager;
            PopulateParameters();
            Header = CreateReportHeader();
        }


        public void CreateReport()
        {
            // Cleared so that each build replaces the previous report.
            DocumentBody.Blocks.Clear();

            FlowDocument reportdocument = CreateReportHeader();
            // Blocks are taken from index 0 each time because adding one to DocumentBody removes
            // it from reportdocument; the count is read first because the source shrinks. A fresh
            // header is made, so the report shows the current drive details and time.
            int cnt = reportdocument.Blocks.Count;
            for (int i = 0; i < cnt; i++)
            {
                DocumentBody.Blocks.Add(reportdocument.Blocks.ElementAt(0));
            }
            ReportValueConverter rvc = new ReportValueConverter();
            AddParameterParagraphHeader();
            if (IsGrouped)
            {
                // Each group holds the elements that share a Path value; its name becomes a
                // 16-point bold heading followed by its rows.
                foreach (CollectionViewGroup group in parametersCvs.View.Groups)
                {
                    DocumentBody.Blocks.Add(CreateParagraph(group.Name.ToString(), 16, FontWeights.Bold, 0));
                    // Every item must implement IDataElementNode5, or the cast in the foreach
                    // throws.
                    foreach (IDataElementNode5 eachparam in group.Items)
                    {
                        AddParameterParagraph(rvc, eachparam);
                    }
                }
            }
            else
            {
                // Walking the view rather than the source applies the current filter.
                foreach (IDataElementNode5 eachparam in parametersCvs.View)
                {
                    AddParameterParagraph(rvc, eachparam);
                }
            }

            if (OnReportCreated != null)
            {
                OnReportCreated(this, new EventArgs());
            }
        }

        private void AddParameterParagraphHeader()
        {
            StringBuilder sb = new StringBuilder();
            // The header layout is "Tag" in 6, "Name" in 20, "Value In Project" right-aligned in
            // 20, an optional "Value In Drive" in 20, "Min/Max" right-aligned in 18, one space,
            // then "Units" unpadded.
            sb.Append("Tag".PadRight(6));
            sb.Append("Name".PadRight(20));
            sb.Append("Value In Project".PadLeft(valuePadding));

            if (DriveValuesUploadedOk)
            {
                sb.Append("Value In Drive".PadLeft(valuePadding));            
            }

            sb.Append("Min/Max".PadLeft(18));
            sb.Append(" ");
            sb.Append("Units");
            DocumentBody.Blocks.Add(CreateParagraph(sb.ToString(), defaultFontSize, FontWeights.Bold));
        }
        private void AddParameterParagraph(ReportValueConverter rvc, IDataElementNode5 param)
        {
            StringBuilder sb = new StringBuilder();
            // The id gets at least four digits, so 42 becomes "0042" padded to 6; ids of six or
            // more digits leave no gap.
            sb.Append(param.ParameterId.ToString("0000").PadRight(6));
            var name = param.VisibleName;
            // Names over 20 characters are not cut, and they push later columns right on that row.
            sb.Append( name.PadRight(20));

            // The converter turns the element's "Value" into text under the chosen DisplayMode and
            // the current thread culture.
            string val = rvc.Convert(new object[] { param, DisplayMode }, typeof(string), "Value", System.Threading.Thread.CurrentThread.CurrentCulture).ToString();
            // Right-aligned in max(length + 1, 20): "1500" takes 20 characters, while a
            // 24-character text takes 25, keeping one leading space.
            sb.Append(val.PadLeft(Math.Max(val.Length + 1, valuePadding)));

            if (DriveValuesUploadedOk)
            {
                // Same conversion and width rule for the value read from the drive at login.
                string valueInDrive = rvc.Convert(new object[] { param, DisplayMode }, typeof(string), "ValueInDriveAtLogin", System.Threading.Thread.CurrentThread.CurrentCulture).ToString();
                sb.Append(valueInDrive.PadLeft(Math.Max(valueInDrive.Length + 1, valuePadding)));            
            }

            string min = rvc.Convert(new object[] { param, DisplayMode }, typeof(string), "Min", System.Threading.Thread.CurrentThread.CurrentCulture).ToString();
            string max = rvc.Convert(new object[] { param, DisplayMode }, typeof(string), "Max", System.Threading.Thread.CurrentThread.CurrentCulture).ToString();

            string combined_min_max = string.Empty;
            // The range is shown only when min has text: min "0" and max "100" give "0/100",
            // right-aligned in 18; an empty min leaves 18 spaces even if max has text.
            if (!string.IsNullOrEmpty(min))
            {
                combined_min_max = min + "/" + max;
            }
            sb.Append(combined_min_max.PadLeft(18));
            sb.Append(" ");
            var unit = param.Unit;
            // Units come last and are not padded, so their length does not affect alignment.
            sb.Append(unit);

            // Bold marks a writable parameter whose values are not synchronised, and only when a
            // drive is selected; this is the same test that DifferencesFilter counts.
            if ((param.ParameterSynchronized == false && param.IsReadOnly == false) && wizardManager.SelectedDrive != null)
            {
                DocumentBody.Blocks.Add(CreateParagraph(sb.ToString(), defaultFontSize, FontWeights.Bold, 0));
            }
            else
            {
                DocumentBody.Blocks.Add(CreateParagraph(sb.ToString(), defaultFontSize, FontWeights.Normal, 0));
            }
        }

        private FlowDocument CreateReportHeader()
        {
            FlowDocument header = new FlowDocument();
           

            // The title is always present, even with no drive selected.
            header.Blocks.Add(CreateParagraph("Seldelio AC30 Drive Report", 16, FontWeights.Bold, 0));

            // Errors while reading drive properties are swallowed; the header keeps the title and
            // any lines added before the failure.
            try
            {
                if (wizardManager.SelectedDrive != null)
                {
                    IInverterDrive5 selectedDrive = wizardManager.SelectedDrive;

                    header.Blocks.Add(CreateParagraph(Strings.DriveName + ": " + selectedDrive.Name, defaultFontSize, FontWeights.Normal, 0));
                    header.Blocks.Add(CreateParagraph(Strings.IPAddress + ": " + selectedDrive.IPAddress, defaultFontSize, FontWeights.Normal, 0));
                    header.Blocks.Add(CreateParagraph(Strings.Firmware + ": " + selectedDrive.FirmwareVersion, defaultFontSize, FontWeights.Normal, 0));
                    header.Blocks.Add(CreateParagraph(Strings.Filename + " " + selectedDrive.Application, defaultFontSize, FontWeights.Normal, 0));
                    // A 5-point empty paragraph acts as a small spacer before the time.
                    header.Blocks.Add(CreateParagraph(string.Empty, 5, FontWeights.Normal, 0));
                    // Local time as a two-digit day, short month name, four-digit year and 24-hour
                    // time with no leading zero on the hour.
                    header.Blocks.Add(CreateParagraph(DateTime.Now.ToString("dd MMM yyyy H:mm:ss"), defaultFontSize, FontWeights.Normal, 0));
                }
            }
            catch { }

            // A 10-point blank line always closes the header, before the column headings.
            header.Blocks.Add(CreateParagraph(string.Empty, 10, FontWeights.Normal, 0));
            return header;
        }
        
        public void PrintReport(Visual vis)
        {
            // The report is rebuilt first, though what prints is the content of the RichTextBox
            // passed in.
            CreateReport();
            PrintDialog pd = new PrintDialog();
            bool? dialogResult = pd.ShowDialog();
            bool printEnabled = true;
            // Only an explicit true from the dialog prints; other visuals are ignored below.
            if (dialogResult == printEnabled)
            {
                if (vis is System.Windows.Controls.RichTextBox)
                {
                    System.Windows.Controls.RichTextBox rtbPrint = vis as System.Windows.Controls.RichTextBox;
                    // The content is round-tripped through XAML into a fresh FlowDocument, so the
                    // page settings below change only the copy.
                    TextRange textRange = new TextRange(rtbPrint.Document.ContentStart, rtbPrint.Document.ContentEnd);
                    MemoryStream memory = new MemoryStream();
                    textRange.Save(memory, DataFormats.Xaml);

                    FlowDocument documentCopy = new FlowDocument();
                    TextRange copyRange = new TextRange(documentCopy.ContentStart, documentCopy.ContentEnd);
                    // The stream position is still at the end after Save, so it is moved back to
                    // the start before the reader loads the written data.
                    memory.Position = 0;
                    copyRange.Load(memory, DataFormats.Xaml);
                    var xpsPrintQueue = PrintQueue.CreateXpsDocumentWriter(pd.PrintQueue);
                    var printCapabilities = pd.PrintQueue.GetPrintCapabilities();
                    var pageImageableArea = printCapabilities.PageImageableArea;
                    var printTicket = pd.PrintQueue.UserPrintTicket;


                    if (xpsPrintQueue != null && pageImageableArea != null)
                    {
                        IDocumentPaginatorSource document_paginator_source = documentCopy;
                        DocumentPaginator document_paginator = document_paginator_source.DocumentPaginator;
                        document_paginator.PageSize = new Size(printTicket.PageMediaSize.Width.Value, printTicket.PageMediaSize.Height.Value);



                        var thicknessFromOldPagePadding = documentCopy.PagePadding;
                        // Each margin is the larger of the printer's unprintable edge and the
                        // copy's current padding, with at least 40 on the left; media 816 wide
                        // with an imageable area from 24 spanning 768 gives a right margin of at
                        // least 816 − 792 = 24.
                        documentCopy.PagePadding = new Thickness(Math.Max(pageImageableArea.OriginWidth, 40), Math.Max(pageImageableArea.OriginHeight, thicknessFromOldPagePadding.Top), Math.Max(printTicket.PageMediaSize.Width.Value - (pageImageableArea.OriginWidth + pageImageableArea.ExtentWidth), thicknessFromOldPagePadding.Right), Math.Max(printTicket.PageMediaSize.Height.Value - (pageImageableArea.OriginHeight + pageImageableArea.ExtentHeight), thicknessFromOldPagePadding.Bottom));
                        // An infinite column width keeps one column across the page.
                        documentCopy.ColumnWidth = double.PositiveInfinity;
                        xpsPrintQueue.Write(document_paginator);
                    }
                }
            }
        }

        public void SaveReport(Visual vis)
        {
            CreateReport();
            if (vis is System.Windows.Controls.RichTextBox)
            {
                System.Windows.Controls.RichTextBox rtbPrint = vis as System.Windows.Controls.RichTextBox;
                System.Windows.Forms.SaveFileDialog sfd = new System.Windows.Forms.SaveFileDialog();
                sfd.AddExtension = true;
                sfd.CheckPathExists = true;
                sfd.DefaultExt = "*.txt";
                sfd.Filter = "Text files (*.txt)|*.txt";
                if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // The stream only creates or empties the file and is closed before writing;
                    // File.WriteAllText then writes plain text, so formatting is dropped but the
                    // space padding stays.
                    FileStream fs = new FileStream(sfd.FileName, FileMode.Create, FileAccess.Write);
                    TextRange textRange = null;
                    using (fs)
                    {
                        textRange = new TextRange(rtbPrint.Document.ContentStart, rtbPrint.Document.ContentEnd);
                    }
                    string text = textRange.Text;
                    File.WriteAllText(sfd.FileName, text);
                }
            }
        }

        private Paragraph CreateParagraph(string paragraphText, double fontSize, FontWeight fontWeight, double margin = 0)
        {
            Paragraph paragraph = new Paragraph();
            paragraph.Margin = new Thickness(margin);
            paragraph.Inlines.Add(paragraphText);
            paragraph.FontSize = fontSize;
            paragraph.FontWeight = fontWeight;
            return paragraph;
        }

        private bool DifferencesFilter(object item)
        {
            // Items that are not IDataElementNode6 pass this filter and are counted.
            IDataElementNode6 param = item as IDataElementNode6;
            Boolean result = true;
            if (param != null)
            {
                result = !param.ParameterSynchronized && !param.IsReadOnly;
            }

            return result;
        }

        private void FilterParameters()
        {
            parametersCvs.View.Filter = new Predicate<object>(this.FilterParameters);
            parametersCvs.View.Refresh();
        }

        private bool FilterParameters(object item)
        {
            // Ids in this list are hidden along with IsReadOnly parameters whenever ShowReadOnly
            // is false.
            var readOnlyList = new List<long>{977, 1116, 1121, 1125, 1109, 1258, 1129, 1134, 1551}; //exceptions to 3 bit read ness
            IDataElementNode6 param = item as IDataElementNode6;
            Boolean result = true;
            // The tests chain through result, so once one rejects an item the later ones are
            // skipped; for example, a hidden item with ShowHidden false is rejected by the
            // visibility test alone. Items that are not IDataElementNode6 always pass.
            if (param != null)
            {
                if (ShowDifferencesOnly && result)
                {
                    result = !param.ParameterSynchronized;
                }
              
                if (!ShowHidden && result)
                {
                    result = param.IsVisible;
                }

                if (!(ShowReserved) && result)
                {
                    result = !param.IsReserved;
                }

                if (!(ShowReadOnly) && result)
                {
                    result = !param.IsReadOnly && !readOnlyList.Contains(param.ParameterId);
                }
            }

            return result;
        }

        /// <summary>
        /// count the number of parameters which are different in the drive and project
        /// </summary>
        /// <returns></returns>
        private int GetDifferencesCount()
        {
            try
            {
                // A separate view over a fresh GetDataElements result, so the report's filter and
                // grouping do not affect the count.
                CollectionViewSource cvs = new CollectionViewSource();
                cvs.Source = wizardManager.ParameterSetProvider.GetDataElements();
                cvs.View.Filter = new Predicate<object>(this.DifferencesFilter);
                cvs.View.Refresh();
                return cvs.View.Cast<IDataElementNode>().Count();
            }
            catch
            {
                return 0;
            }
        }

        private void GroupParameters(Boolean value)
        {
            // Only adds grouping; clearing old groupings is left to the IsGrouped setter.
            if (value)
            {
                PropertyGroupDescription pDesc = new PropertyGroupDescription("Path");
                parametersCvs.View.GroupDescriptions.Add(pDesc);
            }
        }


        private void PopulateParameters()
        {
            DocumentBody = new FlowDocument();
            // The source is assigned once, and later builds reuse this view along with its filter
            // and grouping.
            if (parametersCvs == null)
            {
                parametersCvs = new CollectionViewSource();
                parametersCvs.Source = wizardManager.ParameterSetProvider.GetDataElements();
            }
        }
    }
}
