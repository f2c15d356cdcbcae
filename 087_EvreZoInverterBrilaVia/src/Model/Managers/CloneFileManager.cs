/*
 * Lets the user pick a clone file, decodes it into parameter values with a reader from the
 * wizard's clone-file factory, and shows them in a modal dialog bound to this manager. It also
 * lays those values out as a fixed-width text report in DocumentBody, which can be printed or
 * saved as plain text from a RichTextBox. cloneFile is assigned only in OpenCloneFile, so
 * ApplicationBinary, CurrentParameterValues and CreateReport need a file to have been opened
 * first. Turning IsPrintPreview on, or changing DisplayMode while it is on, rebuilds the report
 * and raises OnReportCreated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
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
using EvreZo.Common.AC30CloneFile;
using System.Windows.Forms;
using EvreZo.Inverter.BrilaVia.View.Windows;
using EvreZo.Inverter.BrilaVia.ViewModel;


namespace EvreZo.Inverter.BrilaVia.Model.Managers
{
    public class CloneFileManager : ICloneFileManager
    {
        /// <summary>
        /// Font size used for the column header row and for every parameter row.
        /// </summary>
        int defaultFontSize = 11;
        int valuePadding = 20;         // additional padding between the tag and the name in the report. 
        IWizardManager wizardManager;
        ICloneFile cloneFile;

        /// <summary>
        /// Raised at the end of each CreateReport, after DocumentBody has been refilled, so
        /// handlers see the finished report.
        /// </summary>
        public event EventHandler OnReportCreated;

        
        #region Property

        public byte[] ApplicationBinary
        {
            get
            {
                return cloneFile.ApplicationBinary;
            }
        }
        public List<ICloneParameterInfo> CurrentParameterValues
        {
            get
            {
                return cloneFile.CurrentParameterValues.CloneParameterInfosAll;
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
            // The report is rebuilt only while a preview is showing; otherwise the new mode is
            // just stored.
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

        public FlowDocument DocumentBody
        {
            get;
            private set;
        }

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
                // CreateReport runs before the flag is stored, so OnReportCreated handlers on the
                // first build still read the previous IsPrintPreview value; setting false only
                // clears the flag.
                if (value)
                {
                    CreateReport();
                }
                isPrintPreview = value;
            }
        }
        private bool isPrintPreview;

        public FlowDocument Header
        {
            get;
            private set;
        }

        #endregion
        /// <summary>
        /// Only empty documents are created here; DocumentBody must exist before CreateReport,
        /// which clears and refills it.
        /// </summary>
        public CloneFileManager(IWizardManager wizardManager)
        {
            this.wizardManager = wizardManager;
            PopulateParameters();
            Header = CreateReportHeader();
        }
        public void CreateReport()
        {
            // Cleared so that repeated builds replace the previous report instead of appending to
            // it.
            DocumentBody.Blocks.Clear();

            FlowDocument reportdocument = CreateReportHeader();
            // The count is read first and index 0 is taken on each pass, because adding a block to
            // DocumentBody removes it from reportdocument, so the source shrinks by one each time.
            // The header document here is empty, so the loop adds nothing.
            int cnt = reportdocument.Blocks.Count;
            for (int i = 0; i < cnt; i++)
            {
                DocumentBody.Blocks.Add(reportdocument.Blocks.ElementAt(0));
            }
            ReportValueConverter rvc = new ReportValueConverter();
            AddParameterParagraphHeader();

            // One row per parameter, in the order the clone file's value list holds them.
            foreach(var cloneInfo in CurrentParameterValues)
                {
                    AddParameterParagraph(rvc, cloneInfo);
                }
            

            if (OnReportCreated != null)
            {
                OnReportCreated(this, new EventArgs());
            }
        }

        private void AddParameterParagraphHeader()
        {
            StringBuilder sb = new StringBuilder();
            // Header columns are "Tag" in 6 characters, "Name" in 20, then "Value" right-aligned
            // in valuePadding (20), so it lines up with the right edge of the value column in each
            // row.
            sb.Append("Tag".PadRight(6));
            sb.Append("Name".PadRight(20));
            sb.Append("Value".PadLeft(valuePadding));

            DocumentBody.Blocks.Add(CreateParagraph(sb.ToString(), defaultFontSize, FontWeights.Bold));
        }
        private void AddParameterParagraph(ReportValueConverter rvc, ICloneParameterInfo param)
        {
            StringBuilder sb = new StringBuilder();
            // The tag gets at least four digits, so tag 7 becomes "0007" and then "0007  "; a tag
            // of six or more digits leaves no gap before the name.
            sb.Append(param.ParameterTag.ToString("0000").PadRight(6));
            var name = param.ParameterName;
            // Names longer than 20 characters are not cut, so they push that row's value column to
            // the right.
            sb.Append(name.PadRight(20));

            // A missing value prints as blanks instead of failing.
            string val = (param.ParameterValueString !=null ) ? param.ParameterValueString : String.Empty;
            // The width is the larger of the length plus one and 20, so a value always has a
            // leading space: "12.5" is right-aligned in 20 characters, while a 25-character value
            // gets 26.
            sb.Append(val.PadLeft(Math.Max(val.Length + 1, valuePadding)));


            DocumentBody.Blocks.Add(CreateParagraph(sb.ToString(), defaultFontSize, FontWeights.Normal, 0));
        }

        /// <summary>
        /// Returns an empty document; it serves both as Header and as the top of every report,
        /// which therefore begin with no heading lines.
        /// </summary>
        private FlowDocument CreateReportHeader()
        {
            FlowDocument header = new FlowDocument();

            return header;
        }

        public void PrintReport(Visual vis)
        {
            // The body is rebuilt first, but what is printed is the content of the RichTextBox
            // passed in.
            CreateReport();
            System.Windows.Controls.PrintDialog pd = new System.Windows.Controls.PrintDialog();
            bool? dialogResult = pd.ShowDialog();
            bool printEnabled = true;
            // ShowDialog returns a nullable bool; only an explicit true prints, so cancel or null
            // does nothing.
            if (dialogResult == printEnabled)
            {
                // Any visual other than a RichTextBox is ignored once the dialog closes.
                if (vis is System.Windows.Controls.RichTextBox)
                {
                    System.Windows.Controls.RichTextBox rtbPrint = vis as System.Windows.Controls.RichTextBox;
                    // The box's content is round-tripped through XAML in memory into a new
                    // FlowDocument, so the page size, padding and column changes below affect only
                    // the copy and not the on-screen document.
                    TextRange textRange = new TextRange(rtbPrint.Document.ContentStart, rtbPrint.Document.ContentEnd);
                    MemoryStream memory = new MemoryStream();
                    textRange.Save(memory, System.Windows.DataFormats.Xaml);
                    // Rewound so that Load reads the XAML that Save has just written.
                    memory.Seek(0, SeekOrigin.Begin);

                    FlowDocument documentCopy = new FlowDocument();
                    TextRange copyRange = new TextRange(documentCopy.ContentStart, documentCopy.ContentEnd);
                    copyRange.Load(memory, System.Windows.DataFormats.Xaml);
                    var xpsPrintQueue = PrintQueue.CreateXpsDocumentWriter(pd.PrintQueue);
                    var printCapabilities = pd.PrintQueue.GetPrintCapabilities();
                    var pageImageableArea = printCapabilities.PageImageableArea;
                    var printTicket = pd.PrintQueue.UserPrintTicket;


                    if (xpsPrintQueue != null && pageImageableArea != null)
                    {
                        IDocumentPaginatorSource document_paginator_source = documentCopy;
                        DocumentPaginator document_paginator = document_paginator_source.DocumentPaginator;
                        // Pages take the full media size from the user's print ticket, in
                        // device-independent units.
                        document_paginator.PageSize = new Size(printTicket.PageMediaSize.Width.Value, printTicket.PageMediaSize.Height.Value);



                        var thicknessFromOldPagePadding = documentCopy.PagePadding;
                        // Each margin is the larger of the printer's unprintable edge and the
                        // copy's current padding, with at least 40 on the left. For example, media
                        // 816 wide with an imageable area starting at 24 and spanning 768 leaves
                        // 816 − (24 + 768) = 24 on the right, and the left becomes Max(24, 40) =
                        // 40.
                        documentCopy.PagePadding = new Thickness(Math.Max(pageImageableArea.OriginWidth, 40), Math.Max(pageImageableArea.OriginHeight, thicknessFromOldPagePadding.Top), Math.Max(printTicket.PageMediaSize.Width.Value - (pageImageableArea.OriginWidth + pageImageableArea.ExtentWidth), thicknessFromOldPagePadding.Right), Math.Max(printTicket.PageMediaSize.Height.Value - (pageImageableArea.OriginHeight + pageImageableArea.ExtentHeight), thicknessFromOldPagePadding.Bottom));
                        // An infinite column width keeps the document in one column across the
                        // page instead of splitting it into several.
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
                    // The stream creates or empties the chosen file and is closed by the using
                    // block before anything is written; the text is then written by
                    // File.WriteAllText.
                    FileStream fs = new FileStream(sfd.FileName, FileMode.Create, FileAccess.Write);
                    TextRange textRange = null;
                    using (fs)
                    {
                        textRange = new TextRange(rtbPrint.Document.ContentStart, rtbPrint.Document.ContentEnd);
                    }
                    // Text is plain text, so bold and font sizes are lost, while the space padding
                    // of the columns is kept.
                    string text = textRange.Text;
                    File.WriteAllText(sfd.FileName, text);
                }
            }
        }


        public void OpenCloneFile()
        {
            ICloneFileReadWriteFactory factory = wizardManager.Common.GetCloneFileReadWriteFactory();
            OpenFileDialog ofd = new OpenFileDialog()
            {
                AddExtension = true,
                CheckPathExists = true,
                DefaultExt = "*.cln",
                Filter = "Clone files (*.cln|*.cln;"
            };
            if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // The whole file is read into memory and decoded by a reader built on the wizard's
                // parameter set provider.
                FileInfo fi = new FileInfo(ofd.FileName);
                byte[] cloneFileBinary = System.IO.File.ReadAllBytes(fi.FullName);
                ICloneFileReader reader = factory.CreateCloneFileReader(wizardManager.ParameterSetProvider as IParameterInformationProvider);
                // Replaces any clone file opened before; if the file dialog is cancelled, the
                // previous one stays.
                cloneFile = reader.ReadCloneFile(cloneFileBinary);

                // The view model wraps this manager, and ShowDialog blocks until the window is
                // closed.
                CloneFileVM vm = new CloneFileVM(this);
                CloneFileCW cw = new CloneFileCW();
                cw.DataContext = vm;

                cw.ShowDialog();
            }

        }

        private Paragraph CreateParagraph(string paragraphText, double fontSize, FontWeight fontWeight, double margin = 0)
        {
            Paragraph paragraph = new Paragraph();
            // One Thickness value applies the same margin to all four sides; 0 removes paragraph
            // spacing, so rows sit line by line.
            paragraph.Margin = new Thickness(margin);
            paragraph.Inlines.Add(paragraphText);
            paragraph.FontSize = fontSize;
            paragraph.FontWeight = fontWeight;
            return paragraph;
        }

        private void PopulateParameters()
        {
            // Only the body document is created; parameter values come from cloneFile when a
            // report is built.
            DocumentBody = new FlowDocument();
        }
    }
}
