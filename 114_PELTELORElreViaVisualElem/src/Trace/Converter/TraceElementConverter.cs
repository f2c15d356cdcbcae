/*
 * Converts trace elements in a visualization between two element types:
 * ElementConverterRuntimeTraceToTrace turns "VisuFbElemRuntimeTrace" elements into
 * "VisuFbElemTrace" elements, and ElementConverterTraceToRuntimeTrace does the reverse.
 * TraceElementConverter.ReplaceElements walks the element list, recursing into nested elements,
 * and asks the subclass's ReplaceElement to build each replacement. It then bundles the old and
 * new elements into one undoable replacement action. Each subclass first reads the old element's
 * members into a configuration object (position, cursor flag and a trace reference or packet) and
 * then feeds that object to an element creator. Both subclasses also rewrite the bGenerateVisuCode
 * flag of the referenced trace object through the object manager.
 */
namespace PELTELOR.ElreVia.VisualElem.Trace.Converter
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Text;

    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.VisualElem;
    using PELTELOR.ElreVia.VisualElem.ElementCreation;
    using PELTELOR.ElreVia.TraceObject;
    using PELTELOR.ElreVia.ApplicationObject;
    using PELTELOR.ElreVia.DeviceObject;

    /// <summary>
    /// Immutable holder for the position and cursor flag that both configuration subtypes share;
    /// the values are read from the old element and handed to the element creator.
    /// </summary>
    internal class ElementConfigurationTraceCommon
    {
        internal ElementConfigurationTraceCommon(Rectangle position, bool bShowCursor)
        {
            _position = position;
            _bShowCursor = bShowCursor;
        }

        internal Rectangle Position
        {
            get { return _position; }
        }

        internal bool ShowCursor
        {
            get { return _bShowCursor; }
        }

        private Rectangle _position;
        private bool _bShowCursor;
    }

    /// <summary>
    /// Shared walk over the elements plus member readers; subclasses choose the type name to match
    /// through TypeNameToReplace and build the new element in ReplaceElement.
    /// </summary>
    public abstract class TraceElementConverter
    {
        /// <summary>
        /// Name of the element member that holds the trace reference in runtime trace elements; it
        /// is read when converting to a trace element and written on the new element when
        /// converting the other way.
        /// </summary>
        protected static readonly string TRACE_OBJECT_MEMBER = "Trace_up_to_3.5SP1";

        /// <summary>
        /// Returns null when no element was replaced, so a visualization without matching trace
        /// elements yields no action. The delete and insert lists grow in pairs, so the element at
        /// index i of one list is replaced by the element at index i of the other.
        /// </summary>
        public IUndoableAction ReplaceElements(IMetaObject moVisu, IVisualElemList visualElemList)
        {
            IElementReplacementAction action = null;

            List<IVisualElem> lstElemToDelete = new List<IVisualElem>();
            List<IVisualElem> lstElemToInsert = new List<IVisualElem>();

            foreach (IVisualElem visualElem in visualElemList)
            {
                CollectElements(moVisu, visualElem, lstElemToDelete, lstElemToInsert);
            };

            if (0 < lstElemToInsert.Count)
            {
                action = APEnvironment.CreateElementReplacementAction();
                action.Initialize(moVisu, lstElemToDelete, lstElemToInsert);
            }

            return action;
        }

        /// <summary>
        /// Reads the four m_StaticPosition members as shorts, each defaulting to 0 when missing or
        /// null. The result stays Rectangle.Empty only when all four are zero; any nonzero value,
        /// for example a height of 5 with the rest zero, yields new Rectangle(0, 0, 0, 5).
        /// </summary>
        protected Rectangle GetPosition(IVisualElem visualElem)
        {
            short sX = this.GetVisualElemMemberIntValue(visualElem, "m_StaticPosition.iX", 0);
            short sY = this.GetVisualElemMemberIntValue(visualElem, "m_StaticPosition.iY", 0);
            short sWidth = this.GetVisualElemMemberIntValue(visualElem, "m_StaticPosition.iWidth", 0);
            short sHeight = this.GetVisualElemMemberIntValue(visualElem, "m_StaticPosition.iHeight", 0);

            Rectangle position = Rectangle.Empty;

            if (!(sX == 0 && sY == 0 && sWidth == 0) || sHeight != 0)
            {
                position = new Rectangle(sX, sY, sWidth, sHeight);
            }

            return position;
        }

        /// <summary>
        /// A missing member or a null value means no cursor; otherwise the value goes through
        /// Convert.ToBoolean, which throws on values it cannot convert.
        /// </summary>
        protected bool IsShowCursor(IVisualElem visualElem)
        {
            bool bIsShowCursor = false;

            IVisualElemMember mbShowCursor = visualElem.GetVisualElemMember("ShowCursor");

            if (mbShowCursor != null && mbShowCursor.Value != null)
            {
                bIsShowCursor = Convert.ToBoolean(mbShowCursor.Value);
            }

            return bIsShowCursor;
        }

        /// <summary>
        /// Depth-first walk. A matching trace element is replaced and not descended into; any other
        /// element is searched through its nested elements. When ReplaceElement returns null, the
        /// old element is added to neither list, so it stays as it was.
        /// </summary>
        private void CollectElements(IMetaObject moVisu, IVisualElem visualElem, List<IVisualElem> lstElemToDelete, List<IVisualElem> lstElemToInsert)
        {
            IVisualElem[] nestedElements = null;

            if (IsTraceElement(visualElem))
            {
                IVisualElem destinationElem = ReplaceElement(moVisu, visualElem);

                if (destinationElem != null)
                {
                    // The new element takes over the old element's identification, its Id when
                    // both elements support IVisualElem6, and the visualization as its owner, so
                    // it takes the old element's place.
                    destinationElem.Identification = visualElem.Identification;

                    if (destinationElem is IVisualElem6 && visualElem is IVisualElem6)
                    {
                        ((IVisualElem6)destinationElem).Id = ((IVisualElem6)visualElem).Id;
                    }

                    destinationElem.OwningObjectGuid = moVisu.ObjectGuid;

                    lstElemToDelete.Add(visualElem);
                    lstElemToInsert.Add(destinationElem);
                }
            }
            else if (HasNestedElement(visualElem, out nestedElements))
            {
                for (int i = 0; i < nestedElements.Length; i++)
                {
                    CollectElements(moVisu, nestedElements[i], lstElemToDelete, lstElemToInsert);
                }
            }
        }

        protected abstract string TypeNameToReplace { get; }

        /// <summary>
        /// Matches only elements whose ElementName is "Trace" and whose TypeName equals the
        /// subclass's TypeNameToReplace; both comparisons are case-sensitive.
        /// </summary>
        protected bool IsTraceElement(IVisualElem visualElem)
        {
            return "Trace".Equals(visualElem.ElementName) && this.TypeNameToReplace.Equals(visualElem.TypeName);
        }

        /// <summary>
        /// Only elements implementing IVisualElem5 can have nested elements. A null NestedElements
        /// array counts as none, while an empty array still returns true and the loop in
        /// CollectElements simply does nothing.
        /// </summary>
        private bool HasNestedElement(IVisualElem visualElem, out IVisualElem[] nestedElements)
        {
            nestedElements = null;

            IVisualElem5 visualElem5 = visualElem as IVisualElem5;

            if (visualElem5 != null)
            {
                nestedElements = visualElem5.NestedElements;
            }

            return nestedElements != null;
        }

        /// <summary>
        /// Convert.ToInt16 throws OverflowException for values outside -32768..32767 and
        /// FormatException for unparsable strings; nothing here catches these exceptions.
        /// </summary>
        private short GetVisualElemMemberIntValue(IVisualElem visualElem, String stMember, short sDefaultValue)
        {
            short sReturnValue = sDefaultValue;
            IVisualElemMember visMember = visualElem.GetVisualElemMember(stMember);

            if (visMember != null && visMember.Value != null)
            {
                sReturnValue = Convert.ToInt16(visMember.Value);
            }

            return sReturnValue;
        }

        protected abstract IVisualElem ReplaceElement(IMetaObject moVisu, IVisualElem visualElem);
    }

    /// <summary>
    /// Configuration for building a "VisuFbElemTrace" element: it adds the trace object reference
    /// to the shared position and cursor flag.
    /// </summary>
    internal class ElementConfigurationTrace : ElementConfigurationTraceCommon
    {
        internal ElementConfigurationTrace(INameGuidObject trace, Rectangle position, bool bShowCursor) : base(position, bShowCursor)
        {
            _trace = trace;
        }

        internal INameGuidObject Trace
        {
            get { return _trace; }
        }

        private INameGuidObject _trace;
    }

    /// <summary>
    /// Converts runtime trace elements back into the element type "VisuFbElemTrace".
    /// </summary>
    [TypeGuid("{2C6246A6-4069-4B24-9B40-14DDE46D989A}")]
    public sealed class ElementConverterRuntimeTraceToTrace: TraceElementConverter, IElementConverter
    {
        protected override string TypeNameToReplace
        {
            get { return "VisuFbElemRuntimeTrace"; }
        }

        /// <summary>
        /// Returns null, which keeps the old element, when the old element carries no trace
        /// reference. Otherwise the new element is created first. The referenced trace object is
        /// then fetched for modification, and its record's bGenerateVisuCode is set to true.
        /// </summary>
        protected override IVisualElem ReplaceElement(IMetaObject moVisu, IVisualElem visualElem)
        {
            IVisualElem destinationElem = null;

            ElementConfigurationTrace configuration = this.DetermineConfiguration(visualElem);

            if (configuration != null)
            {
                IVisualElemCreatorFactory vecFactory = new VisualElemCreatorFactory();
                ITraceCreator elementCreator = (ITraceCreator)vecFactory.CreateInstance("VisuFbElemTrace");
                elementCreator.Position = configuration.Position;
                elementCreator.Trace = configuration.Trace;
                elementCreator.ShowCursor = configuration.ShowCursor;

                destinationElem = elementCreator.CreateVisualElement(visualElem.InstanceName);

                if (configuration.Trace != null)
                {
                    IMetaObject moTrace = null;

                    // Any exception while fetching or changing the trace object is swallowed, so
                    // the element replacement still goes ahead. The finally block hands a fetched
                    // object back through SetObject whether or not the change succeeded.
                    try
                    {
                        moTrace = APEnvironment.ObjectMgr.GetObjectToModify(moVisu.ProjectHandle, configuration.Trace.Guid);

                        if (moTrace.Object is ITraceObject6)
                        {
                            ITraceObject6 traceObject = (ITraceObject6)moTrace.Object;

                            ITraceRecord traceRecord = traceObject.Record;

                            traceRecord.bGenerateVisuCode = true;
                        }
                    }
                    catch
                    {
                    }
                    finally
                    {
                        if (moTrace != null)
                        {
                            APEnvironment.ObjectMgr.SetObject(moTrace, true, null);
                        }
                    }
                }
            }

            return destinationElem;
        }

        /// <summary>
        /// The trace reference is read only from elements that implement IVisualElem8 and whose
        /// TRACE_OBJECT_MEMBER value is an INameGuidObject; anything else yields null, and the
        /// element is not converted.
        /// </summary>
        private ElementConfigurationTrace DetermineConfiguration(IVisualElem visualElem)
        {
            INameGuidObject trace = null;

            IVisualElemMember mbTrace = visualElem.GetVisualElemMember(TRACE_OBJECT_MEMBER);

            if (visualElem is IVisualElem8 && mbTrace != null && mbTrace.Value != null)
            {
                trace = mbTrace.Value as INameGuidObject;
            }

            if (trace == null)
            {
                return null;
            }

            Rectangle position = this.GetPosition(visualElem);

            bool bShowCursor = this.IsShowCursor(visualElem);

            return new ElementConfigurationTrace(trace, position, bShowCursor);
        }
    }

     // ****************************************************************************************************************
     // ElementConverterTraceToRuntimeTrace
     // ****************************************************************************************************************

    internal class ElementConfigurationRuntimeTrace : ElementConfigurationTraceCommon
    {
        internal ElementConfigurationRuntimeTrace(ITraceMgrPacket trace, Rectangle position, bool bShowCursor) : base(position, bShowCursor)
        {
            _trace = trace;
        }

        internal ITraceMgrPacket Trace
        {
            get { return _trace; }
        }

        private ITraceMgrPacket _trace;
    }

    /// <summary>
    /// Converts "VisuFbElemTrace" elements into runtime trace elements that carry a trace manager
    /// packet.
    /// </summary>
    [TypeGuid("{F656CC1F-97F5-4B3C-909A-93315CADE675}")]
    public sealed class ElementConverterTraceToRuntimeTrace: TraceElementConverter, IElementConverter
    {
        protected override string TypeNameToReplace
        {
            get { return "VisuFbElemTrace"; }
        }
	
        /// <summary>
        /// Unlike the other direction, this always builds a new element. The configuration is never
        /// null, though its packet is null when no trace object was found.
        /// </summary>
        protected override IVisualElem ReplaceElement(IMetaObject moVisu, IVisualElem visualElem)
        {
            IMetaObjectStub mosApplTrace;

            ElementConfigurationRuntimeTrace configuration = this.DetermineConfiguration(visualElem, moVisu.ProjectHandle, out mosApplTrace);
           
            IVisualElemCreatorFactory vecFactory = new VisualElemCreatorFactory();
            IRuntimeTraceCreator elementCreator = (IRuntimeTraceCreator)vecFactory.CreateInstance("VisuFbElemRuntimeTrace");
            elementCreator.Position = configuration.Position;
            // The container wraps the converted packet; its Element is set only once the new
            // element has been created.
            ITraceMgrPacketContainer containerPacket = new PELTELOR.ElreVia.VisualElem.RendererEditor.Trace.ElementPacketBundle();
            containerPacket.Packet = configuration.Trace;
            elementCreator.Packet = containerPacket;
            elementCreator.ShowCursor = configuration.ShowCursor;

            // Finds the application that owns the visualization, so it can be compared with the
            // application that owns the trace object.
            IMetaObjectStub mosApplication = APEnvironment.ObjectMgrUtilities.FindOwningObject(
                moVisu.ProjectHandle, moVisu.ObjectGuid, typeof(IApplicationObject));

            // A visualization outside any application (mosApplication null) differs from every
            // application of a trace.
            if (mosApplTrace != null && (mosApplication == null || !mosApplTrace.ObjectGuid.Equals(mosApplication.ObjectGuid)))
            {
                // Application is only stored in new runtime trace if it differs from the application containing the visualization
                INameGuidObject traceApplication = new NameGuidObject();
                traceApplication.Name = APEnvironment.ObjectMgrUtilities.GetFullApplicationName(mosApplTrace);
                traceApplication.Guid = mosApplTrace.ObjectGuid;

                elementCreator.Application = traceApplication;
            }

            IVisualElem destinationElem = elementCreator.CreateVisualElement(visualElem.InstanceName);

            containerPacket.Element = destinationElem;

            // The old element's Trace reference is carried over onto the new element under
            // TRACE_OBJECT_MEMBER. This happens only when the new element implements IVisualElem8
            // and the old value is not null.
            IVisualElemMember mbTrace = visualElem.GetVisualElemMember("Trace");

            if (destinationElem is IVisualElem8 && mbTrace != null && mbTrace.Value != null)
            {
                IVisualElemMember mbTraceDestination = ((IVisualElem8)destinationElem).GetVisualElemMember(TRACE_OBJECT_MEMBER, true, mbTrace.Value);
            }

            return destinationElem;
        }

        /// <summary>
        /// Turns the referenced trace object into a packet through CopyFromTraceDialogController.
        /// It clears bGenerateVisuCode on both the read copy and a copy fetched for modification,
        /// and stores the latter. A non-empty packet name from the reference overrides the
        /// converted name. mosApplTrace is the application owning the trace object, or null when no
        /// trace object was found. Position and cursor flag are read in every case.
        /// </summary>
        private ElementConfigurationRuntimeTrace DetermineConfiguration(IVisualElem visualElem, int iProjectHandle, out IMetaObjectStub mosApplTrace)
        {
            mosApplTrace = null;

            ITraceMgrPacket packet = null;
            string stPacketName;

            IMetaObject moTrace = this.FindTraceObject(visualElem, iProjectHandle, out stPacketName);

            if (moTrace != null)
            {
                ITraceObjectConverter traceObjectConvert = new PELTELOR.ElreVia.VisualElem.Trace.Copy.CopyFromTraceDialogController();
                ITraceObject6 tobj = moTrace.Object as ITraceObject6;
                // tobj is null when the object is not an ITraceObject6, and it is still passed to
                // Convert.
                packet = traceObjectConvert.Convert(tobj);

                if (tobj != null)
                {
                    if (tobj.Record != null)
                    {
                        // this object will not be stored...
                        tobj.Record.bGenerateVisuCode = false;

                        // but to force recompile of old objects...
                        APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(moTrace.ProjectHandle, moTrace.ObjectGuid);

                        // As in the other converter, failures while fetching or changing the
                        // modifiable copy are swallowed, and the finally block still stores any
                        // fetched object.
                        try
                        {
                            moTrace = APEnvironment.ObjectMgr.GetObjectToModify(moTrace.ProjectHandle, moTrace.ObjectGuid);

                            if (moTrace.Object is ITraceObject6)
                            {
                                tobj = (ITraceObject6) moTrace.Object;

                                ITraceRecord traceRecord = tobj.Record;

                                traceRecord.bGenerateVisuCode = false;
                            }
                        }
                        catch
                        {
                        }
                        finally
                        {
                            if (moTrace != null)
                            {
                                APEnvironment.ObjectMgr.SetObject(moTrace, true, null);
                            }
                        }
                    }
                }

                if (!String.IsNullOrEmpty(stPacketName))
                {
                    packet.PacketName = stPacketName;
                }

                mosApplTrace = APEnvironment.ObjectMgrUtilities.FindOwningObject(iProjectHandle, moTrace.ObjectGuid, typeof(IApplicationObject));
            }

            Rectangle position = this.GetPosition(visualElem);

            bool bShowCursor = this.IsShowCursor(visualElem);

            return new ElementConfigurationRuntimeTrace(packet, position, bShowCursor);
        }

        /// <summary>
        /// Splits the reference name at its last dot. The head is the trace object path and the
        /// tail is the packet name, so "A.B.P" gives the object "A.B" and the packet "P". The
        /// reference itself keeps its whole name.
        /// </summary>
        private IMetaObject FindTraceObject(IVisualElem visualElem, int iProjectHandle, out string stPacketName)
        {
            stPacketName = null;

            IMetaObject moTrace = null;

            // First tries the reference's Guid. An unknown Guid raises InvalidObjectGuidException,
            // which is caught so the lookup by name can run.
            IVisualElemMember elemMember = visualElem.GetVisualElemMember("Trace");

            if (elemMember != null && elemMember.Value is INameGuidObject)
            {
                INameGuidObject ngObject = (INameGuidObject)elemMember.Value;

                string[] names = ngObject.Name.Split('.');
                string stObjectName = String.Join(".", names, 0, names.Length - 1);
                stPacketName = names[names.Length - 1];

                try
                {
                    moTrace = APEnvironment.ObjectMgr.GetObjectToRead(iProjectHandle, ngObject.Guid);
                }
                catch (InvalidObjectGuidException)
                {
                }

                // Fallback by name: searches for an ITraceObject called by the object path, with
                // device, application and trace object types as the search scope. If that also
                // fails, null is returned and the caller builds a configuration with a null
                // packet.
                if (moTrace == null)
                {
                    List<Type> lstScope = new List<Type>();
                    lstScope.Add(typeof(IDeviceObject));
                    lstScope.Add(typeof(IApplicationObject));
                    lstScope.Add(typeof(ITraceObject));

                    IMetaObjectStub mosTrace = APEnvironment.ObjectMgrUtilities.FindObject(iProjectHandle, typeof(ITraceObject), stObjectName,
                        lstScope);

                    if (mosTrace != null)
                    {
                        moTrace = APEnvironment.ObjectMgr.GetObjectToRead(iProjectHandle, mosTrace.ObjectGuid);
                    }
                }
            }

            return moTrace;
        }
    }
}
