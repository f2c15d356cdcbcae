/*
 * Paints a visualization's elements offline onto a GDI+ Graphics for an editor view, and converts
 * coordinates through one shared transformation helper. Paint2 fills the background, draws an
 * optional background bitmap, shades the area outside the target display size, dots a grid, and
 * then paints each element. Each element's paint command stream is built once and kept in a
 * per-element cache until it is invalidated. Elements whose type is not installed, or whose
 * painting throws, get a fixed bitmap drawn over their rectangle instead. DetermineParentObject
 * must run after ProjectHandle and ObjectGuid are set, because it fills the handle that the lazily
 * built paint helper and TopLevelProjectHandle read.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Reflection;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Devices;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.VisualPaintCommands;
using PELTELOR.ElreVia.VisualStyles;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// Summary description for OfflineRenderer.
    /// </summary>
    [TypeGuid("{B383568C-993A-4E2E-9E63-DE47EB704BE9}")]
    [StorageVersion("3.3.0.0")]
    public class OfflineRenderer : BaseRenderer, IOfflineEditorRenderer2, IOfflineEditorRenderer, ITransformingRenderer
    {

        #region Implementation of ITransformingRenderer
        /// <summary>
        /// Transform a rectangle from visualization client coordinates to OfflineRenderer coordinates.
        /// </summary>
        /// <param name="rectOrg">The rectangle in visualization client coordinates.</param>
        /// <returns>The rectangle in OfflineRenderer coordinates.</returns>
        public Rectangle TransformRectangle(Rectangle rectOrg)
        {
            // Delegates to the shared _transformation. PaintBackgroundBitmap and
            // CreateInvalidElement read their scale factors from the same helper, so all drawing
            // uses one scale.
            return _transformation.TransformRectangle(rectOrg);
        }
        /// <summary>
        /// Transform an array of points from visualization client coordinates to OfflineRenderer coordinates.
        /// </summary>
        /// <param name="pointsOrg">The points in visualization client coordinates.</param>
        /// <returns>The points in OfflineRenderer coordinates.</returns>
        public Point[] TransformPoints(Point[] pointsOrg)
        {
            // The same helper converts whole point arrays, so polygon coordinates stay consistent
            // with the rectangles from TransformRectangle.
            return _transformation.TransformPoints(pointsOrg);
        }
        /// <summary>
        /// Transform a integer value from visualization client coordinates to OfflineRenderer coordinates.
        /// </summary>
        /// <param name="iOrg">The value in visualization client coordinates.</param>
        /// <returns>The value in OfflineRenderer coordinates.</returns>
        public int TransformInt(int iOrg)
        {
            // Scalar lengths such as line widths go through the same helper as rectangles and
            // points.
            return _transformation.TransformInt(iOrg);
        }
        /// <summary>
        /// Transform a double value from visualization client coordinates to OfflineRenderer coordinates (->Multiplication).
        /// </summary>
        /// <param name="dOrg">The value in visualization client coordinates</param>
        /// <returns>The value in OfflineRenderer coordinates.</returns>
        public double TransformDouble(double dOrg)
        {
            // Unlike TransformInt, this keeps the fractional part of the scaled value.
            return _transformation.TransformDouble(dOrg);
        }
        /// <summary>
        /// Returns the object's guid of a parent visualization
        /// </summary>
        public Guid RootVisuParentObjectGuid
        {
            // Guid.Empty until DetermineParentObject has read the parent from the object's stub.
            get { return _parentGuid; }
        }
        #endregion

        #region Implementation of IEditorRenderer
        /// <summary>
        /// Clear a given rectangle to clear background color
        /// </summary>
        /// <param name="rect">The rectangle to clear.</param>
        public override void ClearToBackground(Rectangle rect)
        {
            Debug.Assert(false, "TODO");
        }

        /// <summary>
        /// Not implemented
        /// </summary>
        /// <param name="rect">Not implemented.</param>
        public override void AddInvalidRect(Rectangle rect)
        {
            Debug.Assert(false, "TODO");
        }

        /// <summary>
        /// Not implemented
        /// </summary>
        /// <param name="rect">Not implemented.</param>
        public override void UnClipRect(Rectangle rect)
        {
            Debug.Assert(false, "TODO");
        }

        /// <summary>
        /// Not implemented
        /// </summary>
        /// <param name="rect">Not implemented</param>
        public override void ClipRect(Rectangle rect)
        {
            Debug.Assert(false, "TODO");
        }
        #endregion

        #region Implementation of IOfflinePainter

        /// <summary>
        /// Pads the list to a multiple of four and then appends the value low byte first. For
        /// example, a 5-byte list gets 3 zero bytes, and 0x11223344 is then appended as 44 33 22
        /// 11, giving 12 bytes.
        /// </summary>
        void WriteDWord(List<byte> cmd, uint val)
        {
            Align(cmd, 4);
            cmd.Add(( byte )(val & 0x000000ff));
            cmd.Add(( byte )(( val & 0x0000ff00 ) >> 8 ));
            cmd.Add(( byte )(( val & 0x00ff0000 ) >> 16 ));
            cmd.Add(( byte )(( val & 0xff000000 ) >> 24 ));
        }
        /// <summary>
        /// Pads to an even length and then appends the low byte first. For example, a 3-byte list
        /// gets one zero byte, and 0xABCD is appended as CD AB.
        /// </summary>
        void WriteWord(List<byte> cmd, ushort val)
        {
            Align(cmd, 2);
            cmd.Add( ( byte )( val & 0x00ff ) );
            cmd.Add( ( byte )( ( val & 0xff00 ) >> 8 ) );
        }


        void Align(List<byte> cmd, int alignBase)
        {
            // Padding is alignBase minus the remainder, or zero when the list is already aligned.
            // For example, with Count 6 and alignBase 4 the remainder is 2, so 2 zero bytes are
            // added.
            int padding = cmd.Count % alignBase != 0 ? alignBase - (cmd.Count % alignBase) : 0; //0, 1, 2, 3
            for(int i = 0; i < padding; i++)
                cmd.Add(0);
        }

        /// <summary>
        /// Paints the background bitmap with the given id.
        /// </summary>
        /// <param name="g"></param>
        /// <param name="stBitmapId"></param>
        public void PaintBackgroundBitmap(Graphics g, string stBitmapId)
        {
            // A null or empty id draws nothing.
            if (stBitmapId != null && stBitmapId.Length > 0)
            {
                // The plug-in cache is expected to list exactly one factory type for this
                // interface. The first guid is instantiated and cast to the paint command factory
                // interface.
                Guid[] guids = ComponentManager.Singleton.PlugInCache.GetTypes(typeof(IOfflinePaintCommandFactoryEx2).FullName, null);
                Debug.Assert(guids.Length == 1);
                IVisualPaintCommandFactoryEx2 commandFactory = (IVisualPaintCommandFactoryEx2)ComponentManager.Singleton.CreateInstance(guids[0]);
                IVisualPaintCommand [] pccmds = new IVisualPaintCommand[1];
                Rectangle rect = new Rectangle(0, 0, 0, 0);
                // The bitmap is placed at the origin with its native size, or Size.Empty when
                // GetImageSize cannot find the image.
                rect.Size = GetImageSize(stBitmapId);
                // Scale factors are passed as raw BitConverter bytes, which follow the machine's
                // byte order. The draw command can then scale the bitmap like the rest of the
                // drawing.
                byte [] bBackHSF = BitConverter.GetBytes(_transformation.HorizontalScaleFactor);
                byte [] bBackVSF = BitConverter.GetBytes(_transformation.VerticalScaleFactor);
                const uint nDrawBitmapDefaultOpt = 4;
                pccmds[0] = commandFactory.CreateDrawBitmap(stBitmapId, rect, nDrawBitmapDefaultOpt, /*unused*/0, bBackHSF, bBackVSF);
                // Runs at once against g, with this renderer passed as the transforming renderer.
                pccmds[0].Execute(g, this);
            }
        }

        /// <summary>
        /// Builds a one-command stream that draws a fixed bitmap id over the element's rectangle,
        /// with the transparent option and the current scale factors. DrawVisualElement returns it
        /// when the element cannot be painted, and PaintElements caches it like any other stream.
        /// </summary>
        IOfflinePaintCommandStream CreateInvalidElement(IVisualElem elem)
        {
            Debug.Assert(elem != null, "elem != null");
            Rectangle rect = new Rectangle(0, 0, 0, 0);
            elem.GetRect(ref rect, true, true);
            Guid bitmapId = new Guid("{C14F2200-4A8E-4520-8730-3505CF19C4A6}");
            VisualPaintCommands.IVisualPaintCommand[] pccmds = new VisualPaintCommands.IVisualPaintCommand[1];
            Guid[] guids = ComponentManager.Singleton.PlugInCache.GetTypes(typeof(IOfflinePaintCommandFactoryEx2).FullName, null);
            Debug.Assert(guids.Length == 1);
            VisualPaintCommands.IVisualPaintCommandFactoryEx2 commandFactory = (IVisualPaintCommandFactoryEx2)ComponentManager.Singleton.CreateInstance(guids[0]);
            // Guid.ToString() gives the hyphenated form without braces, and that text is used as
            // the image id.
            string strInvalidElement = bitmapId.ToString();
            byte [] bHSF = BitConverter.GetBytes(_transformation.HorizontalScaleFactor);
            byte [] bVSF = BitConverter.GetBytes(_transformation.VerticalScaleFactor);
            const uint nTransparent = 1;
            pccmds[0] = commandFactory.CreateDrawBitmap(strInvalidElement, rect, nTransparent  /*opt*/, 0/*unused*/, bHSF, bVSF);

            return new OfflinePaintCommandStream(pccmds);
        }

        /// <summary>
        /// A new image pool searcher is created per call and initialised with this renderer's
        /// project handle and ObjectGuid. Size.Empty is returned for a null or empty id, when no
        /// pool holds the id, or when the pool gives no image.
        /// </summary>
        Size GetImageSize(string stId)
        {
            if (stId != null && stId.Length > 0)
            {
                PELTELOR.ElreVia.ImagePool.IImagePoolSearcher searcher = (PELTELOR.ElreVia.ImagePool.IImagePoolSearcher)ComponentManager.Singleton.CreateInstance(PELTELOR.ElreVia.VisualEditor.Guids.ImagePoolSearcher);
                searcher.Initialize(ProjectHandle, this.ObjectGuid, false);
                PELTELOR.ElreVia.ImagePool.IImagePoolObject iPool = searcher.SearchForImagePool(stId);
                if (iPool != null)
                {
                    Image image = iPool.GetImageFromID(stId);
                    if (image != null)
                        return image.Size;
                }
            }

            return Size.Empty;
        }

        /// <summary>
        /// Returns Color.Empty when there is no derived style, no background colour entry, or an
        /// entry that is not of colour type. Callers read Color.Empty as "no style colour".
        /// </summary>
        Color GetBackgroundColorStyleEntry()
        {
            IVisualizationStyle visuStyle = Utilities.DeriveStyleCached(ProjectHandle, ObjectGuid);
            IVisualizationStyleEntry visuSEntry = null;
            if (visuStyle != null)
                visuStyle.TryGetEntry("Visualization-Background-Color", out visuSEntry);

            if (visuSEntry != null && visuSEntry.Type == VisualizationStyleEntryType.Color)
                return (Color)visuSEntry.Value;

            return Color.Empty;
        }

        /// <summary>
        /// Paint method to call when repainting in "offline" mode
        /// This method is called by a Paint event and paints on the current "offline" device handle
        /// </summary>
        /// <param name="g">Graphics of Control/Window (target) for painting.</param>
        public override void Paint(Graphics g)
        {
            // A Paint event uses non-frame mode, so the cached style background colour is applied.
            Paint2(g, false);
        }
        /// <summary>
        /// Paint method for all components
        /// </summary>
        /// <param name="g">Graphics object</param>
        /// <param name="bFromFrame">Draw from TemplateTargetFrame</param>
        public void Paint2(Graphics g, bool bFromFrame)
        {
            // Nothing is painted until ElementsToPaint is set, even when an override object is
            // present.
            if (_elements == null)
                return;
            IVisualElemList painting = _elements;
            // When an override object is set, its element list replaces _elements for the whole
            // paint.
            if (_overridePaintObject != null)
                painting = _overridePaintObject.VisualElemList;
            // Background settings are available only when the list implements IVisualElemList3;
            // otherwise colour comes from the style alone.
            IVisualElemList3 paintingFilter = painting as IVisualElemList3;
            IBackgroundSettings backgSettings = paintingFilter != null ? paintingFilter.Background : null;
            Rectangle rect = Rectangle.Empty;

            // The style colour is resolved once and cached. The white fallback makes later paints
            // skip the lookup until InvalidatePaintCacheAndStyles resets the cache to Color.Empty.
            if ( _bgColorStyle == Color.Empty )
            {
                // Try to style background color
                _bgColorStyle = GetBackgroundColorStyleEntry();

                // If we could not get the color from style, default to white
                if ( _bgColorStyle == Color.Empty )
                {
                    _bgColorStyle = Color.White;
                }
            }

            Color styleVal = _bgColorStyle; 
            // In frame mode the style colour is suppressed, so a fill happens only when the
            // background settings enable a colour.
            if ( bFromFrame ) // Not for TemplateTargetFrame!
                styleVal = Color.Empty;

            // In non-frame mode styleVal holds the style colour or white after the step above, so
            // the fill normally runs.
            if ( (backgSettings != null && backgSettings.UseBackgroundColor) || styleVal != Color.Empty )
            {   // Background color
                // Clear client coordinates before transformation!
                if (_overridePaintObject != null)
                {
                    // With an override object, the fill covers that visualization's own size at
                    // the origin, transformed exactly. Otherwise it covers the visible clip bounds
                    // of g.
                    Rectangle curVisuRect = CalculateCurrentVisuRectangle();
                    rect = _transformation.TransformRectangleExact(curVisuRect);
                }
                else
                {
                    rect = Rectangle.Round(g.VisibleClipBounds);
                }

    
                Color color;

                // Colour precedence: first a recognised named colour whose canonical name has a
                // colour entry in the style. Next comes the ARGB integer from the settings. Last,
                // when settings do not enable a colour, the cached style colour or white.
                if ( backgSettings != null && backgSettings.UseBackgroundColor )
                {
                    IBackgroundSettings2 backgSettings2 = (backgSettings as IBackgroundSettings2);
                    
                    if ( backgSettings2 != null && backgSettings2.NamedBackgroundColor != null && NamedColorHelper.IsNamedColor( backgSettings2.NamedBackgroundColor ) )
                    {
                        IVisualizationStyle visuStyle = Utilities.DeriveStyleCached( ProjectHandle, ObjectGuid );
                        object namedBackgColor = backgSettings2.NamedBackgroundColor;
                        IVisualizationStyleEntry visuSEntry;

                        // The named colour is handled as an object array to build its canonical
                        // style entry name.
                        if ( visuStyle.TryGetEntry( NamedColorHelper.GetCanonicalName( (object[])namedBackgColor ), out visuSEntry ) &&
                             visuSEntry.Type == VisualizationStyleEntryType.Color )
                            color = (System.Drawing.Color)visuSEntry.Value;
                        else
                            color = Color.FromArgb(backgSettings.BackgroundColor);
                    }
                    else
                    {
                        color = Color.FromArgb(backgSettings.BackgroundColor);
                    }
                }
                else
                {
                    color = styleVal;
                }
                Brush brush = new SolidBrush(color);
                // The rectangle grows by one pixel each way so the fill reaches the right and
                // bottom edges. For example, bounds of 800x600 are filled as 801x601.
                rect.Width += 1;
                rect.Height += 1;
                g.FillRectangle(brush, rect);
            }

            // The bitmap is drawn after the colour fill, so it sits on top of it.
            if (backgSettings != null && backgSettings.UseBackgroundBitmap )
            {   // Background bitmap
                PaintBackgroundBitmap(g, backgSettings.BackgroundBitmapId);
            }

            // The target frame shading and the grid appear only in plain editor mode, not when
            // painting an override object. Elements are painted last so they lie above both.
            if ( _overridePaintObject == null )
            {
                rect = Rectangle.Round(g.VisibleClipBounds);
                PaintTargetSize(g, rect);
                PaintGrid(g, rect);
            }
            PaintElements(g, painting);
        }

        /// <summary>
        /// Returns true when the given visualization is the start visualization named stStartVisu,
        /// or is among the visualizations it references. Returns false when the start visualization
        /// cannot be found, or when the collector does not implement the reference searcher. The
        /// Ex2 searcher is preferred when present. A match does not end the loop, but once the
        /// result is true nothing resets it.
        /// </summary>
        bool IsInCallTreeOfStartVisu(IVisualObjectSearchAlgorithms2 searchHelper, string stStartVisu, int nProjectHandleVisuMan, Guid appGuid, Guid guidVisu, int nProjectHandleVisu)
        {
            int nStartProjectHandle = 0;
            Guid startVisuGuid = Guid.Empty;
            bool bIsInCallTreeOfStartVisu = false;
            if (searchHelper.FindVisualization(stStartVisu, nProjectHandleVisuMan, out nStartProjectHandle, out startVisuGuid))
            {
                if (startVisuGuid == guidVisu && nStartProjectHandle == nProjectHandleVisu)
                {
                    bIsInCallTreeOfStartVisu = true;
                }
                else
                {
                    IVisualizationCollector collector = (IVisualizationCollector)ComponentManager.Singleton.CreateInstance(Guids.VisualizationCollector);
                    if (collector is IVisualizationReferenceSearcher)
                    {
                        IVisualObjectId[] referenced = null;
                        if (collector is IVisualizationReferenceSearcher2)
                            referenced = ((IVisualizationReferenceSearcher2)collector).GetReferencedVisualizations(nProjectHandleVisuMan, appGuid, nStartProjectHandle, startVisuGuid, true);
                        else
                            referenced = ((IVisualizationReferenceSearcher)collector).GetReferencedVisualizations(nProjectHandleVisuMan, appGuid, nStartProjectHandle, startVisuGuid);
                        foreach (IVisualObjectId objId in referenced)
                        {
                            if (objId.VisualObject == guidVisu && objId.ProjectHandle == nProjectHandleVisu)
                            {
                                bIsInCallTreeOfStartVisu = true;
                            }
                        }
                    }
                }
            }

            return bIsInCallTreeOfStartVisu;
        }

        /// <summary>
        /// Computes the target display size once and caches it until InvalidateTargetDisplaySize is
        /// called. A custom visualization size wins. Otherwise the visualization manager's web,
        /// target and HMI client children are checked to see which one reaches this visualization
        /// from its start visualization. Preference is target, then HMI, then web; when none
        /// reaches it, the target size is used, which stays Size.Empty if there is no target child.
        /// </summary>
        Size CachedTargetDisplaySize()
        {
            if (_bDetermineTargetDisplaySize)
            {
                // The manager and its children are read from the primary project, while this
                // object itself is read from ProjectHandle.
                int topLevelProjectHandle = SystemInstances.Engine.Projects.PrimaryProject.Handle;
                int nProjHandle = ProjectHandle;
                Guid objGuid = this.ObjectGuid;

                // This early return leaves the flag set, so the next call tries again.
                if (!SystemInstances.ObjectMgr.ExistsObject(nProjHandle, objGuid) || Common.VisualProfileManager.ActiveProfile == null)
                    return Size.Empty;

                IMetaObject mo = SystemInstances.ObjectMgr.GetObjectToRead(nProjHandle, objGuid);
                Debug.Assert(mo != null, "mo != null");

                IVisualProperty2 vp2 = mo.GetProperty(Guids.VisualPropertyGuid) as IVisualProperty2;
                // Custom size mode caches vp2.Size and skips the manager search entirely.
                if (vp2 != null && vp2.VisuSizeMode == VisualVisuSizeMode.CustomSize)
                {
                    _targetDisplaySize = vp2.Size;
                    _bDetermineTargetDisplaySize = false;
                    return _targetDisplaySize;
                }

                IMetaObjectStub stub = SystemInstances.ObjectMgr.GetMetaObjectStub(nProjHandle, objGuid);
                Guid guidApp = stub.ParentObjectGuid;
                Guid guidVisuMan = Guid.Empty;
                // With a parent, the manager is found only when that parent is an application
                // object. Without a parent, a manager is used only when the project holds exactly
                // one.
                if (guidApp != Guid.Empty)
                {
                    IMetaObjectStub applicationStub = SystemInstances.ObjectMgr.GetMetaObjectStub(nProjHandle, guidApp);
                    if (typeof(IApplicationObject).IsAssignableFrom(applicationStub.ObjectType))
                        guidVisuMan = Utilities.FindVisualManager(nProjHandle, guidApp);
                }
                else
                {
                    ICollection<IMetaObjectStub> visuMans = Utilities.FindAllVisualizationManagers(nProjHandle);
                    if (visuMans.Count == 1)
                    {
                        foreach (IMetaObjectStub stubVisuMan in visuMans)
                            guidVisuMan = stubVisuMan.ObjectGuid;
                    }
                }

                IVisualObjectSearchAlgorithms2 searchAlgos = ComponentManager.Singleton.CreateInstance(Guids.VisualObjectSearchAlgorithms) as IVisualObjectSearchAlgorithms2;
                bool targetChildIsInCallTreeOfStartVisu = false;
                bool webChildIsInCallTreeOfStartVisu = false;
                bool hmiChildIsInCallTreeOfStartVisu = false;
                Size tsChTgtDispSize = Size.Empty;
                Size webChTgtDispSize = Size.Empty;
                Size hmiChTgtDispSize = Size.Empty;

                // When no manager is found, _targetDisplaySize keeps its previous value, initially
                // Size.Empty. The flag is still cleared below.
                if (guidVisuMan != Guid.Empty)
                {
                    IMetaObjectStub stubVisuMan = SystemInstances.ObjectMgr.GetMetaObjectStub(topLevelProjectHandle, guidVisuMan);
                    // When the manager has several children of one kind, the last one of that kind
                    // overwrites the earlier results.
                    foreach (Guid guidChild in stubVisuMan.SubObjectGuids)
                    {
                        IMetaObjectStub stubChild = SystemInstances.ObjectMgr.GetMetaObjectStub(topLevelProjectHandle, guidChild);
                        if (typeof(IWebVisualizationObject).IsAssignableFrom(stubChild.ObjectType))
                        {
                            IMetaObject moChild = SystemInstances.ObjectMgr.GetObjectToRead(topLevelProjectHandle, guidChild);
                             
                            Debug.Assert(moChild != null);
                            IWebVisualizationObject wvo = (IWebVisualizationObject)moChild.Object;
                            IWebVisualizationViewSettings wvovs = wvo.ViewSettings;

                            webChildIsInCallTreeOfStartVisu = IsInCallTreeOfStartVisu(searchAlgos, wvovs.StartVisu, stubVisuMan.ProjectHandle, stubVisuMan.ParentObjectGuid, objGuid, nProjHandle);
                            webChTgtDispSize = wvovs.ClientSize;
                        }
                        else if (typeof(ITargetVisualizationObject).IsAssignableFrom(stubChild.ObjectType))
                        {
                            IMetaObject moChild = SystemInstances.ObjectMgr.GetObjectToRead(topLevelProjectHandle, guidChild);
                            Debug.Assert(moChild != null);
                            ITargetVisualizationObject cvo = (ITargetVisualizationObject)moChild.Object;
                            ITargetVisualizationViewSettings cvovs = cvo.ViewSettings;
                            targetChildIsInCallTreeOfStartVisu = IsInCallTreeOfStartVisu(searchAlgos, cvovs.StartVisu, stubVisuMan.ProjectHandle, stubVisuMan.ParentObjectGuid, objGuid, nProjHandle);
                            tsChTgtDispSize = new VisualizationTargetsettings(moChild).TargetDisplaySize;
                            // The target device's display size from its settings is preferred. The
                            // client's configured view size is used when that is empty.
                            if (tsChTgtDispSize == Size.Empty)
                            {
                                tsChTgtDispSize = cvovs.ClientSize;
                            
                            }
                        }
                        else if (typeof(IHMIVisualizationObject).IsAssignableFrom(stubChild.ObjectType))
                        {
                            IMetaObject moChild = SystemInstances.ObjectMgr.GetObjectToRead(topLevelProjectHandle, guidChild);
                            Debug.Assert(moChild != null);
                            IHMIVisualizationObject hvo = (IHMIVisualizationObject)moChild.Object;
                            
                            // An HMI child without an object counts as in the call tree and gets
                            // DEFAULT_TARGET_SIZE, because its device size is Size.Empty.
                            if (hvo != null)
                            {
                                ICommonVisualizationClientViewSettings hvovs = ((IVisualizationClientObject2)hvo).CommonViewSettings;
                                hmiChildIsInCallTreeOfStartVisu = IsInCallTreeOfStartVisu(searchAlgos, hvovs.StartVisu, stubVisuMan.ProjectHandle, stubVisuMan.ParentObjectGuid, objGuid, nProjHandle);
                            }
                            else
                                hmiChildIsInCallTreeOfStartVisu = true;

                            hmiChTgtDispSize = hvo != null ? new VisualizationTargetsettings(hvo.HMIDeviceIdentification).TargetDisplaySize : Size.Empty;
                            if (hmiChTgtDispSize == Size.Empty)
                            {
                                hmiChTgtDispSize = DEFAULT_TARGET_SIZE;
                            }
                        }
                    }

                    // When several clients reach this visualization, the target client's size is
                    // taken first, then HMI, then web.
                    if (targetChildIsInCallTreeOfStartVisu)
                        _targetDisplaySize = tsChTgtDispSize;
                    else if (hmiChildIsInCallTreeOfStartVisu)
                        _targetDisplaySize = hmiChTgtDispSize;
                    else if (webChildIsInCallTreeOfStartVisu)
                        _targetDisplaySize = webChTgtDispSize;
                    else
                        _targetDisplaySize = tsChTgtDispSize;
                }
                _bDetermineTargetDisplaySize = false;
            }

            return _targetDisplaySize;
        }
        /// <summary>
        /// Used when an HMI child's device settings give no display size.
        /// </summary>
        static readonly Size DEFAULT_TARGET_SIZE = new Size(2000, 2000);
        /// <summary>
        /// Shades everything in rect outside the display area at the origin. ExcludeClip removes
        /// the display area, the fill covers the rest, and ResetClip then clears any clip the
        /// caller had set on g.
        /// </summary>
        void PaintTargetSize(Graphics g, Rectangle rect)
        {
            Size displaySize = CachedTargetDisplaySize();
            if (displaySize == Size.Empty)
                return;

            Color bgC = GetBackgroundColorStyleEntry();
            if (bgC != Color.Empty)
            {
                // Inverts the style background RGB and sets alpha to 0x88. For example, white
                // FFFFFFFF inverts to 00000000, is masked to 000000, and becomes 88000000, a
                // translucent black. Once replaced, the brush is kept even if a later paint finds
                // no style colour; by default it is opaque grey.
                int clrWhite = ~((bgC.ToArgb()));
                clrWhite &= 0xffffff;
                clrWhite |= (0x88 << 24);
                _brushTargetFrame = new SolidBrush(Color.FromArgb(clrWhite));
            }
            Rectangle screenRect = new Rectangle(0, 0, displaySize.Width, displaySize.Height);
            
            // The display area is given in the untransformed coordinates of g.
            g.ExcludeClip(screenRect);
            g.FillRectangle(_brushTargetFrame, rect);
            g.ResetClip();
        }
        SolidBrush _brushGrid = new SolidBrush(Color.FromArgb(255, 0, 0, 0));
        SolidBrush _brushTargetFrame = new SolidBrush(Color.FromArgb(255, 128, 128, 128));

        /// <summary>
        /// Draws a one-pixel dot at each grid point inside rect. Nothing is drawn when the grid is
        /// hidden in the options or rect is empty.
        /// </summary>
        void PaintGrid(Graphics g, Rectangle rect)
        {
            if (!OptionHelper.GridVisible || rect.IsEmpty)
                return;

            Color bgC = GetBackgroundColorStyleEntry();
            if (bgC != Color.Empty)
            {
                // Inverts the background and forces alpha to FF. For example, white gives 000000
                // with alpha FF, which is opaque black.
                int clrWhite = ~((bgC.ToArgb()));
                clrWhite |= (0xff << 24);
                _brushGrid = new SolidBrush(Color.FromArgb(clrWhite));
            }
            // Grid sizes below 10 are raised to 10, which keeps the dot count bounded.
            int gridSize = OptionHelper.GridSize;
            if (gridSize < 10)
                gridSize = 10;

            // The start is rounded down to a multiple of the grid size by integer division. For
            // example, X 25 with grid 10 starts at 20. Division truncates toward zero, so X -25
            // starts at -20.
            int startX = (rect.X / gridSize) * gridSize;
            int startY = (rect.Y / gridSize) * gridSize;
            // For rect X 0 and Width 100 with grid 10, dots are placed in ten columns, at x = 0,
            // 10, ... 90.
            for (int x = startX; x < rect.X + rect.Width; x += gridSize)
            {
                for (int y = startY; y < rect.Y + rect.Height; y += gridSize)
                {
                    g.FillRectangle(_brushGrid, x, y, 1, 1);
                }
            }
        }

        /// <summary>
        /// Both overloads funnel into the IEnumerable version. The foreach cast there throws
        /// InvalidCastException for any item that is not an IVisualElem.
        /// </summary>
        internal void PaintElements(Graphics g, IVisualElem[] elements)
        {
            Debug.Assert(elements != null);
            PaintElements(g, (IEnumerable)elements);
        }
        internal void PaintElements(Graphics g, IVisualElemList elements)
        {
            Debug.Assert(elements != null);
            PaintElements(g, (IEnumerable)elements);
        }

        /// <summary>
        /// True while the cache holds no commands, for example before the first paint or after
        /// InvalidatePaintCacheAndStyles. The next paint then has to rebuild every stream.
        /// </summary>
        internal bool ShowWaitCursor
        {
            get { return _paintCache.Empty; }
        }

        /// <summary>
        /// For each element, the cached stream is reused, or built by DrawVisualElement and cached.
        /// A scaled painter is then tried, and the stream is executed when there is no painter or
        /// it returns false. TabControl and GroupBox elements are executed to screen first,
        /// whatever the painter does.
        /// </summary>
        void PaintElements(Graphics g, IEnumerable elements)
        {
            foreach (IVisualElem elem in elements)
            {
                IOfflinePaintCommandStream pcstream;
                if (!_paintCache.TryGetPaintComands(elem, out pcstream))
                {
                    pcstream = DrawVisualElement(elem);
                    _paintCache.Add(elem, pcstream);
                }
                ScaledPainter painter = ScaledElementPainterFactory.Create(this, _transformation, elem);
                if (elem.ElementName.Equals("TabControl") || elem.ElementName.Equals("GroupBox"))
                    PaintElementToScreen(elem, pcstream, g);

                  if (painter == null || !painter.PaintElement(g))
                    PaintElementToScreen(elem, pcstream, g);
            }
        }

        /// <summary>
        /// Without special painting, or with mode None, only the stream is executed. Otherwise the
        /// mode flags are tested bitwise: Pre paints first, Clear replaces the stream execution,
        /// and Post paints last.
        /// </summary>
        private void PaintElementToScreen(IVisualElem elem, IOfflinePaintCommandStream pcs, Graphics g)
        {
            Debug.Assert(elem != null, "elem != null");
            Debug.Assert(pcs != null, "pcs != null");
            Debug.Assert(g != null, "g != null");
            IVisualElemSpecialPainting special = elem as IVisualElemSpecialPainting;
            if (special == null || special.PaintMode == SpecialPaintMode.None)
            {
                pcs.Execute(g, this);
                return;
            }
            Debug.Assert(special != null, "special != null");

            if ((special.PaintMode & SpecialPaintMode.Pre) !=
                    SpecialPaintMode.None)
            {
                special.Paint(SpecialPaintMode.Pre, g);
            }

            if ((special.PaintMode & SpecialPaintMode.Clear) !=
                    SpecialPaintMode.None)
            {
                special.Paint(SpecialPaintMode.Clear, g);
            }
            else
            {
                pcs.Execute(g, this);
            }

            if ((special.PaintMode & SpecialPaintMode.Post) !=
                    SpecialPaintMode.None)
            {
                special.Paint(SpecialPaintMode.Post, g);
            }
        }

        /// <summary>
        /// Either failure path still returns a stream, and PaintElements caches it. A missing
        /// element is therefore reported, or an exception logged, once per cache lifetime rather
        /// than on every repaint.
        /// </summary>
        IOfflinePaintCommandStream DrawVisualElement(IVisualElem elem)
        {
            try
            {
                if (!Utilities.IsElementInstalled(elem.TypeName))
                {
                    // The missing type is reported with Error severity under this renderer's
                    // project and object before the fixed bitmap stream is returned.
                    _missingElementsReporting.ReportMissing(elem.ElementName, ProjectHandle, ObjectGuid, Severity.Error);
                    return CreateInvalidElement(elem);
                }

                return this.PaintHelper.PaintElement(elem);
            }
            catch (Exception e)
            {
                // Any exception from painting is turned into an error message that names the
                // element type and the exception text.
                string stMessage = string.Format(Strings.UpdatingElementError_Pattern, elem.TypeName, e.Message);
                SystemInstances.MessageStorage.AddMessage(new VisualMessageCategory(), new VisualMessage(Severity.Error, stMessage));
                return CreateInvalidElement(elem);
            }
        }

        /// <summary>
        /// Valid only while an override object is set. It returns that object's size at the origin,
        /// in visualization coordinates, before transformation.
        /// </summary>
        Rectangle CalculateCurrentVisuRectangle()
        {
            Debug.Assert(_overridePaintObject != null);
            return new Rectangle(new Point(0, 0), _overridePaintObject.Size);

        }
        #endregion
            
        #region Implementaion of IOfflineEditorRenderer

        /// <summary>
        /// Paint2 returns at once while this field is null.
        /// </summary>
        IVisualElemList _elements = null;
        public IVisualElemList ElementsToPaint
        {
            get 
            {
                return _elements;
            }
            set 
            {
                _elements = value;
            }
        }

        int _projectHandle = 0;
        int _originalProjectHandle = 0;
        Guid _objectGuid = Guid.Empty;
        Guid _parentGuid = Guid.Empty;

        /// <summary>
        /// When set, this changes what ObjectGuid returns, and so the style and image lookups.
        /// TopLevelObjectGuid and the paint helper keep using _objectGuid.
        /// </summary>
        private IVisualObject _overridePaintObject;

        private OfflinePainting.OfflinePaintHelper _paintHelper;
        /// <summary>
        /// Created on first use with _originalProjectHandle and _objectGuid, so
        /// DetermineParentObject must have run by then. InvalidatePaintCacheAndStyles drops it, so
        /// the next access builds a fresh one.
        /// </summary>
        OfflinePainting.OfflinePaintHelper PaintHelper
        {
            get
            {
                if (_paintHelper == null)
                {
                    _paintHelper = new OfflinePainting.OfflinePaintHelper(_originalProjectHandle, _objectGuid);
                }
                return _paintHelper;
            }
        }
        

        /// <summary>
        /// Die Orginalmetaobject des Visualization-Objekts!
        /// </summary>
        public IVisualObject OverrideVisualObjectToPaint
        {
            get
            {
                return _overridePaintObject;
            }
            set
            {
                _overridePaintObject = value;
            }
        }

        /// <summary>
        /// Its style context is set in DetermineParentObject, and its style is dropped together
        /// with the paint cache.
        /// </summary>
        ScaledElementPropertiesCache _scaledElementsPropertiesCache = new ScaledElementPropertiesCache();
        internal ScaledElementPropertiesCache ScaledElementPropertiesCache
        {
            get
            {
                return _scaledElementsPropertiesCache;
            }
        }

        /// <summary>
        /// One shared helper serves the ITransformingRenderer methods, the bitmap scale factors and
        /// the scaled element painters.
        /// </summary>
        TransformationHelper _transformation = new TransformationHelper();

        public int ProjectHandle
        {
            get
            {
                return _projectHandle;
            }
            // Setting the handle does not update _originalProjectHandle; only
            // DetermineParentObject copies it across.
            set
            {
                _projectHandle = value;
            }
        }

        public Guid ObjectGuid
        {
            get
            {
                // With an override object set, the guid of that object's meta object is returned
                // instead of the stored one.
                if (_overridePaintObject != null)
                {
                    return _overridePaintObject.MetaObject.ObjectGuid;
                }
                else
                {
                    return _objectGuid;
                }
            }
            set
            {
                _objectGuid = value;
            }
        }
        #endregion

        /// <summary>
        /// Reads the parent guid from the object's stub and records the current handle as the
        /// original. It also points the scaled properties cache at this object's style, so it needs
        /// ProjectHandle and ObjectGuid set first.
        /// </summary>
        internal void DetermineParentObject()
        {
            IMetaObjectStub stub = SystemInstances.ObjectMgr.GetMetaObjectStub(_projectHandle, _objectGuid);
            _parentGuid = stub.ParentObjectGuid;

            _originalProjectHandle = _projectHandle;
            _scaledElementsPropertiesCache.SetStyleContext(_originalProjectHandle, _objectGuid);
        }

        /// <summary>
        /// Collects element types that are not installed, and is fed by DrawVisualElement.
        /// </summary>
        NotInstalledElementsReporting _missingElementsReporting = new NotInstalledElementsReporting();

        /// <summary>
        /// Color.Empty means the style background has not been resolved yet.
        /// </summary>
        Color _bgColorStyle = Color.Empty;     
        
        Size _targetDisplaySize = Size.Empty;
        /// <summary>
        /// While true, CachedTargetDisplaySize recomputes the size; every successful path clears
        /// it.
        /// </summary>
        bool _bDetermineTargetDisplaySize = true;

        /// <summary>
        /// Clears every cached stream, the scaled property styles, the paint helper and the
        /// background colour. The target display size and the brushes are not reset.
        /// </summary>
        internal void InvalidatePaintCacheAndStyles()
        {
            _paintCache.Invalidate();
            _scaledElementsPropertiesCache.InvalidateStyle();
            _paintHelper = null;
            _bgColorStyle = Color.Empty;
        }
        /// <summary>
        /// A null element is ignored; only that element's stream is dropped and rebuilt on the next
        /// paint.
        /// </summary>
        internal void InvalidatePaintCache(IVisualElem elem)
        {
            if (elem != null)
                _paintCache.Invalidate(elem);
        }

        internal void InvalidateTargetDisplaySize()
        {
            // The size is recomputed on the next PaintTargetSize, for example after client or size
            // settings change.
            _bDetermineTargetDisplaySize = true;
        }

        #region Caching paint commands
        /// <summary>
        /// Maps each element instance to its paint command stream, using the dictionary's default
        /// comparer. Add throws on a duplicate key, so PaintElements calls TryGetPaintComands
        /// first.
        /// </summary>
        class PaintingCache
        {
            public void Add(IVisualElem elem, IOfflinePaintCommandStream pcs)
            {
                _dictElem2Commands.Add(elem, pcs);
            }

            public bool Empty
            {
                get { return _dictElem2Commands.Count == 0; }
            }

            public void Invalidate()
            {
                _dictElem2Commands.Clear();
            }

            public void Invalidate(IVisualElem elem)
            {
                if (elem != null)
                    _dictElem2Commands.Remove(elem);
            }

            public bool TryGetPaintComands(IVisualElem elem, out IOfflinePaintCommandStream pcs)
            {
                Debug.Assert(elem != null, "elem != null");
                return _dictElem2Commands.TryGetValue(elem, out pcs);
            }

            Dictionary<IVisualElem, IOfflinePaintCommandStream> _dictElem2Commands = new Dictionary<IVisualElem, IOfflinePaintCommandStream>();
        }

        PaintingCache _paintCache = new PaintingCache();

        public int TopLevelProjectHandle
        {
            // The handle copied in DetermineParentObject, independent of later ProjectHandle
            // changes.
            get { return _originalProjectHandle; }
        }
        public Guid TopLevelObjectGuid
        {
            // Always the stored guid, even while an override object is set.
            get { return _objectGuid; }
        }
        #endregion
    }
}
