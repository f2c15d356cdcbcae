// Stand-in for the platform's services around the generated visualization code, as far as 113's
// offline painting creates them by type guid: the visualization data (which visual element each
// generated element stands for), the initial assignments of an element (the values of its
// description tree), the reader of the paint commands (the stand-in's command format: kind, length
// and data as Int32 values; a rectangle draws its outline), the online and message managers
// (offline there are no online variables; errors go to the message service), and the language
// manager of the texts (the text lists of the primary project by their names, in the language set).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.OnlineExpressionInterpreter;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.VisualEditor.Styles;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualPaintCommands;

namespace PELTELOR.ElreVia.VisuGenerated
{
    [TypeGuid("{E5935BCE-6235-4547-B20C-888FB52A8F24}")]
    public class VisualizationData : IVisualizationData4
    {
        readonly Dictionary<IVisualElementIEC, IVisualElem> _mapping = new Dictionary<IVisualElementIEC, IVisualElem>();

        public IVisualizationStyleProvidesFontInfo VisualizationStyle { get; set; }

        public IOnlineVarRefCreateArgumentsFactory OnlineVarRefCreateArgumentsFactory { get; private set; }

        public void AddMapping(IVisualElementIEC elemIEC, IVisualElem elem)
        {
            _mapping[elemIEC] = elem;
        }

        /// <summary>The visual element that the generated element stands for, or null.</summary>
        public IVisualElem FindElement(IVisualElementIEC elemIEC)
        {
            IVisualElem elem;
            return _mapping.TryGetValue(elemIEC, out elem) ? elem : null;
        }

        public void SetOnlineVarRefCreateArgumentsFactory(IOnlineVarRefCreateArgumentsFactory onlineVarRefCreateArgsFactory)
        {
            OnlineVarRefCreateArgumentsFactory = onlineVarRefCreateArgsFactory;
        }

        public string GetErrorMessage(long dwErrorCode)
        {
            // In this stub both lookups between error codes and messages throw
            // NotSupportedException instead of giving a result.
            throw new NotSupportedException("The generated code runs offline only");
        }

        public long GetErrorCode(string stErrorMessage)
        {
            throw new NotSupportedException("The generated code runs offline only");
        }
    }

    /// <summary>The values of the description tree's basic nodes, by their ids.</summary>
    [TypeGuid("{26E9EA20-C60C-48e2-911D-9D80F5490348}")]
    public class InitializeAssignmentsCollector : IInitializeAssignmentsCollector
    {
        readonly List<IAssignment> _assignments = new List<IAssignment>();

        public IAssignment[] InitializeAssignments
        {
            get { return _assignments.ToArray(); }
        }

        public void Initialize(IVisualisationFactoryCreateArguments createArguments, ITypeNodeTree tnt)
        {
            _assignments.Clear();
            foreach (ITypeNode node in tnt.TypeNodes)
                Collect(node);
        }

        void Collect(ITypeNode node)
        {
            var basic = node as IBasicTypeNode;
            if (basic != null && basic.Value != null)
                _assignments.Add(new Assignment { Id = node.CRCIdNumber, Value = basic.Value });
            foreach (ITypeNode child in node)
                Collect(child);
        }

        class Assignment : IAssignment
        {
            public object Value { get; set; }

            public object Id { get; set; }
        }
    }

    [TypeGuid("{1FE8715E-840B-44A3-A057-EA1CF1969F79}")]
    public class CommandReaderUtility : ICommandReaderUtility
    {
        public const int RECTANGLE = 1;

        IPaintCommandBuffer _buffer;

        public void Initialize(IPaintCommandBuffer commandBuffer)
        {
            _buffer = commandBuffer;
        }

        public IOfflinePaintCommandStream ReadOfflineCommands()
        {
            return new CommandStream(ReadOnlineCommands());
        }

