/*
 * Prints connection diagrams in two sections: device objects whose data element children link to
 * ports inside module instances, then module instances whose composer node children link to ports
 * in module instances, each section under a title when it has pictures. OnBeginPrint queues two
 * lazy picture sequences. Each sequence walks both tree views, gathers the objects of one kind
 * with their linked children, and renders one EMF metafile per object into a temporary file
 * through GetObjPrint. OnPrintPage pulls pictures from the current sequence and stacks them down
 * the page, slicing a tall picture across pages, while the enumerator and height fields carry the
 * position from one page call to the next. Coordinates are tenths of a millimetre, matching the
 * Millimeter unit with PageScale 0.1 set on each Graphics used.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;
using System.Drawing.Imaging;
using PELTELOR.ElreVia.DeviceObject;
using System.Drawing.Printing;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.Composer
{
    //Die im PrintDocument enthaltene Methode Printpage soll die zu Druckende Datei erstellen.
    class MDPrintDocument : PrintDocument
    {
        /// <summary>
        /// Layout sizes in tenths of a millimetre: STD_DIST_IMG is the vertical gap after a section
        /// title and between stacked pictures (50 = 5 mm).
        /// </summary>
        private static readonly int STD_DIST_IMG = 50;
        /// <summary>
        /// Padding inside boxes and gap between element boxes (20 = 2 mm).
        /// </summary>
        private static readonly int STD_DIST = 20;
        /// <summary>
        /// Height of one element or port box; ConnectElem also derives its arrow size from it.
        /// </summary>
        private static readonly int STD_ELEM = 50;
        /// <summary>
        /// Point sizes of the label and title fonts; STD_DIST_STR, half the label size, is the top
        /// margin above box names.
        /// </summary>
        private static readonly int STD_FONT_SIZE = 10;
        private static readonly int TITLE_FONT_SIZE = 20;
        private static readonly int STD_DIST_STR = STD_FONT_SIZE / 2;
        /// <summary>
        /// Pen widths for connection lines and for box outlines.
        /// </summary>
        private static readonly int CON_LINE_WIDTH = 5;
        private static readonly int STD_LINE_WIDTH = 3;

        /// <summary>
        /// Both views are searched by PrintBitmaps on their model nodes, not on the view nodes.
        /// </summary>
        private TreeTableView m_ttvComposer;
        private TreeTableView m_ttvDevices;
        /// <summary>
        /// Source of the links between element nodes and composer or config nodes, queried both
        /// when gathering connected nodes and when drawing arrows.
        /// </summary>
        private ConnectionsModel m_Connections;
        /// <summary>
        /// Picture sequence of the section being printed; null between sections, which makes
        /// OnPrintPage pull the next queued sequence and print its title.
        /// </summary>
        private IEnumerator<Metafile> m_curPrintEnumerator;
        /// <summary>
        /// Vertical room already used on the current page, measured from m_content.Top; reset to 0
        /// at each new page.
        /// </summary>
        private float m_curPrintHeight;
        /// <summary>
        /// Part of the current picture already printed; the next page draws the picture shifted up
        /// by this amount so the clip shows the following slice.
        /// </summary>
        private float m_curImageHeight;
        /// <summary>
        /// Printable area inside the margins, in tenths of a millimetre.
        /// </summary>
        private Rectangle m_content;
        /// <summary>
        /// Printer measurement surface used for text sizes and as reference device for the
        /// metafiles.
        /// </summary>
        private Graphics m_MGraphics;

        /// <summary>
        /// Fallback folder for temporary EMF files, resolved and created on first use and then
        /// reused for the whole process.
        /// </summary>
        private static string s_tempDir = null;

        /// <summary>
        /// Queue of section title and picture sequence, refilled by OnBeginPrint and consumed from
        /// the front by OnPrintPage.
        /// </summary>
        private IList<Pair<string, IEnumerator<Metafile>>> m_printEnumerators = new List<Pair<string, IEnumerator<Metafile>>>();

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="ttvComposer">Composer-NodeTable</param>
        /// <param name="ttvDevices">Devices-NodeTable</param>
        /// <param name="connections">Connections</param>
        public MDPrintDocument(TreeTableView ttvComposer, TreeTableView ttvDevices, ConnectionsModel connections)
        {
            this.m_ttvDevices = ttvDevices;
            this.m_ttvComposer = ttvComposer;
            this.m_Connections = connections;

            PageSettings pageSettings;
            PrinterSettings printerSetings;
            MDOptionsHelper.GetPageAndPrinterSettings(out pageSettings, out printerSetings);
            this.DefaultPageSettings = pageSettings;
            this.PrinterSettings = printerSetings;

            // Margins and bounds come in hundredths of an inch; multiplying by 2.54 gives tenths
            // of a millimetre, e.g. a margin of 100 (one inch) becomes 254 (25.4 mm).
            m_content = new Rectangle(
                (int)(DefaultPageSettings.Margins.Left * 2.54f),
                (int)(DefaultPageSettings.Margins.Top * 2.54f),
                (int)((DefaultPageSettings.Bounds.Width - DefaultPageSettings.Margins.Left - DefaultPageSettings.Margins.Right) * 2.54f),
                (int)((DefaultPageSettings.Bounds.Height - DefaultPageSettings.Margins.Top - DefaultPageSettings.Margins.Bottom) * 2.54f));

            m_MGraphics = printerSetings.CreateMeasurementGraphics();
            //in kompatibilität mit emfs
            m_MGraphics.PageUnit = GraphicsUnit.Millimeter;
            // Millimeter with PageScale 0.1 makes one unit a tenth of a millimetre, so measured
            // sizes share the units of m_content and the layout constants.
            m_MGraphics.PageScale = 0.1f;

        }

        protected override void OnBeginPrint(PrintEventArgs e)
        {
            base.OnBeginPrint(e);
            // Each print run starts with fresh sequences; the iterators are lazy, so no tree walk
            // or metafile creation happens until OnPrintPage advances them.
            m_printEnumerators.Clear();
            m_printEnumerators.Add(new Pair<string, IEnumerator<Metafile>>(Strings.Print_DevCons, PrintBitmaps<IDeviceObject, DataElementNode>()));
            m_printEnumerators.Add(new Pair<string, IEnumerator<Metafile>>(Strings.Print_ModCons, PrintBitmaps<IModuleInstanceObject, ComposerNode>()));
        }

        protected override void OnEndPrint(PrintEventArgs e)
        {
            base.OnEndPrint(e);
        }

        /// <summary>
        /// Sucht alle TreeNodes, die von einem Bestimmten Objekt-Typen abstammen
        /// </summary>
        /// <typeparam name="T">Objekt-Typ</typeparam>
        /// <param name="nodes">Suchmenge</param>
        /// <param name="typeNodes">Liste der passenden TreeNodes</param>
        private void GetNodesOfType<T>(IEnumerable<ITreeTableNode> nodes, IList<TreeNode> typeNodes)
        {
            // Depth-first: every node's children are searched whether or not the node itself
            // matched, so matching descendants of a match are collected too, in tree order.
            foreach (ITreeTableNode nd in nodes)
            {
                if (nd is TreeNode)
                {
                    TreeNode ndObj = (TreeNode)nd;
                    if (typeof(T).IsAssignableFrom(ndObj.ObjectType))
                    {
                        typeNodes.Add(ndObj);
                    }
                }
                GetNodesOfType<T>(GetChildren(nd), typeNodes);
            }
        }

        /// <summary>
        /// Gibt alle Kind-Knoten eines Knotens wieder
        /// </summary>
        /// <param name="nd">Der Vater-Knoten</param>
        /// <returns>Alle Kind-Knoten</returns>
        private IEnumerable<ITreeTableNode> GetChildren(ITreeTableNode nd)
        {
            // Children are produced lazily by index, so ChildCount is read again on each step.
            for (int i = 0; i < nd.ChildCount; i++)
            {
                yield return nd.GetChild(i);
            }
        }

        /// <summary>
        /// Sucht alle verbundenen Elemente/Composer-Nodes zu der Menge (inkl. aller Kind-Knoten)
        /// </summary>
        /// <typeparam name="T">Type der zu verbindenden Objekte</typeparam>
        /// <param name="nodes">Quellmenge</param>
        /// <param name="elements">Alle zu Druck-Hinzufügenden ObjektNodes setzen sich aus diesem Parameter und dem Rueckgabewert zusammen</param>
        /// <param name="modules">Alle zu Druck-Hinzufügenden Module</param>
        /// <param name="allreadyConnected">gerade im Druck liegende Module</param>
        private void GetAllConnectedNodes<T>(IEnumerable<ITreeTableNode> nodes, IList<TreeNode> elements, IDictionary<TreeNode, IList<ComposerNode>> modules, IList<TreeNode> allreadyConnected)
        {
            foreach (ITreeTableNode nd in nodes)
            {
                // Only nodes of class T are handled, and recursion continues only below such
                // nodes, so a child of a non-T node is never reached.
                if (nd is T)
                {
                    // The composer link is tried first and the config link only when it is null;
                    // the result counts only if it is a ComposerNode with a module instance above
                    // it.
                    TreeNode ndcomp = m_Connections.GetLinkedComposerNode((TreeNode)nd);
                    if (ndcomp == null)
                    {
                        ndcomp = m_Connections.GetLinkedConfigNode((TreeNode)nd);
                    }
                    if (ndcomp is ComposerNode)
                    {
                        TreeNode modulenode = GetModuleInstanceParent(ndcomp);
                        // Module instances that already got a picture of their own in this
                        // sequence are skipped, so a link between two module instances appears
                        // only in the picture printed first.
                        if (modulenode != null && !allreadyConnected.Contains(modulenode))
                        {
                            IList<ComposerNode> connectedModuleNodes;
                            // The port list of a module is created on first sight; element and
                            // port are added together, so the total of all port lists equals
                            // elements.Count.
                            if (!modules.TryGetValue(modulenode, out connectedModuleNodes))
                            {
                                connectedModuleNodes = new List<ComposerNode>();
                                modules[modulenode] = connectedModuleNodes;
                            }
                            connectedModuleNodes.Add((ComposerNode)ndcomp);
                            elements.Add((TreeNode)nd);
                        }

                    }
                    GetAllConnectedNodes<T>(GetChildren(nd), elements, modules, allreadyConnected);
                }
            }
        }

        /// <summary>
        /// holt den ModuleInstance-Eltern-Knoten von nd
        /// </summary>
        /// <param name="nd">Der Startknoten</param>
        /// <returns>Der ModuleInstance-ELtern-Knoten</returns>
        private TreeNode GetModuleInstanceParent(ITreeTableNode nd)
        {
            // The start node itself is checked first, then each ancestor; null when no module
            // instance lies above it.
            while (nd != null)
            {
                if (nd is TreeNode && typeof(IModuleInstanceObject).IsAssignableFrom(((TreeNode)nd).ObjectType))
                {
                    return (TreeNode)nd;
                }
                nd = nd.Parent;
            }
            return null;
        }

        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            base.OnPrintPage(e);
            // Same unit as the metafiles and m_content, so page positions need no conversion.
            e.Graphics.PageUnit = GraphicsUnit.Millimeter;
            e.Graphics.PageScale = 0.1f;

            //erstes Bild zum letzten gedruckten Bild holen.
            while (m_curPrintEnumerator == null)
            {
                //falls das erste existiert: drucken, ansonsten alle Bilder gedruckt.
                if (m_printEnumerators.Count == 0)
                {
                    //alle objekt gedruckt
                    e.HasMorePages = false;
                    return;
                }
                // The next section is removed from the queue at once, so an empty section is
                // skipped for good.
                Pair<string, IEnumerator<Metafile>> enumer = Fun.First(m_printEnumerators);
                m_printEnumerators.Remove(enumer);
                m_curPrintEnumerator = enumer.second;
                //falls das erste leer ist, erstes Bild suchen.
                if (m_curPrintEnumerator == null || (m_curPrintEnumerator.Current == null && !m_curPrintEnumerator.MoveNext()))
                {
                    // Current is already set when this sequence was advanced at the end of the
                    // previous section to test for more pages, so MoveNext runs here only on a
                    // fresh sequence whose Current is still null; an empty sequence is dropped and
                    // the next one tried.
                    m_curPrintEnumerator = null;
                    continue;
                }
                else
                {
                    // A new section begins at the top of the content area with its title.
                    m_curPrintHeight = 0;
                    using (Font titleFont = new Font(FontFamily.GenericSansSerif, TITLE_FONT_SIZE))
                    {
                        //Titel drucken
                        e.Graphics.DrawString(enumer.first, titleFont, Brushes.Black, new Point(m_content.Left, m_content.Top + (int)m_curPrintHeight));
                        // Title height plus gap: 20 / 2 * 10 + 50 = 150, so the first picture
                        // starts 15 mm below the content top.
                        m_curPrintHeight += TITLE_FONT_SIZE / 2 * 10 + STD_DIST_IMG;
                    }
                    m_curImageHeight = 0;
                }
            }

            Metafile @image = null;

            @image = m_curPrintEnumerator.Current;
            // Pixel height over dots per inch gives inches, times 254 gives tenths of a
            // millimetre; e.g. 600 px at 300 dpi is 508.
            float @imageHeight = @image.Height / @image.VerticalResolution * 254f;

            // The slice to print is the smaller of the room left on the page and the unprinted
            // rest of the picture.
            float heightLeft = Math.Min(m_content.Height - m_curPrintHeight, @imageHeight - m_curImageHeight);
            float widthLeft = m_content.Width;


            //solange bis m_content.Height gefüllt ist.
            while (m_curPrintHeight < m_content.Height)
            {
                // The clip limits drawing to the slice so a picture taller than the room does not
                // spill past the content bottom.
                Rectangle r = new Rectangle(m_content.Left, (int)(m_content.Top + m_curPrintHeight), (int)widthLeft, (int)heightLeft);
                e.Graphics.SetClip(r, System.Drawing.Drawing2D.CombineMode.Replace);
                // At the top of a page the picture is drawn shifted up by the part already
                // printed, so the clip shows the next slice; e.g. content height 2500, picture
                // 3000 after a 150 title: page one shows 2350, page two draws at Top - 2350 with a
                // 650 slice.
                e.Graphics.DrawImage(@image, m_content.Left, m_content.Top + (m_curPrintHeight == 0 ? -m_curImageHeight : m_curPrintHeight));

                // When the slice was limited by the page, this brings m_curPrintHeight to the
                // content height and ends the loop.
                m_curPrintHeight += heightLeft;
                m_curImageHeight += heightLeft;

                //ganzes Bild gedruckt
                if (m_curImageHeight >= @imageHeight)
                {
                    // Advancing resumes PrintBitmaps, which disposes the picture just drawn and
                    // deletes its file, so @image is only reassigned after this call, never used
                    // again.
                    if (!m_curPrintEnumerator.MoveNext())
                    {
                        m_curPrintEnumerator = null;
                        if (m_printEnumerators.Count > 0)
                        {
                            // The next section's sequence is advanced here to learn whether it
                            // holds a picture; when it does, that section starts on a new page and
                            // the loop at the top uses this already set Current instead of
                            // advancing again.
                            if (Fun.First(m_printEnumerators).second.MoveNext())
                            {
                                e.HasMorePages = true;
                                return;
                            }
                        }
                        else
                        {
                            // Last section done: no more pages.
                            e.HasMorePages = false;
                        }
                        return;
                    }

                    @image = m_curPrintEnumerator.Current;
                    @imageHeight = @image.Height / @image.VerticalResolution * 254f;
                    m_curImageHeight = 0;

                    // The next picture of the same section follows after a gap; if the gap reaches
                    // the content bottom the loop ends and the picture starts at the top of the
                    // next page.
                    m_curPrintHeight += STD_DIST_IMG;
                    heightLeft = Math.Min(m_content.Height - m_curPrintHeight, @imageHeight - m_curImageHeight);
                }
            }

            // The page is full: the next call continues the same picture from m_curImageHeight at
            // the top of a fresh page.
            m_curPrintHeight = 0;
            e.HasMorePages = true;
        }


        /// <summary>
        /// T selects the objects to picture, R the child node class that carries the links; one
        /// metafile is yielded per object that has at least one linked module port.
        /// </summary>
        private IEnumerator<Metafile> PrintBitmaps<T, R>()
        {
            IList<TreeNode> ndObjs = new List<TreeNode>();

            // The view nodes of both trees are mapped to their model nodes before the type search.
            GetNodesOfType<T>(Fun.Map(nf<T, R>, Fun.Join(m_ttvDevices.Nodes, m_ttvComposer.Nodes)), ndObjs);
            IList<TreeNode> allreadyConnected = new List<TreeNode>();
            foreach (TreeNode ndObj in ndObjs)
            {
                IList<TreeNode> elements = new List<TreeNode>();
                IDictionary<TreeNode, IList<ComposerNode>> modules = new Dictionary<TreeNode, IList<ComposerNode>>();
                // Only the object's children are searched, so links on the object node itself are
                // not included.
                GetAllConnectedNodes<R>(GetChildren(ndObj), elements, modules, allreadyConnected);
                //falls vorhanden
                if (modules.Keys.Count > 0)
                {
                    //Bitmap erstellen
                    Pair<string, Metafile> mfPair = GetObjPrint(ndObj, elements, modules);
                    // Recorded after its picture is built, so later objects leave out links to
                    // this module instance.
                    allreadyConnected.Add(ndObj);
                    if (mfPair.second != null)
                    {
                        // The code after yield runs only when the consumer advances again, which
                        // keeps the metafile and its file alive while OnPrintPage draws it across
                        // pages.
                        yield return mfPair.second;
                        mfPair.second.Dispose();
                        System.IO.File.Delete(mfPair.first);
                    }
                }
            }
        }

        /// <summary>
        /// Lays out the object box on the right and the linked module boxes stacked on the left,
        /// draws arrows between linked ports and elements, and records it all into an EMF in a
        /// temporary file whose name is returned with the metafile.
        /// </summary>
        private Pair<string, Metafile> GetObjPrint(TreeNode ndObj, IList<TreeNode> elements, IDictionary<TreeNode, IList<ComposerNode>> modules)
        {
            string fileName = string.Empty;
            Metafile mf = null;

            using (Font font = new Font(FontFamily.GenericSansSerif, STD_FONT_SIZE))
            {
                //Größen bestimmen
                float width = m_content.Width / 5;
                SizeF ndNameSize = MeasureObjektName(ndObj, font, (int)(width * 2 - STD_DIST * 2));
                // Object box height: name margins 10 + name height + 40 + 70 per element; e.g. a
                // name 40 high with 3 elements gives 10 + 40 + 40 + 210 = 300.
                int height1 = STD_DIST_STR * 2 + (int)ndNameSize.Height + STD_DIST * 2 + elements.Count * (STD_ELEM + STD_DIST);
                int height2 = 0;
                foreach (ObjectNode nd in modules.Keys)
                {
                    SizeF nd2NameSize = MeasureObjektName(nd, font, (int)(width * 2 - STD_DIST * 2));
                    // Each module adds its box height plus a 40 gap below it, matching the y step
                    // in the drawing loop.
                    height2 += STD_DIST_STR * 2 + (int)nd2NameSize.Height + STD_DIST * 4 + modules[nd].Count * (STD_ELEM + STD_DIST);
                }

                //wenn nichts zum verbinden
                int height = (int)(Math.Max(height1, height2));
                // A height of exactly STD_DIST * 2 + STD_ELEM (90) returns a pair of nulls, and
                // PrintBitmaps then yields nothing for this object.
                if (height == STD_DIST * 2 + STD_ELEM)
                {
                    return new Pair<string, Metafile>(null, null);
                }

                // GdiCompatible frame units are hundredths of a millimetre, so the
                // tenth-millimetre sizes are multiplied by 10.
                Rectangle rect = new Rectangle(0, 0, m_content.Width * 10, height * 10);
                // The printer measurement surface is the reference device; its handle is released
                // right after the metafile is created because m_MGraphics is used again for
                // measuring text.
                IntPtr c = m_MGraphics.GetHdc();
                
                fileName = GetTempEmfFileName();
                mf = new Metafile(fileName, c, rect, MetafileFrameUnit.GdiCompatible, EmfType.EmfOnly);
                m_MGraphics.ReleaseHdc(c);

                using (Graphics g = Graphics.FromImage(mf))
                {
                    g.PageUnit = GraphicsUnit.Millimeter;
                    g.PageScale = 0.1f;
                    //Bild erstellen.
                    using (Pen pen = new Pen(Brushes.Black, STD_LINE_WIDTH))
                    using (Pen arrow1 = new Pen(Brushes.Red, CON_LINE_WIDTH))
                    using (Pen arrow2 = new Pen(Brushes.Green, CON_LINE_WIDTH))
                    using (Pen arrow3 = new Pen(Brushes.Black, CON_LINE_WIDTH))
                    {
                        // Red and green pens get round anchor caps at both ends; the black
                        // connection pen keeps the default flat caps.
                        arrow1.StartCap = System.Drawing.Drawing2D.LineCap.RoundAnchor;
                        arrow1.EndCap = System.Drawing.Drawing2D.LineCap.RoundAnchor;

                        arrow2.StartCap = System.Drawing.Drawing2D.LineCap.RoundAnchor;
                        arrow2.EndCap = System.Drawing.Drawing2D.LineCap.RoundAnchor;

                        ndNameSize = MeasureObjektName(ndObj, font, (int)(width * 2 - STD_DIST * 2));
                        g.DrawRectangle(pen, 3 * width, 0, width * 2, height1);
                        RectangleF area = new RectangleF(3 * width, STD_DIST_STR, ndNameSize.Width, ndNameSize.Height);
                        g.DrawString(ObjectName(ndObj), font, Brushes.Black, area);
                        // x is the running vertical position inside the object box, starting below
                        // its name.
                        int x = (int)ndNameSize.Height + STD_DIST;
                        IDictionary<TreeNode, Point> allNodes = new Dictionary<TreeNode, Point>();
                        foreach (TreeNode el in elements)
                        {
                            g.DrawRectangle(pen, 3 * width + STD_DIST, x, width * 2 - STD_DIST * 2, STD_ELEM);
                            if (el is DataElementNode)
                            {
                                //nicht zu lang
                                g.DrawString(FitString((el as DataElementNode).DataElement.VisibleName + " (" + (el as DataElementNode).DataElement.Identifier + ")", font, width * 2 - STD_DIST * 2), font, Brushes.Black, ((3 * width) + STD_DIST), x + STD_DIST_STR);
                            }
                            else if (el is ComposerNode)
                            {
                                g.DrawString(FitString((el as ComposerNode).IoDecl.DisplayName, font, width * 2 - STD_DIST * 2), font, Brushes.Black, ((3 * width) + STD_DIST), x + STD_DIST_STR);
                            }
                            // Arrow anchor: left edge of the element box at its vertical middle.
                            allNodes[el] = new Point((int)((3 * width) + STD_DIST), x + STD_ELEM / 2);
                            x += STD_ELEM + STD_DIST;
                        }

                        int y = 0;
                        foreach (TreeNode nd in modules.Keys)
                        {
                            SizeF nd2size = MeasureObjektName(nd, font, (int)(width * 2 - STD_DIST * 2));
                            int moduleHeight = STD_DIST_STR * 2 + (int)nd2size.Height + STD_DIST * 2 + modules[nd].Count * (STD_ELEM + STD_DIST);
                            g.DrawRectangle(pen, 0, y, width * 2, moduleHeight);
                            RectangleF moduleNameArea = new RectangleF(0, STD_DIST_STR + y, nd2size.Width, nd2size.Height);
                            g.DrawString(ObjectName(nd), font, Brushes.Black, moduleNameArea);
                            // x restarts below each module's name, relative to the module box top
                            // y.
                            x = (int)nd2size.Height + STD_DIST;

                            IDictionary<ComposerNode, Point> cn = new Dictionary<ComposerNode, Point>();

                            foreach (ComposerNode n in modules[nd])
                            {
                                g.DrawRectangle(pen, STD_DIST, y + x, width * 2 - STD_DIST * 2, STD_ELEM);

                                //nicht zu lang
                                g.DrawString(FitString(n.IoDecl.DisplayName, font, width * 2 - STD_DIST * 2), font, Brushes.Black, STD_DIST, y + x + STD_DIST_STR);
                                // Port anchor: right edge of the port box at its vertical middle,
                                // facing the object box.
                                cn[n] = new Point(STD_DIST + (int)((width) * 2) - STD_DIST * 2, y + x + STD_ELEM / 2);
                                // Here the config link is tried first, the reverse of
                                // GetAllConnectedNodes; an arrow is drawn only when the linked
                                // node is one of this picture's elements.
                                TreeNode node = m_Connections.GetLinkedConfigNode(n);
                                if (node == null)
                                {
                                    node = m_Connections.GetLinkedComposerNode(n);
                                }

                                Point p;
                                if (node != null && allNodes.TryGetValue(node, out p))
                                {
                                    if (node is DataElementNode)
                                    {
                                        // Data element links: inputs get a green arrow from
                                        // element to port, outputs a red arrow from port to
                                        // element.
                                        if (n.IsInput)
                                        {
                                            ConnectElem(g, arrow2, p, cn[n]);
                                        }
                                        else if (n.IsOutput)
                                        {
                                            ConnectElem(g, arrow1, cn[n], p);
                                        }
                                    }
                                    else if (node is ComposerNode)
                                    {
                                        // Composer-to-composer links: black line with a red start
                                        // arrow and a green end arrow, pointing toward the port
                                        // for inputs and toward the element for outputs.
                                        if (n.IsInput)
                                        {
                                            ConnectElem(g, arrow3, arrow1, arrow2, p, cn[n]);
                                        }
                                        else if (n.IsOutput)
                                        {
                                            ConnectElem(g, arrow3, arrow1, arrow2, cn[n], p);
                                        }
                                    }
                                }
                                x += STD_ELEM + STD_DIST;
                            }
                            // The next module box starts 2 * STD_DIST below the previous one.
                            y += moduleHeight + 2 * STD_DIST;
                        }
                    }
                }
            }
            // With a non-null result the caller owns both the metafile and its temporary file.
            return new Pair<string, Metafile>(fileName, mf);
        }

        /// <summary>
        /// Measures how many characters fit in one line of the given width; when not all fit, the
        /// text is cut so that it plus "..." keeps to that count.
        /// </summary>
        private string FitString(string str, Font font, float width)
        {
            int chars, lines;
            m_MGraphics.MeasureString(str, font, new SizeF(width, font.Height), StringFormat.GenericDefault, out chars, out lines);
            if (chars < str.Length)
            {
                return str.Substring(0, chars - 3) + "...";
            }
            return str;
        }

        /// <summary>
        /// Device objects show their OrgName, module instances their instance path, any other
        /// object its object path.
        /// </summary>
        private string ObjectName(TreeNode nd)
        {
            if (typeof(IDeviceObject).IsAssignableFrom(nd.ObjectType))
            {
                return nd.OrgName;
            }
            else if (typeof(IModuleInstanceObject).IsAssignableFrom(nd.ObjectType))
            {
                return GenH.GetInstancePath(OH.Resolve<IModuleInstance>(nd.ProjectHandle, nd.ObjectGuid)).ToString();
            }
            return OH.GetObjPath(nd.ProjectHandle, nd.ObjectGuid);
        }

        /// <summary>
        /// Size of the name wrapped at the given width, in the measurement units of m_MGraphics.
        /// </summary>
        private SizeF MeasureObjektName(TreeNode nd, Font font, int width)
        {
            string name = ObjectName(nd);

            return m_MGraphics.MeasureString(name, font, width, StringFormat.GenericDefault);
        }

        /// <summary>
        /// Single-pen variant: the line and both arrowheads share one pen.
        /// </summary>
        private void ConnectElem(Graphics g, Pen p, Point from, Point to)
        {
            ConnectElem(g, p, p, p, from, to);
        }

        private void ConnectElem(Graphics g, Pen p, Pen arrowFrom, Pen arrowTo, Point from, Point to)
        {
            // Direction decides whether offsets are added or subtracted, so the same code draws
            // right-to-left links.
            bool isLeftToRight = from.X < to.X;
            // Arrow size from box height: (int)(50 / 1.5) = 33; the coloured segments start 16
            // inside each triangle and end 66 from each end point, where the middle line in pen p
            // takes over.
            int arrowHeight = (int)(STD_ELEM / 1.5f);
            int arrowWidth = arrowHeight / 2;

            //erster Arrow
            DrawArrowFromPoint(g, arrowFrom.Brush, from, arrowHeight, arrowHeight, isLeftToRight);
            //erster Arrow zum bindepunkt
            g.DrawLine(p, new Point(isLeftToRight ? from.X + 2 * arrowHeight : from.X - 2 * arrowHeight, from.Y), new Point(isLeftToRight ? to.X - 2 * arrowHeight : to.X + 2 * arrowHeight, to.Y));
            //erste Arrow von der Spieze aus ziehen
            g.DrawLine(arrowFrom, new Point(isLeftToRight ? from.X + arrowWidth : from.X - arrowWidth, from.Y), new Point(isLeftToRight ? from.X + 2 * arrowHeight : from.X - 2 * arrowHeight, from.Y));
            //zweite Arrow von der Spitze ziehen
            g.DrawLine(arrowTo, new Point(isLeftToRight ? to.X - 2 * arrowHeight : to.X + 2 * arrowHeight, to.Y), new Point(isLeftToRight ? to.X - arrowWidth : to.X + arrowWidth, to.Y));
            //2. Arrow
            DrawArrowFromPoint(g, arrowTo.Brush, new Point(isLeftToRight ? to.X - arrowHeight : to.X + arrowHeight, to.Y), arrowHeight, arrowHeight, isLeftToRight);
        }

        /// <summary>
        /// Fills a triangle whose vertical base of the given height is centred on p and whose tip
        /// lies width units to the right, or to the left when bRight is false.
        /// </summary>
        private static void DrawArrowFromPoint(Graphics g, Brush b, Point p, int height, int width, bool bRight)
        {
            int halfHeight = height / 2;
            g.FillPolygon(b, new Point[]{
                new Point(p.X, p.Y - halfHeight),
                new Point(p.X, p.Y + halfHeight),
                new Point(bRight ? p.X + width : p.X - width, p.Y)
            });
        }

        protected override void OnQueryPageSettings(QueryPageSettingsEventArgs e)
        {
            base.OnQueryPageSettings(e);
        }

        /// <summary>
        /// Uses the engine's temporary file service when the engine implements IEngine8; otherwise
        /// returns a GUID-named file in a shared folder under the system temp path.
        /// </summary>
        public static string GetTempEmfFileName()
        {
            if (SystemInstances.Engine is IEngine8)
            {
                //Temporary Files
                return ((IEngine8)SystemInstances.Engine).TemporaryFileService.GetTempFile("PrintEngine", "emf");
            }
            else
            {
                // The folder is resolved and created only on the first call of the process.
                if (s_tempDir == null)
                {
                    s_tempDir = System.IO.Path.GetTempPath();
                    s_tempDir = System.IO.Path.Combine(s_tempDir, "__ap_print__");
                    if (!System.IO.Directory.Exists(s_tempDir))
                    {
                        System.IO.Directory.CreateDirectory(s_tempDir);
                    }
                }
                return System.IO.Path.Combine(s_tempDir, Guid.NewGuid().ToString() + ".emf");
            }
        }

        /// <summary>
        /// Maps a view node to the model node its view holds for it, so the type searches run on
        /// the model tree.
        /// </summary>
        private static ITreeTableNode nf<T, R>(TreeTableViewNode ndview)
        {
            return ndview.View.GetModelNode(ndview);
        }
    }
}
