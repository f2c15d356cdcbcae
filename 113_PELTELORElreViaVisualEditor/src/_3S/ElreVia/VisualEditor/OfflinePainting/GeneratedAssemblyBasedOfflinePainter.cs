/*
 * Paints single visual elements offline by running their generated IEC element code in a private
 * visualization instance and turning the recorded paint commands into an offline command stream.
 * Initialize must run first: it takes the element and object factories and enum lookup from a
 * VisualizationGeneratedAccess, computes the paint flags, builds the dummy parent, creates the
 * visualization instance and sets its starting global state. Each DrawElement call resets shared
 * state, creates the element, sets the byte-order flag, configures, initializes and draws it. The
 * result is either appended to a static element buffer or read into a command stream.
 * GeneratedAccessWrapper checks the required interface versions up front and holds the handles
 * used to reset the paint buffer, drawing context and dummy text properties between draws.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualEditor.IntegratedVisu;
using PELTELOR.ElreVia.VisualEditor.Styles;
using PELTELOR.ElreVia.VisualPaintCommands;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualEditor.OfflinePainting
{
  [TypeGuid("{417E3EB5-BBB3-410a-82BD-3FB019091184}")]
  public class GeneratedAssemblyBasedOfflinePainter : IVisualElementPainter4
  {
    private IGeneratedElementObjectFactory _elemFactory;
    private IGeneratedAssemblyObjectFactory _objectFactory;
    private IEnumValueLookup _enumLookup;
    private IGeneratedVisualizationInstance _visualizationInstance;
    private ICommandReaderUtility _commandReader;

    /// <summary>
    /// Passed as the parent visualization to every element's Initialize, so elements see a parent
    /// with no size, children or client data.
    /// </summary>
    private IVisualisationIEC _dummyVisu;

    /// <summary>
    /// Bundles the instance, factories, enum lookup and managers; AssignConfiguredValues receives
    /// it for every element.
    /// </summary>
    private IVisualisationFactoryCreateArguments _createArguments;

    /// <summary>
    /// The bitwise OR of the Dynamic and Static paint flags, used for every DrawElement so each
    /// element draws both parts.
    /// </summary>
    private long _lPaintFlags;

    private GeneratedAccessWrapper _generatedAssemblyAccess;
    private VisualizationGeneratedAccess _generatedAccess;

    #region constructors (2)

    /// <summary>
    /// Leaves every field null, so one of the Initialize overloads must be called before any
    /// DrawElement.
    /// </summary>
    public GeneratedAssemblyBasedOfflinePainter()
    {
    }

    /// <summary>
    /// Uses the two-argument Initialize, which gives the dummy parent an empty namespace.
    /// </summary>
    public GeneratedAssemblyBasedOfflinePainter(int nProjectHandle, Guid gdVisu)
    {
      Initialize(nProjectHandle, gdVisu);
    }

    #endregion

    #region methods

    /// <summary>
    /// Expects _generatedAccess, _elemFactory, _objectFactory and _enumLookup to be set already,
    /// which Initialize does before calling this.
    /// </summary>
    private void CreateVisualizationInstance(int nProjectHandle, Guid gdVisu)
    {
      IVisuOnlineManager onlineMgr = (IVisuOnlineManager)ComponentManager.Singleton.CreateInstance(Guids.VisuGeneratedOnlineManager);
      IVisuMessageManager msgMgr = (IVisuMessageManager)ComponentManager.Singleton.CreateInstance(Guids.VisuGeneratedMessageManager);
      msgMgr.Initialize(-1, System.Guid.Empty);

      RequiredExternalMethods requiredExternal = new RequiredExternalMethods(onlineMgr, msgMgr, System.Guid.Empty);
      IVisuSettingsMgr settingsManager = new OfflinePaintingVisuSettingsManager();

      VisuStylesWrapper stylesWrapper = VisuStylesWrapper.CreateForOfflinePainting(nProjectHandle, gdVisu, _objectFactory);
      // The assert only acts in debug builds; in release a null styles wrapper goes on into the
      // instance.
      Debug.Assert(stylesWrapper != null, "stylesWrapper != null");

      _visualizationInstance = _generatedAccess.CreateVisualizationInstance(settingsManager, requiredExternal, onlineMgr, stylesWrapper);
      // requiredExternal has to exist before the instance can be created, so the back reference to
      // the instance is filled in afterwards.
      requiredExternal.VisualizationInstance = _visualizationInstance;

      _visualizationInstance.VisualizationData = (IVisualizationData3)ComponentManager.Singleton.CreateInstance(Guids.VisuGeneratedVisualizationData);
      IVisualizationData4 visuData = _visualizationInstance.VisualizationData as IVisualizationData4;
      // Only data objects that also implement IVisualizationData4 get the style; older ones are
      // left without it.
      if (visuData != null){
        visuData.VisualizationStyle = stylesWrapper;
      }
      _createArguments = new VisualisationFactoryCreateArguments(_visualizationInstance, _elemFactory, _objectFactory, _enumLookup, onlineMgr, msgMgr);

      // Built last because the wrapper reads VisualizationData and GlobalContext from the instance
      // and throws if either lacks the needed interfaces.
      _generatedAssemblyAccess = new GeneratedAccessWrapper(_visualizationInstance);
    }

    /// <summary>
    /// Sets the starting global state: wide strings on, offline mode, the whole area invalidated by
    /// an infinite rectangle, and the client paint version.
    /// </summary>
    private void InitializeInstanceAndClientData()
    {
      Debug.Assert(_generatedAssemblyAccess != null);

      _generatedAssemblyAccess.SetUseWString(true);
      _generatedAssemblyAccess.SetVisualizationOnline(false);
      _generatedAssemblyAccess.InvalidateInfiniteRectangle();

      _generatedAssemblyAccess.SetClientPaintVersion(ClientPaintVersionUtilities.VersionNumber);
    }

    #endregion

    #region IVisualElementPainter Members

    public IOfflinePaintCommandStream DrawElement(string stElementType, ITypeNodeTree elemDesc)
    {
      // This legacy overload always throws; callers must pass an IVisualElem instead.
      throw new InvalidOperationException("The method IVisualElementPainter.DrawElement is not implemented. Use the overload IVisualElementPainter2.DrawElement instead");
    }

    #endregion

    #region IVisualElementPainter2 Members

    /// <summary>
    /// A normal, non-static draw with no buffer and the default byte order; the static flag from
    /// the full overload is discarded.
    /// </summary>
    public IOfflinePaintCommandStream DrawElement(IVisualElem elem)
    {
      bool bStatic = false;
      return DrawElement(elem, false, null, default(ByteOrder), out bStatic);
    }





    public void Initialize(int nProjectHandle, Guid gdVisu)
    {
      // Delegates with an empty namespace for the dummy parent.
      Initialize(nProjectHandle, gdVisu, string.Empty);
    }


    public IOfflinePaintCommandStream DrawElement(IVisualElem elem, bool bForStaticElements, IStaticElementBuffer staticElementBuffer, ByteOrder byteOrder, out bool bStaticElement)
    {
      // Checked before the try, so a null element never reaches the finally block.
      if (elem == null) {
        throw new ArgumentNullException("elem");
      }

      // The finally block releases the paint information after every path, including the early
      // null returns and exceptions from element creation or drawing.
      try {

        //prepare global context
        if (bForStaticElements)
        {
          // Static drawing keeps the drawing context and switches to single-byte strings; this
          // setting persists for later calls until a normal draw resets state.
          _generatedAssemblyAccess.SetUseWString(false);
          // The static path resets the command buffer and text properties but not the drawing
          // context.
          _generatedAssemblyAccess.SetVisualizationOnline(false);
          _generatedAssemblyAccess.ResetCommandBuffer();
          _generatedAssemblyAccess.ResetDummyTextProperties();
        }
        else
        {
          // A normal draw clears the command buffer, restores dummy text properties and resets the
          // drawing context, then undoes the settings a previous static pass may have left.
          ResetGlobalState();
          _generatedAssemblyAccess.SetUseWString(true);
          // Passing false never throws, even when the context lacks IVisuGlobalContextAccess3.
          _generatedAssemblyAccess.SetStaticElementDrawing(false);
        }

        //instantiate visu element
        IVisualElementIEC elemIEC = _elemFactory.CreateElement(elem.TypeName, _visualizationInstance.GlobalContext);

        // The factory returns null for a type it cannot create; this becomes
        // VisualElementNotInstalledException carrying the type name.
        if (elemIEC == null) {
          throw new VisualElementNotInstalledException(elem.TypeName);
        }

        VisualElementIecWrapper visuElem = new VisualElementIecWrapper(elemIEC, elem);
        // Bit 0 of the context flags records the byte order: LittleEndian sets it and any other
        // value clears it. For example, flags 6 with LittleEndian become 7, and flags 7 with
        // another order become 6. Contexts without IGlobalContext3 keep their flags.
        if (_visualizationInstance.GlobalContext is IGlobalContext3)
        {
          long flags = ((IGlobalContext3)_visualizationInstance.GlobalContext).GetFlags();
          long modifier = 1;
          if (byteOrder == ByteOrder.LittleEndian)
          {
            flags = flags | modifier;
          }
          else
          {
            flags = flags & ~modifier;
          }          
          ((IGlobalContext3)_visualizationInstance.GlobalContext).SetFlags(flags);
        }

        //add mapping to get all the information from the element to the elem
        _generatedAssemblyAccess.AddMapping(elemIEC, elem);

        //configure
        visuElem.AssignConfiguredValues(_createArguments, elem.DescriptionTree, _visualizationInstance.GlobalContext, elem, bForStaticElements);

        // Uses the dummy parent and the shared client data; bStaticElement receives the element's
        // own answer on whether it is static.
        visuElem.Initialize(_dummyVisu, _generatedAssemblyAccess.ClientData, _visualizationInstance.GlobalContext, out bStaticElement);

        // A static pass with no buffer stops after initialization, so the caller still learns
        // bStaticElement without any drawing.
        if (bForStaticElements && staticElementBuffer == null)
        {
          return null;
        }
        
        //draw element
        if (bForStaticElements)
        {
          // Throws InvalidOperationException if the context lacks IVisuGlobalContextAccess3; the
          // flag stays set until a normal draw clears it.
          _generatedAssemblyAccess.SetStaticElementDrawing(true);
        }

        visuElem.DrawElement(_lPaintFlags, _visualizationInstance.GlobalContext);

        // Commands are appended only when all three conditions hold, and then only for elements
        // that reported themselves static; either way null is returned. A static pass that
        // produced no commands falls to the else branch and returns an empty command stream
        // instead of null.
        if (bForStaticElements && _visualizationInstance.PaintResult is IGeneratedPaintResult2 &&
          _visualizationInstance.PaintResult.AvailableCommandCount > 0 &&
          staticElementBuffer != null)
        {          
          IGeneratedPaintResult2 paintResult2 = (IGeneratedPaintResult2)_visualizationInstance.PaintResult;
          if (bStaticElement)
          {
            staticElementBuffer.AddBuffer(paintResult2.PaintInformation, paintResult2.AvailableUsedBufferSize, paintResult2.AvailableCommandCount);
          }
          return null;
        }
        else
        {
          return EvaluatePaintResult(_visualizationInstance.PaintResult);
        }

      } finally {
        _visualizationInstance.PaintResult.ReleasePaintInformation();
      }
    }

    /// <summary>
    /// Resets the paint buffer, the dummy text properties and the drawing context, leaving no
    /// output or styling from the previous element.
    /// </summary>
    private void ResetGlobalState()
    {
      _generatedAssemblyAccess.ResetCommandBuffer();
      _generatedAssemblyAccess.ResetDummyTextProperties();
      _generatedAssemblyAccess.ResetDrawingContext();
    }

    private IOfflinePaintCommandStream EvaluatePaintResult(IGeneratedPaintResult paintResult)
    {
      IPaintCommandBuffer commandBuffer;
      // With no commands, an empty buffer is used, so the reader still returns a stream rather
      // than failing on missing paint data.
      if (paintResult.AvailableCommandCount > 0){
        commandBuffer = new InputCommandBuffer(paintResult.AvailableCommandCount, paintResult.PaintInformation, true);
      } else {
        System.Diagnostics.Debug.WriteLine("Visualization element was drawn but no paintinformation was returned");
        commandBuffer = new InputCommandBuffer(0, new byte[0], true);
      }
      // The single command reader is re-initialized for each result, so a stream must be read
      // before the next draw.
      _commandReader.Initialize(commandBuffer);
      return _commandReader.ReadOfflineCommands();
    }

    public void Initialize(int projectHandle, Guid visuObjectGuid, string stNamespace)
    {
      // Each Initialize creates a new generated access and replaces all factories and the
      // instance, discarding earlier state.
      _generatedAccess = new VisualizationGeneratedAccess(VisualizationGeneratedUsageType.OfflinePainting);

      _elemFactory = _generatedAccess.GetElementFactory();
      _objectFactory = _generatedAccess.GetObjectFactory();
      _enumLookup = _generatedAccess.GetEnumValueLookup();

      // Flag values are looked up by enum name; if Dynamic were 1 and Static 2, the combined flags
      // would be 3.
      long nDynamic = (long)_enumLookup.GetEnumValue("VisuEnumPaintFlags", "Dynamic");
      long nStatic = (long)_enumLookup.GetEnumValue("VisuEnumPaintFlags", "Static");

      _lPaintFlags = nDynamic | nStatic;

      _commandReader = (ICommandReaderUtility)ComponentManager.Singleton.CreateInstance(Guids.CommandReaderUtlitiy);

      // Throws ArgumentNullException for a null namespace, after the factories are set but before
      // any instance exists.
      _dummyVisu = new DummyVisualization(stNamespace);

      CreateVisualizationInstance(projectHandle, visuObjectGuid);

      // Must follow CreateVisualizationInstance, which creates the wrapper this step uses.
      InitializeInstanceAndClientData();
    }

    #endregion


    /// <summary>
    /// Gives back the caller's default for every setting except the paint buffer size.
    /// </summary>
    internal class OfflinePaintingVisuSettingsManager : IVisuSettingsMgr
    {
      #region IVisuSettingsMgr Members

      public string GetStringValue(string stKey, string stDefault, IGlobalContext globalContext)
      {
        return stDefault;
      }

      public int GetDintValue(string stKey, int diDefault, IGlobalContext globalContext)
      {
        switch (stKey)
        {
          // The only overridden key; every other integer key returns diDefault unchanged.
          case "Memory.PaintbufferSize":
            return 80000;
        }
        return diDefault;
      }

      public bool GetBoolValue(string stKey, bool bDefault, IGlobalContext globalContext)
      {
        return bDefault;
      }

      #endregion
    }
  }

  /// <summary>
  /// Checks the visualization instance once for the newer interfaces offline painting needs and
  /// keeps typed handles to them, along with a snapshot of the default text properties used for
  /// resets.
  /// </summary>
  internal class GeneratedAccessWrapper
  {
    private IGeneratedVisualizationInstance2 _instance;
    private IVisuGlobalContextAccess2 _globalContext;
    private IVisuStructClientData2 _clientData;
    private IVisuStructGlobalClientData2 _globalClientData;
    private IVisualizationData2 _visualizationData;

    private IResettable _resettableCommandBuffer;
    private IResettable _resettableDrawingContext;

    /// <summary>
    /// Deep copy taken at construction, so resets restore the original values even after painting
    /// has changed the context's dummy text properties.
    /// </summary>
    private IVisuStructTextProperties _defaultTextProperties;


    #region constructors (1)

    /// <summary>
    /// Throws ArgumentNullException for a null instance or global context, and
    /// InvalidOperationException (after Debug.Fail in debug builds) when any required interface or
    /// resettable part is missing.
    /// </summary>
    public GeneratedAccessWrapper(IGeneratedVisualizationInstance instance)
    {
      if (instance == null)
      {
        throw new ArgumentNullException("instance");
      }

      if (instance.GlobalContext == null)
      {
        throw new ArgumentNullException("instance.GlobalContext");
      }

      _instance = instance as IGeneratedVisualizationInstance2;
      if (_instance == null)
      {
        Debug.Fail("Instance of IGeneratedVisualizationInstance2 necessary for offline painting");
        throw new InvalidOperationException("Instance of IGeneratedVisualizationInstance2 necessary for offline painting");
      }

      _globalContext = instance.GlobalContext as IVisuGlobalContextAccess2;
      if (_globalContext == null)
      {
        Debug.Fail("Instance of IVisuGlobalContextAccess2 necessary for offline painting");
        throw new InvalidOperationException("Instance of IVisuGlobalContextAccess2 necessary for offline painting");
      }

      _clientData = _instance.CreateOrGetClient() as IVisuStructClientData2;
      if (_clientData == null)
      {
        Debug.Fail("Instance of IVisuStructClientData2 necessary for offline painting");
        throw new InvalidOperationException("Instance of IVisuGlobalContextAccess2 necessary for offline painting");
      }


      _globalClientData = _clientData.Get_globaldata() as IVisuStructGlobalClientData2;
      if (_globalClientData == null)
      {
        Debug.Fail("Instance of IVisuStructGlobalClientData2 necessary for offline painting");
        throw new InvalidOperationException("Instance of IVisuStructGlobalClientData2 necessary for offline painting");
      }

      _visualizationData = _instance.VisualizationData as IVisualizationData2;
      if (_visualizationData == null)
      {
        Debug.Fail("Instance of IVisualizationData2 necessary for offline painting");
        throw new InvalidOperationException("Instance of IVisuGlobalContextAccess2 necessary for offline painting");
      }

      _resettableCommandBuffer = _clientData.Get_paintbuffer() as IResettable;
      if (_resettableCommandBuffer == null)
      {
        Debug.Fail("Paintbuffer must implement IResettable");
        throw new InvalidOperationException("Paintbuffer must implement IResettable");
      }

      _resettableDrawingContext = _globalClientData.Get_drawingcontext() as IResettable;
      if (_resettableDrawingContext == null)
      {
        Debug.Fail("DrawingContext must implement IResettable");
        throw new InvalidOperationException("DrawingContext must implement IResettable");
      }

      IVisuStructTextProperties defaultTextProperties = _globalContext.GetVisuDummyTextProperties();
      IDeeplyCloneable defaultTextPropertiesDeep = defaultTextProperties as IDeeplyCloneable;

      if (defaultTextPropertiesDeep == null)
      {
        Debug.Fail("IVisuStructTextProperties must implement IDeeplyCloneable");
        throw new InvalidOperationException("IVisuStructTextProperties must implement IDeeplyCloneable");
      }

      _defaultTextProperties = (IVisuStructTextProperties)defaultTextPropertiesDeep.Clone(_globalContext);
    }

    #endregion

    public void AddMapping(IVisualElementIEC elemIEC, IVisualElem elem)
    {
      _visualizationData.AddMapping(elemIEC, elem);
    }

    public void SetClientPaintVersion(int iVersion)
    {
      _globalClientData.Set_clientpaintversion(iVersion);
    }

    public void InvalidateInfiniteRectangle()
    {
      IVisuFbSimpleRectangleList rectList = _globalClientData.Get_currentupdaterects();
            Debug.Assert(rectList != null, "rectList != null");
            // Adds an infinite rectangle to the current update list so the whole area counts as
            // needing repaint.
            rectList.Addinfinite(_globalContext);
    }

    public IVisuStructClientData2 ClientData
    {
      get { return _clientData; }
    }

    public void SetVisualizationOnline(bool bOnline)
    {
      _globalContext.SetVisuGlobalsVisualizationOnline(bOnline);
    }

    /// <summary>
    /// Setting false on an older context is ignored silently, while setting true there throws,
    /// because static drawing cannot work without the flag.
    /// </summary>
    public void SetStaticElementDrawing(bool bStatic)
    {
      if (_globalContext is IVisuGlobalContextAccess3)
      {
        ((IVisuGlobalContextAccess3)_globalContext).SetVisuGlobalsStaticElementDrawing(bStatic);
        return;
      }

      if (bStatic)
      {
        Debug.Fail("Instance of IVisuGlobalContextAccess3 necessary for static element drawing");
        throw new InvalidOperationException("Instance of IVisuGlobalContextAccess3 necessary for static element drawing");
      }
    }

    public void SetUseWString(bool bUseWstring)
    {
      _globalContext.SetVisuGlobalsbWString(bUseWstring);
    }

    #region methods (3)

    // Internal methods (3) 

    internal void ResetCommandBuffer()
    {
      // Empties the client's paint buffer so the next draw's commands start from zero.
      _resettableCommandBuffer.Reset(_globalContext);
    }

    internal void ResetDummyTextProperties()
    {
      // Clones the snapshot again each time so the stored copy is never handed to the context and
      // stays unchanged.
      IVisuStructTextProperties textProps = (IVisuStructTextProperties)((IDeeplyCloneable)_defaultTextProperties).Clone(_globalContext);
      _globalContext.SetVisuDummyTextProperties(textProps);
    }

    internal void ResetDrawingContext()
    {
      // Resets the drawing context taken from the global client data; only ResetGlobalState calls
      // this, so the static path keeps its context.
      _resettableDrawingContext.Reset(_globalContext);
    }
    #endregion methods
  }
}