        public IVisualPaintCommand[] ReadOnlineCommands()
        {
            var commands = new List<IVisualPaintCommand>();
            var reader = new BinaryReader(new MemoryStream(_buffer.Data));
            for (int i = 0; i < _buffer.CommandCount; i++)
            {
                int nKind = reader.ReadInt32();
                int nLength = reader.ReadInt32();
                // This stub decodes only kind RECTANGLE: the Int32 values 1, 16, 10, 20, 30, 40
                // become a black outline at x 10, y 20, 30 wide and 40 high, while any other kind,
                // such as 2 with length 8, only has its 8 data bytes skipped and adds no command.
                if (nKind == RECTANGLE)
                    commands.Add(new RectangleCommand(new Rectangle(reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32())));
                else
                    reader.ReadBytes(nLength);
            }
            return commands.ToArray();
        }

        class CommandStream : IOfflinePaintCommandStream
        {
            readonly IVisualPaintCommand[] _commands;

            public CommandStream(IVisualPaintCommand[] commands)
            {
                _commands = commands;
            }

            public void Execute(Graphics g, VisualEditor.IVisualEditorRenderer rend)
            {
                foreach (IVisualPaintCommand command in _commands)
                    command.Execute(g, rend);
            }
        }

        class RectangleCommand : IVisualPaintCommand
        {
            readonly Rectangle _rect;

            public RectangleCommand(Rectangle rect)
            {
                _rect = rect;
            }

            public void Execute(Graphics g, object rend)
            {
                g.DrawRectangle(Pens.Black, _rect);
            }
        }
    }

    [TypeGuid("{273BA86B-9D3D-4b17-AD3B-7B5EDB45B102}")]
    public class VisuOnlineManager : IVisuOnlineManager
    {
        public IVisuOnlineVariable RegisterVariable(object arg0, string variableName, IGlobalContext globalContext)
        {
            // This stub throws for any name, so generated code that registers an online variable
            // fails here.
            throw new NotSupportedException("Offline there are no online variables: " + variableName);
        }
    }

    [TypeGuid("{C1B63568-C6DC-4256-8A7B-10553E13585D}")]
    public class VisuMessageManager : IVisuMessageManager
    {
        /// <summary>
        /// This stub ignores both arguments here, and AddError drops its second argument, passing
        /// only the text on.
        /// </summary>
        public void Initialize(int nProjectHandle, Guid empty)
        {
        }

        public void AddError(string stErrorMessage, int arg1)
        {
            SystemInstances.MessageService.Error(stErrorMessage);
        }
    }

    [TypeGuid("{50EEA1A7-0A78-4893-910D-52DFFBA94ED6}")]
    public class VisuLanguageManager : ILanguageManager3
    {
        string _stLanguage = string.Empty;

        public Guid ApplicationGuid { get; private set; }

        public void SetApplicationGuid(Guid appGuid) { ApplicationGuid = appGuid; }

        public void SetLanguage(string stLanguage) { _stLanguage = stLanguage; }

        public string GetLanguage() { return _stLanguage; }

        public string GetText(string stTextList, string stTextIndex)
        {
            ITextListObject list = Find(stTextList);
            // A list name that matches nothing gives an empty string, and every call rescans all
            // objects of the primary project.
            return list == null ? string.Empty : list.GetTextFromID(stTextIndex, _stLanguage);
        }

        public string GetDefaultText(string stTextList, string stTextIndex)
        {
            ITextListObject list = Find(stTextList);
            return list == null ? string.Empty : list.GetTextFromID(stTextIndex, string.Empty);
        }

        static ITextListObject Find(string stTextList)
        {
            IProject primary = SystemInstances.Engine.Projects.PrimaryProject;
            if (primary == null)
                return null;
            foreach (Guid guid in SystemInstances.ObjectMgr.GetAllObjects(primary.Handle))
            {
                IMetaObjectStub mos = SystemInstances.ObjectMgr.GetMetaObjectStub(primary.Handle, guid);
                if (typeof(ITextListObject).IsAssignableFrom(mos.ObjectType) && string.Equals(mos.Name, stTextList, StringComparison.OrdinalIgnoreCase))
                    return (ITextListObject)SystemInstances.ObjectMgr.GetObjectToRead(primary.Handle, guid).Object;
            }
            return null;
        }
    }
}
