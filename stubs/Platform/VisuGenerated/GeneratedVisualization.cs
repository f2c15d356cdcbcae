// Stand-in for the code that the platform's IEC code converter generates from the elements of a
// visualization profile (its content assembly, "VisualElements.dll"): the converter stand-in
// (IECCodeConverter/ConversionService.cs) compiles a class AssemblyAccess over GeneratedAssemblyAccess
// that names the converted element types. An element of such a type is offline only: it keeps the
// values assigned to it, knows no static state (the editor treats it as dynamic), and paints the
// bounds of the visual element it is mapped to as one rectangle command in the client's paint
// buffer (the stand-in's command format, read by CommandReaderUtility). The element's own IEC code
// (its drawing, animations and inputs) is not converted here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualPaintCommands;

namespace PELTELOR.ElreVia.VisuGenerated
{
    public abstract class GeneratedAssemblyAccess : IGeneratedAssemblyAccess, IVisuGeneratedAssemblyAccess
    {
        readonly string[] _elementTypes;

        protected GeneratedAssemblyAccess(params string[] elementTypes)
        {
            _elementTypes = elementTypes;
        }

        public IEnumValueLookup EnumValueLookup
        {
            get { return new GeneratedEnumValueLookup(); }
        }

        public IGeneratedAssemblyObjectFactory ObjectFactory
        {
            get { return new GeneratedObjectFactory(); }
        }

        public IGeneratedElementObjectFactory ElementFactory
        {
            get { return new GeneratedElementFactory(_elementTypes); }
        }

        public IGeneratedVisualizationInstance CreateVisualizationInstance(Dictionary<string, object> dicParams)
        {
            return new GeneratedVisualizationInstance();
        }
    }

    /// <summary>The enumerations of the generated code that the editor reads (the paint flags).</summary>
    class GeneratedEnumValueLookup : IEnumValueLookup
    {
        public object GetEnumValue(string stEnum, string stValue)
        {
            if (stEnum == "VisuEnumPaintFlags" && stValue == "Dynamic")
                return 1L;
            if (stEnum == "VisuEnumPaintFlags" && stValue == "Static")
                return 2L;
            throw new ArgumentException("The generated code holds no value " + stValue + " of " + stEnum);
        }
    }

    /// <summary>The structures of the generated code are not converted.</summary>
    class GeneratedObjectFactory : IGeneratedAssemblyObjectFactory, IVisuGeneratedAssemblyObjectFactory
    {
        public object CreateArray(string typeName, int count, IGlobalContext context) { throw NotConverted(typeName); }

        public IVisuStructDialogOutputInfo CreateIVisuStructDialogOutputInfo(object param, IGlobalContext context) { throw NotConverted("VisuStructDialogOutputInfo"); }

        public IVisuStructDialogOutputInfoList CreateIVisuStructDialogOutputInfoList(IGlobalContext context) { throw NotConverted("VisuStructDialogOutputInfoList"); }

        public IVisuStructSimpleRectangle CreateIVisuStructSimpleRectangle(IVisuStructPoint pointTl, IVisuStructPoint pointBr, IGlobalContext gc) { throw NotConverted("VisuStructSimpleRectangle"); }

        public IVisuStructPoint CreateIVisuStructPoint(short x, short y, IGlobalContext gc) { throw NotConverted("VisuStructPoint"); }

        public IVisuStructFont CreateIVisuStructFont(short arg0, long arg1, long lStyleColor, IGlobalContext globalContext) { throw NotConverted("VisuStructFont"); }

        public IVisu_InternCommandParameters CreateIVisu_InternCommandParameters(object clientData, IGlobalContext globalContext) { throw NotConverted("Visu_InternCommandParameters"); }

        static Exception NotConverted(string stType)
        {
            return new NotSupportedException("The type " + stType + " is not in the stand-in of the generated code");
        }
    }

    class GeneratedElementFactory : IGeneratedElementObjectFactory
    {
        readonly string[] _elementTypes;

        public GeneratedElementFactory(string[] elementTypes)
        {
            _elementTypes = elementTypes;
        }

        /// <summary>An element of a converted type; null for another type.</summary>
        public IVisualElementIEC CreateElement(object typeName, object globalContext)
        {
            return _elementTypes.Contains((string)typeName, StringComparer.OrdinalIgnoreCase) ? new GeneratedElement() : null;
        }
    }

    class GeneratedElement : IVisualElementIEC, IGenericAccess, IVisualElementIECGenericAccess
    {
        GeneratedClientData _clientData;
        Hashtable _values = new Hashtable();

        public void SetValuesGeneric(Hashtable htValues)
        {
            _values = htValues;
        }

        public void SetErrorState(long errCode)
        {
        }

        public void CreateAnimationInstances(Hashtable htAnimationInstancesParams, IVisuGlobalContextAccess visuGlobalContext)
        {
        }

        public void SetClientData(IVisuStructClientData clientData, IGlobalContext globalContext)
        {
            _clientData = (GeneratedClientData)clientData;
        }

        public void Initialize(IVisualisationIEC parentVisu, IGlobalContext globalContext)
        {
        }

        public void SetStaticState(IGlobalContext globalContext)
        {
        }

        public void Update(IGlobalContext globalContext)
        {
        }

        /// <summary>The bounds of the visual element that the visualization data maps this one to.</summary>
        public void Paint(long lPaintFlags, IGlobalContext globalContext)
        {
            var data = ((GeneratedGlobalContext)globalContext).Instance.VisualizationData as VisualizationData;
            IVisualElem elem = data == null ? null : data.FindElement(this);
            if (elem == null)
                return;
            Rectangle rect = Rectangle.Empty;
            elem.GetRect(ref rect, false, false);
            _clientData.PaintBuffer.AddRectangle(rect);
        }
    }

    class GeneratedVisualizationInstance : IGeneratedVisualizationInstance2
    {
        readonly GeneratedGlobalContext _context;
        readonly GeneratedClientData _client = new GeneratedClientData();

        public GeneratedVisualizationInstance()
        {
            _context = new GeneratedGlobalContext(this);
        }

        public IGlobalContext GlobalContext
        {
            get { return _context; }
        }

        public IVisualizationData3 VisualizationData { get; set; }

        public IGeneratedPaintResult PaintResult
        {
            get { return _client.PaintBuffer; }
        }

        public object CreateOrGetClient()
        {
            return _client;
        }

        public IVisuManager VisuManager
        {
            get { throw new NotSupportedException("The generated code runs offline only"); }
        }

        public IEventQueue EventQueue
        {
            get { throw new NotSupportedException("The generated code runs offline only"); }
        }

        public uint ClientId
        {
            get { return 0; }
        }

        public event EventHandler<LogMessageEventArgs> LoggedMessage
        {
            add { }
            remove { }
        }

        public void CyclicCall()
        {
        }
    }

    class GeneratedGlobalContext : IVisuGlobalContextAccess3, IGlobalContext3
    {
        IVisuStructTextProperties _dummyTextProperties = new GeneratedTextProperties();
        long _lFlags;

        public GeneratedGlobalContext(GeneratedVisualizationInstance instance)
        {
            Instance = instance;
        }

        public GeneratedVisualizationInstance Instance { get; private set; }

        public bool UseWString { get; private set; }

        public bool VisualizationOnline { get; private set; }

        public bool StaticElementDrawing { get; private set; }

        public void SetVisuGlobalsbWString(bool bUseWstring) { UseWString = bUseWstring; }

        public void SetVisuGlobalsVisualizationOnline(bool bOnline) { VisualizationOnline = bOnline; }

        public void SetVisuGlobalsStaticElementDrawing(bool bStatic) { StaticElementDrawing = bStatic; }

        public void SetVisuDummyTextProperties(IVisuStructTextProperties textProps) { _dummyTextProperties = textProps; }

        public IVisuStructTextProperties GetVisuDummyTextProperties() { return _dummyTextProperties; }

        public void SetFlags(long flags) { _lFlags = flags; }

        public long GetFlags() { return _lFlags; }

        public void AddExtensionInstance(string stName, object extension) { }

        public short GetEditboxSuccessValue() { throw Online(); }

        public short GetEditboxFailedValue() { throw Online(); }

        public short GetVisuItcTagPrintcommandValue() { throw Online(); }

        public short GetVisuItcTagExecuteapplicationClientValue() { throw Online(); }

        static Exception Online()
        {
            return new NotSupportedException("The generated code runs offline only");
        }
    }

    class GeneratedTextProperties : IVisuStructTextProperties, IDeeplyCloneable
    {
        public object Clone(IVisuGlobalContextAccess2 globalContext)
        {
            return new GeneratedTextProperties();
        }
    }

    class GeneratedClientData : IVisuStructClientData2
    {
        readonly GeneratedGlobalClientData _global = new GeneratedGlobalClientData();

        public GeneratedPaintBuffer PaintBuffer { get; } = new GeneratedPaintBuffer();

        public object Get_paintbuffer() { return PaintBuffer; }

        public object Get_globaldata() { return _global; }
    }

    class GeneratedGlobalClientData : IVisuStructGlobalClientData2
    {
        object _language;

        public GeneratedRectangles UpdateRectangles { get; } = new GeneratedRectangles();

        public int ClientPaintVersion { get; private set; }

        public IVisuFbSimpleRectangleList Get_currentupdaterects() { return UpdateRectangles; }

        public void Set_clientpaintversion(int iVersion) { ClientPaintVersion = iVersion; }

        public object Get_drawingcontext() { return new GeneratedRectangles(); }

        public void Set_currentlanguage(string newlanguage) { _language = newlanguage; }

        public object Get_currentlanguage() { return _language; }
    }

    /// <summary>The rectangles to update (the drawing context only resets).</summary>
    class GeneratedRectangles : IVisuFbSimpleRectangleList, IResettable
    {
        public bool Infinite { get; private set; }

        public void Addinfinite(IVisuGlobalContextAccess2 globalContext) { Infinite = true; }

        public void Reset(IVisuGlobalContextAccess2 globalContext) { Infinite = false; }
    }

    /// <summary>The paint commands of a client: kind, length and data of each, as Int32 values.</summary>
    class GeneratedPaintBuffer : IResettable, IGeneratedPaintResult2
    {
        readonly MemoryStream _commands = new MemoryStream();
        int _nCount;

        public void AddRectangle(Rectangle rect)
        {
            var writer = new BinaryWriter(_commands);
            foreach (int n in new[] { CommandReaderUtility.RECTANGLE, 16, rect.X, rect.Y, rect.Width, rect.Height })
                writer.Write(n);
            _nCount++;
        }

        public void Reset(IVisuGlobalContextAccess2 globalContext)
        {
            _commands.SetLength(0);
            _nCount = 0;
        }

        public byte[] PaintInformation
        {
            get { return _commands.ToArray(); }
        }

        public int AvailableCommandCount
        {
            get { return _nCount; }
        }

        public object AvailableUsedBufferSize
        {
            get { return (int)_commands.Length; }
        }

        public bool IsIntelByteOrder
        {
            get { return BitConverter.IsLittleEndian; }
        }

        public bool IsPaintInformationValid
        {
            get { return true; }
        }

        public void ReleasePaintInformation()
        {
        }
    }
}
