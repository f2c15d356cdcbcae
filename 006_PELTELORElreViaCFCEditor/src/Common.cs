/*
 * Static helpers for the CFC graphical editor: shared identifiers, pens and drawing routines, plus
 * queries over the items of a CFC implementation object that find connections, free pins,
 * connected elements, pages, connection marks and whole networks of linked elements. Name and type
 * lookups go through the language model and fall back to other searches, and, where the caller
 * allows it, to a forced load of all libraries followed by a retry. Tooltip data for pins and
 * texts is built by finding an element's type, instance and pin texts by their position in its
 * text list. Editing helpers replace connection marks with direct connections through undoable
 * actions and keep the routing path table in step. Besides constants, the class keeps a lazily
 * created language model builder and an advanced-routing flag in static fields.
 */
namespace PELTELOR.ElreVia.CFCEditor
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
    using System.Diagnostics;
	using System.Drawing;
    using System.Drawing.Drawing2D;
	using System.Diagnostics.CodeAnalysis;
	using System.Linq;
	using System.Windows.Forms;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.Online;
	using PELTELOR.ElreVia.Core.Resources;
    using PELTELOR.ElreVia.Core.Views;
	using PELTELOR.ElreVia.CFCObject;
	using PELTELOR.ElreVia.Utilities;
    using PELTELOR.ElreVia.ApplicationObject;
    using PELTELOR.ElreVia.LanguageModelUtilities;

	/// <summary>
	/// Every member is static and the class is abstract, so it is never instantiated; callers use
	/// it as a namespace of helpers, and most methods read global editor, object and language model
	/// state through APEnvironment rather than taking it as arguments.
	/// </summary>
	internal abstract class Common
	{
		#region Common (public)

        /// <summary>
        /// Guid cannot be a C# constant, so these identifiers are static readonly fields, created
        /// once when the class is first used and compared by value wherever they are read.
        /// </summary>
        public static readonly Guid GUID_TOOLBOXVIEWFACTORY = new Guid("{1C243B97-28C7-494b-BF6C-4B158342FA86}");

		public static readonly Guid GUID_EDITUNDO			= new Guid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}");
		public static readonly Guid GUID_EDITREDO			= new Guid("{871B29A1-9E9F-47f9-A5CE-D56C40976743}");

		public static readonly Guid GUID_EDITCUT			= new Guid("{586FB001-60CA-4dd1-A2F9-F9319EE13C95}");
		public static readonly Guid GUID_EDITCOPY			= new Guid("{E76B8E0B-9247-41e7-93D5-80FE36AF9449}");
		public static readonly Guid GUID_EDITPASTE			= new Guid("{73A7678B-2707-44f6-963B-8A4B3C05A331}");
		public static readonly Guid GUID_EDITDELETE			= new Guid("{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}");
		public static readonly Guid GUID_EDITSELECTALL		= new Guid("{1C36CA5E-E26D-4edc-9AB7-C7D87690C328}");

		public static readonly Guid GUID_GOTODEFINITIONCOMMAND = new Guid("{D19A9182-FC62-4EA5-BD01-CAD58E092281}");

		public static readonly Guid GUID_PAGEORIENTED_CFCIMPLEMENTATIONOBJECT	= new Guid("{30124A67-851D-45EB-873A-0374FA1CFA68}");
		public static readonly Guid GUID_POUIMAGEPROPERTY						= new Guid("{BB741845-1EC5-4be9-BB0D-2CF7058AF574}");

		public static readonly Guid GUID_CFCOUTPUTELEMENT		= new Guid("{8D9E2B78-3EFE-4fe4-8160-F3A7381DDD8F}");
		public static readonly Guid GUID_CFCBOXELEMENT			= new Guid("{F5BECF35-B1F3-4274-B411-81D4B63A1516}");
		public static readonly Guid GUID_CFCJUMPELEMENT			= new Guid("{404FA8FC-32E0-49d9-B784-1152D85CE7B3}");
		public static readonly Guid GUID_CFCLABELELEMENT		= new Guid("{0ED44292-0B2C-49ee-B8BF-907DDCA2ABD0}");
		public static readonly Guid GUID_CFCRETURNELEMENT		= new Guid("{B3224749-F9D1-4135-A0DB-010F406D1105}");
		public static readonly Guid GUID_CFCCOMPOSERELEMENT		= new Guid("{A4751422-6E5B-4ae2-A4E0-8FFF1ADC15A8}");
		public static readonly Guid GUID_CFCCOMMENTELEMENT		= new Guid("{3487D131-7FD4-48ac-9E99-9E275C3B8FF8}");
		public static readonly Guid GUID_CFCSINKCONNECTIONMARK	= new Guid("{9e94943e-4951-4da7-a4e2-1f1bb71a6228}");

		public static readonly Guid GUID_VAR_IN_OUT_PIN			= new Guid("{1570565E-4CD5-490e-9211-F9985790D5DB}");

		public static readonly string ST_MINIMAL_NUMBER			= "minimal_number";
        public static readonly string ST_DEFAULT_NUMBER = "default_number";

        /// <summary>
        /// In a pin order attribute list, an entry equal to this character marks the place where
        /// every pin not named in the list is inserted; without it, unnamed pins are appended after
        /// the named ones.
        /// </summary>
        private static readonly char ATTRIBUTE_PIN_ORDER_SEPERATOR = '*';

        public static readonly IList<Guid> EXECUTIONORDER_ELEMENT_GUIDS = new List<Guid>()
        {
            GUID_CFCBOXELEMENT,
            GUID_CFCCOMPOSERELEMENT,
            GUID_CFCOUTPUTELEMENT,
            GUID_CFCJUMPELEMENT,
            GUID_CFCLABELELEMENT,
            GUID_CFCRETURNELEMENT
        };

        /// <summary>
        /// These pens are shared across all calls: GetPenForConnection hands out the two monitoring
        /// pens directly for boolean values, so a caller that disposed one would break drawing
        /// everywhere else. The monitoring pens are 3 pixels wide, so live boolean lines stand out
        /// against the 1-pixel default and selection pens.
        /// </summary>
        public static readonly Pen PEN_MONITORING_BOOL_TRUE = new Pen(Color.Blue, 3);
        public static readonly Pen PEN_MONITORING_BOOL_FALSE = new Pen(Color.Black, 3);
        public static readonly Pen PEN_SELECTEDCONNECTION = new Pen(Color.Red);
		public static readonly Pen PEN_DEFAULT = new Pen(Color.Black);

		public static readonly int SHADOW_DISTANCE = 1;
		/// <summary>
		/// ControlPaint.LightLight returns a very light tint of the given colour, so shadows are
		/// drawn in pale gray and colliding shadows in pale red, 3 pixels wide and offset by 1
		/// pixel.
		/// </summary>
		public static readonly Color SHADOW_COLOR = ControlPaint.LightLight(Color.Gray);
		public static readonly Color SHADOW_COLLISION_COLOR = ControlPaint.LightLight(Color.Red);
		public static readonly int SHADOW_WIDTH = 3;

        public static readonly Version V3_4_1_0 = new Version(3, 4, 1, 0);

        /// <summary>
        /// Cache behind the LMBuilder property; it stays null until first read, and stays null
        /// again if the manager's builder does not implement the version 4 interface, so creation
        /// is retried on the next read.
        /// </summary>
        private static ILanguageModelBuilder4 s_lmBuilder = null;

        /// <summary>
        /// Looks up the first focused UI element of type CFCEditor on each read, so the result may
        /// be null when no CFC editor has focus; FindSignaturesByName reads it to decide whether
        /// the editor's POU is excluded from the build.
        /// </summary>
        public static CFCEditor FocusedCFCEditor
		{
			get { return UIHelper.GetFirstFocusedUiElement<CFCEditor>(); }
		}

        public static bool IsEditingCFCObject
        {
            get
            {
                // Only the front editor view is examined, so this reports false whenever a non-CFC
                // editor is in front, even if CFC editors are open behind it.
                IEditorView editorView = APEnvironment.Engine.Frame.EditorViewInFront;
                if (editorView != null)
                {
                    // Existence is checked first so that the metadata stub is only requested for
                    // an object that is still present in the project.
                    if (APEnvironment.ObjectMgr.ExistsObject(editorView.Editor.ProjectHandle, editorView.Editor.ObjectGuid))
                    {
                        IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(editorView.Editor.ProjectHandle, editorView.Editor.ObjectGuid);
                        Debug.Assert(metaObjectStub != null);
                        // Works from the stub's list of embedded object types, so the answer comes
                        // from type metadata alone without loading the object; one embedded type
                        // assignable to the CFC implementation interface is enough for true.
                        var embeddedObjectTypes = metaObjectStub.EmbeddedObjectTypes;
                        if (embeddedObjectTypes != null)
                        {
                            foreach (var embType in embeddedObjectTypes)
                            {
                                if (typeof(ICFCImplementationObject).IsAssignableFrom(embType))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Loads the front editor's object for reading and returns its first embedded object that
        /// is a CFC implementation, or null when there is no front view, no embedded objects, or
        /// none of them is CFC.
        /// </summary>
        public static ICFCImplementationObject EditedCFCObject
        {
            get
            {
                IEditorView editorView = APEnvironment.Engine.Frame.EditorViewInFront;
                if (editorView != null)
                {
                    IMetaObject pouMetaObject = APEnvironment.ObjectMgr.GetObjectToRead(editorView.Editor.ProjectHandle, editorView.Editor.ObjectGuid);
                    Debug.Assert(pouMetaObject != null);
                    var embeddedObjects = pouMetaObject.Object.EmbeddedObjects;
                    if (embeddedObjects != null)
                    {
                        foreach (var embObj in embeddedObjects)
                        {
                            if (embObj is ICFCImplementationObject)
                            {
                                return (ICFCImplementationObject)embObj;
                            }
                        }
                    }
                }

                return null;
            }
        }

		#endregion

        #region Common (internal)

        /// <summary>
        /// Picks the pen for drawing a connection from its monitoring state. With an online
        /// reference, a flow-controlled variable that was not reached gets a new gray pen; a
        /// reached one in Good state gets blue or black by its boolean value, or a new plain black
        /// pen if the value is not boolean; otherwise a Good boolean gets blue or black. Offline, a
        /// boolean connection uses its stored value. Null is returned when no case applies, and the
        /// caller keeps its own pen.
        /// </summary>
        internal static Pen GetPenForConnection(ICFCMonitoringConnection connection)
        {
            Pen retVal = null;
            if (connection.OnlineVarRef != null)
            {
                // Monitoring is resumed each time the pen is requested, before the reference's
                // flags, state and value are read below.
                connection.OnlineVarRef.ResumeMonitoring();

                // The interface test guards the casts: references that do not implement the
                // extended interface carry no flow-control information and go straight to the
                // plain boolean branch.
                if (connection.OnlineVarRef is IOnlineVarRef5 && ((IOnlineVarRef5)connection.OnlineVarRef).FlowControl == true
                    && ((IOnlineVarRef5)connection.OnlineVarRef).Reached == false)
                {
                    retVal = new Pen(Color.Gray);
                }
                else if (connection.OnlineVarRef is IOnlineVarRef5 && ((IOnlineVarRef5)connection.OnlineVarRef).FlowControl == true
                    && ((IOnlineVarRef5)connection.OnlineVarRef).Reached == true
                    && connection.OnlineVarRef.State == VarRefState.Good)
                {
                    bool bValue;
                    // Boolean.TryParse ignores case and surrounding white space, so a value
                    // rendered as "TRUE" or "True" gives the blue pen and "FALSE" the black one; a
                    // value such as "1" fails to parse.
                    if (Boolean.TryParse(connection.OnlineVarRef.Value.ToString(), out bValue))
                    {
                        retVal = bValue ? PEN_MONITORING_BOOL_TRUE : PEN_MONITORING_BOOL_FALSE;
                    }
                    else
                    {
                        // A reached flow-control value that is not boolean still gets a visible
                        // pen, unlike the plain boolean branch, which leaves the result null when
                        // parsing fails.
                        retVal = new Pen(Color.Black);
                    }
                }
                else if (connection.TypeClass == TypeClass.Boolean && connection.OnlineVarRef.State == VarRefState.Good)
                {
                    bool bValue;
                    if (Boolean.TryParse(connection.OnlineVarRef.Value.ToString(), out bValue))
                    {
                        retVal = bValue ? PEN_MONITORING_BOOL_TRUE : PEN_MONITORING_BOOL_FALSE;
                    }
                }
            }
            else
            {
                // Offline, only boolean connections with a stored value get a pen; every other
                // connection returns null.
                if (connection.TypeClass == TypeClass.Boolean && connection.Value != null)
                {
                    bool bValue;
                    if (Boolean.TryParse(connection.Value.ToString(), out bValue))
                    {
                        retVal = bValue ? PEN_MONITORING_BOOL_TRUE : PEN_MONITORING_BOOL_FALSE;
                    }
                }
            }

            return retVal;
        }

		/// <summary>
		/// Applies one pen to the pin cells at both ends of a connection, so a whole link is
		/// highlighted together. Pin ids are resolved through the adapter; an end without a cell,
		/// or whose cell is not a pin cell, is skipped, and a null connection changes nothing.
		/// </summary>
		internal static void SetPinPen(GfxEdAdapter adapter, ICFCConnection connection, Pen pen)
		{
			if (connection != null)
			{
				CFCPinCell cell1 = adapter.GetCellForItem(connection.SourcePinId) as CFCPinCell;
				if (cell1 != null)
				{
					cell1.Pen = pen;
				}

				CFCPinCell cell2 = adapter.GetCellForItem(connection.DestinationPinId) as CFCPinCell;
				if (cell2 != null)
				{
					cell2.Pen = pen;
				}
			}
		}

		/// <summary>
		/// Returns every connection that has the given pin object at either end, compared by
		/// reference. Connections whose source or destination pin is not resolved are left out, so
		/// passing a null pin yields an empty list: a null pin only matches unresolved ends, which
		/// the inner test then rejects.
		/// </summary>
		internal static IList<ICFCConnection> GetAssociatedConnections(ICFCImplementationObject implObj, ICFCPin pin)
		{
			if (implObj == null)
			{
				throw new ArgumentNullException("implObj");
			}

			LList<ICFCConnection> connections = new LList<ICFCConnection>();
			foreach (ICFCItem item in implObj.Items)
			{
				ICFCConnection connection = item as ICFCConnection;
				if (connection != null)
				{
					if (connection.SourcePin == pin || connection.DestinationPin == pin)
					{
						if (connection.SourcePin != null && connection.DestinationPin != null)
						{
							connections.Add(connection);
						}
					}
				}
			}

			return connections;
		}

		/// <summary>
		/// Collects connections that touch the pin into the given list; unlike
		/// GetAssociatedConnections it keeps connections whose other end is unresolved and appends
		/// to a list supplied by the caller.
		/// </summary>
		private static void LoadConnectionsFromImplementationObject(ICFCImplementationObject implObj, ICFCPin pin, LList<ICFCConnection> list)
		{
			foreach (ICFCItem child in implObj.Items.OfType<ICFCItem>())
			{
				ICFCConnection item = child as ICFCConnection;
				if (item != null)
				{
					if (item.SourcePin == pin || item.DestinationPin == pin)
					{
						list.Add(item);
					}
				}
			}
		}

		/// <summary>
		/// Finds the item that feeds input number index of an element. The result is the owner of
		/// the source pin of the only connection at that input; it is null when the index is past
		/// the last input, the input entry is not a pin, or the input has zero connections or more
		/// than one.
		/// </summary>
		internal static ICFCItem4 GetConnectedInputItem(ICFCImplementationObject implObj, ICFCElement element, int index)
		{
			if (implObj == null)
			{
				throw new ArgumentNullException("implObj");
			}

			if (element == null)
			{
				throw new ArgumentNullException("element");
			}
			ICFCItem4 el = null;
			// An index at or past the number of inputs is treated as "nothing connected" rather
			// than raising an error.
			if (index < element.Inputs.Count)
			{
				ICFCPin pin = element.Inputs[index] as ICFCPin;

				if (pin != null)
				{
					IList<ICFCConnection> connections = Common.GetAssociatedConnections(implObj, pin);
					if (connections != null)
					{
						if (connections.Count == 1)
						{
							if (connections[0].SourcePin != null)
							{
								el = connections[0].SourcePin.OwningList.Owner as ICFCItem4;
							}
							else
							{
								el = implObj.Find(connections[0].SourcePinId).OwningList.Owner as ICFCItem4;
							}
						}
					}
				}
			}
			return el;
		}

		/// <summary>
		/// Depth-first flood fill that gives the network number to the item and to every element
		/// reachable from it, upstream through its inputs and downstream through its outputs. The
		/// item is numbered before its neighbours are visited, so cycles end as soon as they meet
		/// an already numbered element. Items that are not elements, such as connections, are only
		/// numbered. Recursion depth grows with the length of a chain of linked elements.
		/// </summary>
		private static void MakeNetwork(ICFCItem item, int nNetworkNumber, LDictionary<long, int> itemIdToNetworkNumber, LDictionary<long, long> inputPinIdsToOutputPinIds, ICFCImplementationObject implObj)
		{
			Debug.Assert(item != null);
			Debug.Assert(itemIdToNetworkNumber != null);

			itemIdToNetworkNumber[item.Id] = nNetworkNumber;

			if (item is ICFCElement)
			{
				ICFCElement element = (ICFCElement)item;
				for (int i = 0; i < element.Inputs.Count; i++)
				{
					ICFCElement connectedElement = GetElementConnectedAtInput(element, i, inputPinIdsToOutputPinIds, implObj);
					if (connectedElement != null)
					{
						// A negative entry is the "not yet visited" mark set by SeperateNetworks;
						// any number of zero or more means the element already belongs to a
						// network.
						if (itemIdToNetworkNumber[connectedElement.Id] < 0)
						{
							// element is not included in a network yet
							MakeNetwork(connectedElement, nNetworkNumber, itemIdToNetworkNumber, inputPinIdsToOutputPinIds, implObj);
						}
					}
				}
				for (int i = 0; i < element.Outputs.Count; i++)
				{
					IEnumerable<ICFCElement> connectedElements = GetElementsConnectedAtOutput(element, i, inputPinIdsToOutputPinIds, implObj);
					foreach (ICFCElement connectedElement in connectedElements)
					{
						if (itemIdToNetworkNumber[connectedElement.Id] < 0)
						{
							// element is not included in a network yet
							MakeNetwork(connectedElement, nNetworkNumber, itemIdToNetworkNumber, inputPinIdsToOutputPinIds, implObj);
						}
					}
				}
			}
		}

		/// <summary>
		/// Looks up which element drives input nInput, using the input-to-output pin id map built
		/// by SeperateNetworks. Null is returned when the input entry is not a pin, the pin has no
		/// entry in the map, or the output pin cannot be found or has no owning list.
		/// </summary>
		private static ICFCElement GetElementConnectedAtInput(ICFCElement element, int nInput, LDictionary<long, long> inputPinIdsToOutputPinIds, ICFCImplementationObject implObj)
		{
			Debug.Assert(element != null);
			Debug.Assert((nInput >= 0));
			Debug.Assert((nInput < element.Inputs.Count));
			Debug.Assert(inputPinIdsToOutputPinIds != null);
			Debug.Assert(implObj != null);

			ICFCPin pin = element.Inputs[nInput] as ICFCPin;
			if (pin == null)
			{
				// unconnected input
				return null;
			}
			long outputPinId;
			if (!inputPinIdsToOutputPinIds.TryGetValue(pin.Id, out outputPinId))
			{
				// unconnected input
				return null;
			}
			ICFCPin connectedOutputPin = implObj.Find(outputPinId) as ICFCPin;
			if (connectedOutputPin == null || connectedOutputPin.OwningList == null)
			{
				return null;
			}
			return connectedOutputPin.OwningList.Owner as ICFCElement;
		}

		/// <summary>
		/// Reverse lookup for fan-out: scans the whole input-to-output map for every input pin fed
		/// by this output and collects each owning element, so the cost grows with the number of
		/// connections in the object, once per output. An output feeding three inputs yields three
		/// elements.
		/// </summary>
		private static IEnumerable<ICFCElement> GetElementsConnectedAtOutput(ICFCElement element, int nOutput, LDictionary<long, long> inputPinIdsToOutputPinIds, ICFCImplementationObject implObj)
		{
			Debug.Assert(element != null);
			Debug.Assert((nOutput >= 0));
			Debug.Assert((nOutput < element.Outputs.Count));
			Debug.Assert(inputPinIdsToOutputPinIds != null);
			Debug.Assert(implObj != null);

			LList<ICFCElement> connectedElements = new LList<ICFCElement>();

			ICFCPin pin = element.Outputs[nOutput] as ICFCPin;
			if (pin != null)
			{
				foreach (KeyValuePair<long, long> pair in inputPinIdsToOutputPinIds)
				{
					if (pair.Value == pin.Id)
					{
                        long connectedInputPinId = pair.Key;
						ICFCPin connectedInputPin = implObj.Find(connectedInputPinId) as ICFCPin;
						if (connectedInputPin == null || connectedInputPin.OwningList == null)
						{
							//unconnected input
							continue;
						}
						if (connectedInputPin.OwningList.Owner is ICFCElement)
						{
                            connectedElements.Add((ICFCElement)connectedInputPin.OwningList.Owner);
						}
					}
				}
			}
			return connectedElements;
		}

        /// <summary>
        /// Splits the items into groups of elements that are linked by connections. First it maps
        /// each resolved connection's destination pin id to its source pin id; then every non-page
        /// item is marked -1 and flood-filled from each still unmarked item; last, numbered items
        /// are gathered into lists. Example: boxes A and B joined by connection C, plus a lone box
        /// D: A gets network 0 and B is reached from it, C gets 1 alone, D gets 2; the lists are
        /// [A, B], [] and [D], and the empty one is dropped. The body runs lazily on each
        /// enumeration.
        /// </summary>
        internal static IEnumerable<IEnumerable<ICFCItem>> SeperateNetworks(ICFCImplementationObject impl)
		{
			LDictionary<long, long> inputPinIdsToOutputPinIds = new LDictionary<long, long>();
			foreach (ICFCItem item in impl.Items)
			{
				if (item is ICFCConnection)
				{
					ICFCConnection connection = (ICFCConnection)item;
					ICFCPin sourcePin = connection.SourcePin;
					ICFCPin destinationPin = connection.DestinationPin;
					if (sourcePin != null && destinationPin != null)
					{
						// Keyed by the destination pin, so each input maps to one output; if two
						// connections end at the same input, the later one in item order wins.
						inputPinIdsToOutputPinIds[destinationPin.Id] = sourcePin.Id;
					}
				}
			}

			// mark all items except pages as not yet visited
			LDictionary<long, int> itemIdsToNetworkNumber = new LDictionary<long, int>();
			// Network numbers are assigned in item order, so the order of the returned groups
			// follows the order of the first item of each group in the implementation object.
			int nNetworkCount = 0;
			foreach (ICFCItem item in impl.Items)
			{
				if (!(item is ICFCPage))
				{
					itemIdsToNetworkNumber[item.Id] = -1;
				}
			}

			foreach (ICFCItem current in impl.Items)
			{
				if (!(current is ICFCPage))
				{
					if (itemIdsToNetworkNumber[current.Id] < 0)
					{
						// element is not included in a network yet
						MakeNetwork(current, nNetworkCount, itemIdsToNetworkNumber, inputPinIdsToOutputPinIds, impl);
						nNetworkCount++;
					}
				}
			}

			// Every number from zero to the count minus one was given to at least the item that
			// started its flood fill, so each slot receives a list in the loop below and the final
			// filter never sees a null slot.
			LList<ICFCItem>[] networkLists = new LList<ICFCItem>[nNetworkCount];
			foreach (KeyValuePair<long, int> pair in itemIdsToNetworkNumber)
			{
				if (networkLists[pair.Value] == null)
				{
					networkLists[pair.Value] = new LList<ICFCItem>();
				}
				ICFCItem item = impl.Find(pair.Key);
				// Connections received their own network number during numbering but are not part
				// of any returned group, which is why a network made only of a connection ends up
				// empty and is dropped.
				if (!(item is ICFCConnection) && !(item is ICFCPage))
				{
					networkLists[pair.Value].Add(item);
				}
			}

			foreach (LList<ICFCItem> network in networkLists.Where(p => p.Count > 0))
			{
				yield return network;
			}
		}

		/// <summary>
		/// Works out the type class of the value a connection carries from its first expression
		/// text. A missing text or one containing "???" gives Unknown straight away. If the
		/// precompile context knows the identifier and its type, that type's class is returned.
		/// Otherwise the source element's statements are parsed behind an assignment to a dummy
		/// variable and the derived type class of the last unknown identifier reported is used. The
		/// result stays null when this fallback finds no pin, no statements or no unknown
		/// identifier, and becomes Unknown if the fallback throws.
		/// </summary>
		internal static TypeClass? GetTypeClass(IHost host, IPreCompileContext pcc, ICFCConnection connection, string stPOU)
		{
            TypeClass? tpc = null;
			string text = connection.GetExpression(0);
            if (text == null || text.Contains("???"))
            {
                return TypeClass.Unknown;
            }
            
            var identifierInfo = pcc.GetIdentifierInfo(host.ObjectGuid, text);

            if (identifierInfo == null || ((identifierInfo != null) && ((identifierInfo.Length == 0) || (identifierInfo[0].Type == null))))
            {
                // Uses the resolved source pin when there is one; otherwise the pin is found by id
                // in the host's implementation object.
                ICFCPin pin = (connection.SourcePin == null) ? host.ImplementationObject.Find(connection.SourcePinId) as ICFCPin : connection.SourcePin;
                try
                {
                    if (pin != null)
                    {
                        var elem = (pin == null || pin.OwningList == null) ? null : pin.OwningList.Owner as ICFCItem5;
                        if (elem != null && !String.IsNullOrEmpty(elem.FullStatementsNotImplicit))
                        {
                            // The dummy assignment makes the element's statements the right-hand
                            // side of an expression, so the parser reports the undeclared dummy as
                            // an unknown identifier together with its derived type.
                            LStringBuilder lazyInference = new LStringBuilder(" dummyCFCLazyInference := ");
                            lazyInference.AppendLine(elem.FullStatementsNotImplicit);

                            var unknownIdei = pcc.ParseForUnknownIdentifiers(lazyInference.ToString(), stPOU, String.Empty);
                            if (unknownIdei != null && unknownIdei.Length > 0)
                            {
                                tpc = unknownIdei[unknownIdei.Length - 1].DerivedType.Class;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    tpc = TypeClass.Unknown;
                }
            }
			else
			{
                tpc = identifierInfo[0].Type.Class;
			}

            return tpc;
		}

		/// <summary>
		/// Returns every connection with either end on one of the element's pins, found by
		/// comparing each resolved end's owning list by reference with the element's Inputs and
		/// Outputs lists. Unlike the pin overload, a connection qualifies as soon as one resolved
		/// end belongs to the element, even if the other end is unresolved.
		/// </summary>
		internal static IList<ICFCConnection> GetAssociatedConnections(ICFCImplementationObject implObj, ICFCElement element)
		{
			if (implObj == null)
			{
				throw new ArgumentNullException("implObj");
			}

			if (element == null)
			{
				throw new ArgumentNullException("element");
			}

			LList<ICFCConnection> connections = new LList<ICFCConnection>();
            
            foreach (var item in implObj.Items.OfType<ICFCConnection>())
			{
				ICFCConnection connection = item as ICFCConnection;
				if (connection != null)
				{
					if ((connection.SourcePin != null && connection.SourcePin.OwningList == element.Outputs)
						|| connection.SourcePin != null && connection.SourcePin.OwningList == element.Inputs
						|| connection.DestinationPin != null && connection.DestinationPin.OwningList == element.Outputs
						|| connection.DestinationPin != null && connection.DestinationPin.OwningList == element.Inputs)
					{
                        connections.Add(connection);
					}
				}
			}
			
			return connections;
		}

        public static void DrawLineMessageIndication(Graphics g, Pen pen, Rectangle rect)
        {
            g.DrawLine(pen, rect.Left, rect.Bottom - 3, rect.Right, rect.Bottom - 3);
            g.DrawLine(pen, rect.Left, rect.Bottom - 1, rect.Right, rect.Bottom - 1);
        }

        /// <summary>
        /// Draws a zigzag underline 2 pixels above the bottom edge, repeating every 4 pixels: a
        /// rise from (i, top) to (i+1, top-1), then a fall to (i+3, top+1). With Left 0, Right 10
        /// and Bottom 20, top is 18 and periods start at x = 0, 4 and 8, so the last fall ends at x
        /// = 11, one pixel past Right.
        /// </summary>
        public static void DrawWavyMessageIndication(Graphics g, Pen pen, Rectangle rect)
        {
            int top = rect.Bottom - 2;

            for (int i = rect.Left; i < rect.Right; i+=4)
            {
                g.DrawLine(pen, i, top, i + 1, top - 1);
                g.DrawLine(pen, i + 1, top - 1, i + 3, top + 1);
            }
        }

		/// <summary>
		/// Tests by pin id, not by object reference, so a connection counts even when its pin
		/// references are not resolved; it stops at the first match and throws for a null object or
		/// pin.
		/// </summary>
		public static bool IsConnected(ICFCImplementationObject implObj, ICFCPin pin)
		{
			if (implObj == null)
			{
				throw new ArgumentNullException("implObj");
			}

			if (pin == null)
			{
				throw new ArgumentNullException("pin");
			}

			foreach (ICFCItem item in implObj.Items)
			{
				ICFCConnection connection = item as ICFCConnection;
				if (connection != null)
				{
					if (connection.SourcePinId == pin.Id || connection.DestinationPinId == pin.Id)
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// A null variable counts as hidden, so callers that skip hidden variables also skip
		/// missing ones.
		/// </summary>
		public static bool IsHidden(IVariable variable)
		{
			if (variable == null)
			{
				return true;
			}

			return variable.HasAttribute(CompileAttributes.ATTRIBUTE_HIDE);
		}

		/// <summary>
		/// Chooses the icon from the identifier info's flags: the variable flag is checked first,
		/// then the signature flag; with neither set, the result is null. Only a null argument
		/// throws.
		/// </summary>
		public static Icon GetIcon(IIdentifierInfo iii)
		{
			if (iii == null)
			{
				throw new ArgumentNullException("iii");
			}

			if ((iii.Flags & IdentifierInfoFlags.InVarIdentifier) != 0)
			{
				return GetIcon(iii.Variable);
			}

			if ((iii.Flags & IdentifierInfoFlags.InSignatureIdentifier) != 0)
			{
				return GetIcon(iii.Signature);
			}

			return null;
		}

        /// <summary>
        /// Finds the signature's precompile context to learn which project holds the signature's
        /// object: an empty library path means the primary project, otherwise the project whose Id
        /// matches the path ignoring case. If no project matches, the handle stays -1, and any
        /// exception from the object lookup or icon request is turned into a null result.
        /// </summary>
        private static Icon GetIcon(ISignature signature)
        {
            if (signature == null)
            {
                return null;
            }

            IPreCompileContext pcc;
            APEnvironment.LanguageModelMgr.FindSignature(signature.ObjectGuid, out pcc);
            if (pcc == null)
            {
                return null;
            }

            int nProjectHandle = -1;
            string stLibraryPath = pcc.LibraryPath;
            if (stLibraryPath == null || stLibraryPath.Length == 0)
            {
                nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            }
            else
            {
                IProject[] projects = APEnvironment.Engine.Projects.Projects;
                Debug.Assert(projects != null);
                foreach (IProject project in projects)
                {
                    if (string.Compare(project.Id, stLibraryPath, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        nProjectHandle = project.Handle;
                        break;
                    }
                }
            }

            try
            {
                IMetaObjectStub pouMetaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, signature.ObjectGuid);
                Debug.Assert(pouMetaObject != null);

                // The frame is asked for the icon with false first and with true only when that
                // yields no icon, so the first form is preferred whenever it gives a result.
                Icon icon = APEnvironment.Engine.Frame.GetIconForObject(pouMetaObject, false);
                if (icon == null)
                {
                    icon = APEnvironment.Engine.Frame.GetIconForObject(pouMetaObject, true);
                }

                return icon;
            }
            catch
            {
                return null;
            }
        }

		/// <summary>
		/// Returns an icon by the first matching rule in a fixed priority order: input, output,
		/// in-out, static, temporary, constant, then property (with a separate icon when the
		/// property also carries the transition attribute), and finally a plain variable icon. A
		/// variable with several flags gets the icon of the first flag in this order; only a null
		/// variable yields null.
		/// </summary>
		private static Icon GetIcon(IVariable variable)
		{
			if (variable == null)
			{
				return null;
			}

			if (variable.GetFlag(Core.LanguageModel.VarFlag.Input))
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common), "PELTELOR.ElreVia.CFCEditor.Resources.VarInputSmall.ico");
			}

			if (variable.GetFlag(Core.LanguageModel.VarFlag.Output))
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common), "PELTELOR.ElreVia.CFCEditor.Resources.VarOutputSmall.ico");
			}

			if (variable.GetFlag(Core.LanguageModel.VarFlag.InOut))
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common), "PELTELOR.ElreVia.CFCEditor.Resources.VarInOutSmall.ico");
			}

			if (variable.GetFlag(Core.LanguageModel.VarFlag.Static))
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common), "PELTELOR.ElreVia.CFCEditor.Resources.VarStatSmall.ico");
			}

			if (variable.GetFlag(Core.LanguageModel.VarFlag.Temporary))
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common), "PELTELOR.ElreVia.CFCEditor.Resources.VarTempSmall.ico");
			}

			if (variable.GetFlag(Core.LanguageModel.VarFlag.Constant))
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common), "PELTELOR.ElreVia.CFCEditor.Resources.EnumSmall.ico");
			}

			if (variable.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
			{
				if (variable.HasAttribute(CompileAttributes.ATTRIBUTE_TRANSITION))
				{
					return APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common), "PELTELOR.ElreVia.CFCEditor.Resources.TransitionSmall.ico");
				}
				else
				{
					return APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common), "PELTELOR.ElreVia.CFCEditor.Resources.PropertySmall.ico");
				}
			}

            return APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common), "PELTELOR.ElreVia.CFCEditor.Resources.VarSmall.ico");
		}

		/// <summary>
		/// Looks up signatures by name with a chain of fallbacks, each tried only while nothing has
		/// been found: the plain lookup; then, if the focused CFC editor is excluded from the
		/// build, the overload that also takes Guid.Empty; then, if the name has a dot after its
		/// first character, the name with its prefix replaced by that prefix's declared type;
		/// finally, when bForceLoadLibraries is set, a forced library load and a retry. The results
		/// are lazy OfType sequences, so each Any call enumerates the lookup result again.
		/// </summary>
		internal static IEnumerable<ISignature2> FindSignaturesByName(int nProjectHandle, Guid callingObjectGuid, string stName, bool bForceLoadLibraries)
		{
            IEnumerable<ISignature2> foundSignatures = APEnvironment.LanguageModelMgr.FindSignaturesByName(nProjectHandle, callingObjectGuid, stName).OfType<ISignature2>();

            CFCEditor editor = Common.FocusedCFCEditor;

            if (foundSignatures == null || !foundSignatures.Any())
            {
                // falls das aktuelle POU nicht in der Build-Konfiguration ist, lädt FFB aus Lib verwenden
                if (editor != null && editor.IsExcludedFromBuild == true)
                {
                    foundSignatures = APEnvironment.LanguageModelMgr.FindSignaturesByName(nProjectHandle, Guid.Empty, callingObjectGuid, stName).OfType<ISignature2>();
                }
            }

            // A dot at position 0 does not count, so a name that only starts with a dot never
            // tries the type-prefix rewrite.
            int lastDotIndex = stName.LastIndexOf('.');

            if (foundSignatures == null || !foundSignatures.Any())
            {
                // falls der Typname den Namespace enthält, diesen durch den Typ ersetzen
                if (lastDotIndex > 0)
                {
                    try
                    {
                        string stNamespace = stName.Substring(0, lastDotIndex);
                        string newName = String.Empty;

                        // Example: for "inst.Name", where inst is declared in the calling POU with
                        // type T, the prefix "inst" is replaced by "T" and "T.Name" is looked up;
                        // when the prefix has no known type the prefix comes back empty and the
                        // search is skipped. Any exception in this step leaves the previous empty
                        // result in place.
                        string stTypePrefix = GetTypePrefix(stName, callingObjectGuid);
                        if (!String.IsNullOrEmpty(stTypePrefix))
                        {
                            newName = stName.Replace(stNamespace, stTypePrefix);
                            foundSignatures = APEnvironment.LanguageModelMgr.FindSignaturesByName(nProjectHandle, callingObjectGuid, newName).OfType<ISignature2>();
                        }
                    }
                    catch { }

                }
            }

            if ((foundSignatures == null || !foundSignatures.Any()) && bForceLoadLibraries)
			{
				ForceLoad();
                // After the forced load the retry uses the overload with Guid.Empty, not the plain
                // lookup that was tried first.
                foundSignatures = APEnvironment.LanguageModelMgr.FindSignaturesByName(nProjectHandle, Guid.Empty, callingObjectGuid, stName).OfType<ISignature2>();
			}

			return foundSignatures;
		}

        /// <summary>
        /// gets the type of the part before the last dot of a type name: inst.Name -> type of inst
        /// </summary>
        /// <param name="stTypeString">the name the user has entered in the box</param>
        /// <param name="callingObjectGuid">the POU guid</param>
        /// <returns>the prefix</returns>
        internal static string GetTypePrefix(string stTypeString, Guid callingObjectGuid)
        {
            // Example: "inst.Name" gives "inst", which is resolved in the calling POU's precompile
            // context, and the string form of its type is returned. An empty string comes back
            // when there is no dot after the first character, no precompile context, no identifier
            // info, or no type on its first entry.
            int lastPointIndex = stTypeString.LastIndexOf('.');
            if (lastPointIndex > 0)
            {
                string namespaceName = stTypeString.Substring(0, lastPointIndex);
                IPreCompileContext pcc;
                APEnvironment.LanguageModelMgr.FindSignature(callingObjectGuid, out pcc);
                if (pcc != null)
                {
                    var identifierInfo = pcc.GetIdentifierInfo(callingObjectGuid, namespaceName);
                    if (identifierInfo != null && identifierInfo.Length > 0)
                    {
                        var variable = identifierInfo[0];
                        if (variable != null && variable.Type != null)
                        {
                            return variable.Type.ToString();
                        }
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// True only when at least one item is selected, the compiler version check passes, and
        /// every selected item resolves to an element of the sixth interface version whose
        /// CanForceValue is true; a selected pin or any other item makes the whole answer false.
        /// </summary>
        internal static bool CanPrepareBoxForForce(GfxEdAdapter adapter)
        {
            if (adapter == null)
            {
                return false;
            }
            if (adapter.SelectedItems.Length == 0)
            {
                return false;
            }

            // The four numbers form a version threshold; below it, preparing a box for forcing is
            // never offered.
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(0x03, 0x05, 0x0B, 0x00))
            {
                foreach (var item in adapter.SelectedItems)
                {
                    var element = adapter.Host.ImplementationObject.Find(item) as ICFCElement6;
                    if (element != null)
                    {
                        if (element.CanForceValue == false)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// True only for exactly one selected item while the host has an online instance path: the
        /// item must be an output pin whose owner is a box element called as a function block and
        /// already Forced. A selected input pin returns false inside the loop, and a selected item
        /// that is not a pin falls through to the final false.
        /// </summary>
        internal static bool CanForceValue(GfxEdAdapter adapter)
        {
            if (adapter == null)
            {
                return false;
            }
            if (adapter.SelectedItems.Length != 1)
            {
                return false;
            }

            if (String.IsNullOrEmpty(adapter.Host.OnlineState.InstancePath))
            {
                return false;
            }

            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(0x03, 0x05, 0x0B, 0x00))
            {
                foreach (var item in adapter.SelectedItems)
                {
                    var pin = adapter.Host.ImplementationObject.Find(item);
                    if (pin is ICFCPin)
                    {
                        if ((pin as ICFCPin).Direction == PinDirection.Output)
                        {
                            var element = (pin.OwningList?.Owner as ICFCElement6);
                            if (element != null)
                            {
                                if (TypeGuidAttribute.FromObject(element).Guid == APEnvironment.CFCBoxElementTypeGuid
                                  && element.KindOfCall == KindOfCall.FunctionBlock
                                  && element.Forced)
                                {
                                    return true;
                                }
                            }
                        }
                        return false;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Plain signature lookup by object guid with one retry after a forced library load; the
        /// retry happens only when the first result is null and the caller allows forcing. precom
        /// receives the context from whichever lookup ran last.
        /// </summary>
        internal static ISignature2 FindSignature(Guid guidObject, out IPreCompileContext precom, bool bForceLoadLibraries)
		{
			ISignature2 signature = APEnvironment.LanguageModelMgr.FindSignature(guidObject, out precom) as ISignature2;

			if (signature == null && bForceLoadLibraries)
			{
				ForceLoad();
				signature = APEnvironment.LanguageModelMgr.FindSignature(guidObject, out precom) as ISignature2;
			}

			return signature;
		}

        
        /// <summary>
        /// gets all variables sorted (if attribute at this signature exists) and appends elements the are not in the
        /// pin order at the end of the signature
        /// </summary>
        /// <param name="sign">the signature</param>
        /// <param name="bForceLoadLibraries">should the libraries be loaded if neccessary</param>
        /// <returns>sorted signature</returns>
        internal static IVariable2[] LMM4_GetAllVariables(ISignature2 sign, bool bForceLoadLibraries)
        {
            // As in FindSignature, the forced library load and retry happen only when the first
            // call returns no variables and the caller allows it.
            IVariable2[] allVariables = APEnvironment.LanguageModelMgr.GetAllVariables(sign);

            if ((allVariables == null || allVariables.Length == 0) && bForceLoadLibraries)
            {
                ForceLoad();
                allVariables = APEnvironment.LanguageModelMgr.GetAllVariables(sign);
            }
            
            //only for this attributes ordering is supported so far:
			string[] orderedAttributes = 
			{
                CFCEditorAttributeProvider.ATTRIBUTE_PIN_PRESENTATION_ORDER_INPUTS.Name,
                CFCEditorAttributeProvider.ATTRIBUTE_PIN_PRESENTATION_ORDER_OUTPUTS.Name
			};

            // Builds the result in three blocks: inputs (including in-out variables), then
            // outputs, then every variable that is neither; within the first two blocks the order
            // comes from the signature's pin order attributes when present, and otherwise from the
            // signature itself.
            if (allVariables != null)
            {
                var orderedResult = new LList<IVariable2>(allVariables.Length);

                var inputPins = allVariables.Where(p => (p.GetFlag(VarFlag.Input) || p.GetFlag(VarFlag.InOut)));
                var outputPins = allVariables.Where(p => p.GetFlag(VarFlag.Output));
                var nonConstantPins = allVariables.Where(p => !p.GetFlag(VarFlag.Input) && !p.GetFlag(VarFlag.InOut) && !p.GetFlag(VarFlag.Output));

                foreach (string attributeName in orderedAttributes)
                {
                    // The first attribute name orders the input block and every other name orders
                    // the output block; both are lazy filters over allVariables, reevaluated each
                    // time they are enumerated.
                    var allPins = (attributeName == CFCEditorAttributeProvider.ATTRIBUTE_PIN_PRESENTATION_ORDER_INPUTS.Name) ? inputPins : outputPins;

                    IList<string> orderedNames;

                    if (!GetPinOrderFromAttribute(sign, attributeName, out orderedNames))
                    {
                        // no orderting element, just concatenate
                        orderedResult.AddRange(allPins);
                        continue;
                    }

                    // Example with inputs A, B and C and the attribute list "C, *, A": C is added,
                    // the separator inserts every input not named in the list (here B), then A,
                    // giving C, B, A. Names that match no pin, ignoring case, are skipped.
                    foreach (string variableName in orderedNames)
                    {
                        if (variableName == ATTRIBUTE_PIN_ORDER_SEPERATOR.ToString())
                        {
                            InsertUndefinedVariables(orderedResult, allPins, orderedNames);
                            continue;
                        }

                        IVariable2 variable = allPins.FirstOrDefault(p => p.OrgName.Equals(variableName, StringComparison.InvariantCultureIgnoreCase));
                        if (variable != null)
                        {
                            orderedResult.Add(variable);
                        }
                    }

                    // Without a separator in the list, the unnamed pins go after the named ones:
                    // the list "C" gives C, A, B.
                    if (orderedNames.IndexOf(ATTRIBUTE_PIN_ORDER_SEPERATOR.ToString()) < 0)
                    {
                        InsertUndefinedVariables(orderedResult, allPins, orderedNames);
                    }
                }

                // Variables that are neither inputs, in-outs nor outputs are appended unsorted
                // after both pin blocks.
                orderedResult.AddRange(nonConstantPins);

                return orderedResult.ToArray();
            }
            return allVariables;
        }

        /// <summary>
        /// Appends, in their original order, the variables whose OrgName matches no entry of the
        /// order list, ignoring case; the separator entry itself matches no variable, so it has no
        /// effect here.
        /// </summary>
        private static void InsertUndefinedVariables(LList<IVariable2> orderedResult, IEnumerable<IVariable2> allVariables, IList<string> orderedNames)
        {
            orderedResult.AddRange(allVariables.Where(p => !(orderedNames.Any(q => q.Equals(p.OrgName, StringComparison.InvariantCultureIgnoreCase)))));
        }

        /// <summary>
        /// Splits the attribute's value at commas and trims each entry: "a, b ,*" gives "a", "b"
        /// and "*". The out list is always created, even on a false result; false means there is no
        /// signature or no such attribute, or that reading the value threw.
        /// </summary>
        internal static bool GetPinOrderFromAttribute(ISignature sign, string stAttributeName, out IList<string> orderedNames)
        {
            orderedNames = new LList<string>();

            if (sign == null || !sign.HasAttribute(stAttributeName))
            {
                return false;
            }

            string listAttribut = sign.GetAttributeValue(stAttributeName);

            try
            {
                foreach (var pin in listAttribut.Split(','))
                {
                    orderedNames.Add(pin.Trim());
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

		/// <summary>
		/// Only reached when a lookup came back empty and its caller allowed forcing, so a lookup
		/// that succeeds the first time never triggers it; the primary project's loading is
		/// finished before the queued library precompile contexts are processed.
		/// </summary>
		private static void ForceLoad()
		{
			// force the loading of all libraries (AP and IL)
			APEnvironment.ObjectMgr.FinishLoadProject(APEnvironment.Engine.Projects.PrimaryProject.Handle);
			APEnvironment.LanguageModelMgr.ProcessQueuedLibraryPreCompileContexts(true);
		}

		/// <summary>
		/// Returns the operator a string consists of, or Operator.None. At most three tokens are
		/// read, stopping at the first terminator. Two shapes are accepted: one expression token
		/// whose operator is not Array, followed directly by the terminator; or an Array token,
		/// then a token whose operator is ArrayOrSeqBrackets, then the terminator. Any other token
		/// sequence gives None.
		/// </summary>
		internal static Operator GetOperator(string stString)
		{
			IScanner scan = APEnvironment.LanguageModelMgr.CreateScanner(stString, false, false, false, false);

			IToken t1;
			scan.GetNext(out t1);

            IToken t2 = null;
            IToken t3 = null;
            if (t1.Type != TokenType.Terminator)
            {
                scan.GetNext(out t2);
                if (t2.Type != TokenType.Terminator)
                {
                    scan.GetNext(out t3);
                }
            }

            if (t1.Type == TokenType.Expressions && scan.GetOperator(t1) != Operator.Array && t2 != null && t2.Type == TokenType.Terminator ||
                t1.Type == TokenType.Expressions && scan.GetOperator(t1) == Operator.Array && t2 != null && t2.Type == TokenType.Expressions && scan.GetOperator(t2) == Operator.ArrayOrSeqBrackets && t3 != null && t3.Type == TokenType.Terminator
                )
            {
                return scan.GetOperator(t1); 
            }

            return Operator.None;
		}

        /// <summary>
        /// Parses a single variable declaration and returns its name, with the declared type in the
        /// out parameter. A missing semicolon is added first, so "x : INT" is parsed as "x : INT;"
        /// and returns "x" with type INT. Only exactly one statement declaring exactly one name
        /// gives a name; for "a, b : INT" the type is still set, because it is read before the name
        /// count is checked, but the result is the empty string.
        /// </summary>
        public static string GetVariableToDeclare(string stDeclarationText, out IType type)
        {
            type = null;
            // add a semikolon, if there is none
            string text = stDeclarationText.Trim();
            if (!text.EndsWith(";"))
            {
                text += ";";
            }

            IScanner scan = APEnvironment.LanguageModelMgr.CreateScanner(text, false, false, false, false);
            IParser3 parser3 = APEnvironment.LanguageModelMgr.CreateParser(scan) as IParser3;
            if (parser3 != null)
            {
                ISequenceStatement sequenceStatement = parser3.ParseVariableDeclarationList() as ISequenceStatement;
                if (sequenceStatement != null)
                {
                    if (sequenceStatement.Statements.Length == 1)
                    {
                        IVariableDeclarationStatement variableDeclarationStatement = sequenceStatement.Statements[0] as IVariableDeclarationStatement;
                        if (variableDeclarationStatement != null)
                        {
                            type = variableDeclarationStatement.DeclaredType;

                            IExpression[] variableNames = variableDeclarationStatement.VariableNames;
                            if (variableNames != null && variableNames.Length == 1)
                            {
                                IVariableExpression varExp = variableNames[0] as IVariableExpression;
                                if (varExp != null)
                                {
                                    return varExp.Name;
                                }
                            }
                        }
                    }
                }
            }

            return string.Empty;
        }

		/// <summary>
		/// Returns the first input pin without a fully resolved connection, or null if every input
		/// is in use. Because the pin overload of GetAssociatedConnections ignores connections with
		/// an unresolved end, a pin whose only connection is unresolved counts as free here.
		/// </summary>
		internal static ICFCPin GetFreeInput(ICFCImplementationObject implObj, ICFCElement element)
		{
			Debug.Assert(implObj != null);
			Debug.Assert(element != null);
			foreach (ICFCPin pin in element.Inputs)
			{
				IList<ICFCConnection> lci = Common.GetAssociatedConnections(implObj, pin);
				if (lci == null || lci.Count == 0)
				{
					return pin;
				}
			}
			return null;
		}

		/// <summary>
		/// Same rule as GetFreeInput, applied to the output pins.
		/// </summary>
		internal static ICFCPin GetFreeOutput(ICFCImplementationObject implObj, ICFCElement element)
		{
			Debug.Assert(implObj != null);
			Debug.Assert(element != null);
			foreach (ICFCPin pin in element.Outputs)
			{
				IList<ICFCConnection> lci = Common.GetAssociatedConnections(implObj, pin);
				if (lci == null || lci.Count == 0)
				{
					return pin;
				}
			}
			return null;
		}

		/// <summary>
		/// Finds the text that names a pin from its position in the owner's text list. For boxes,
		/// selectors and composers the input texts come first in input order, followed by the
		/// output texts: with 2 inputs, input 1 uses Texts[1] and output 0 uses Texts[2]. Input and
		/// output elements keep their single text at index 0. A pin without an owning list, or with
		/// an element of another kind, gives null.
		/// </summary>
		internal static ICFCText GetTextForPin(ICFCPin pin)
		{
			ICFCElement element = (ICFCElement)(pin.OwningList == null ? null : pin.OwningList.Owner);

			if (element == null)
			{
				return null;
			}

			Guid elementTypeGuid = TypeGuidAttribute.FromObject(element).Guid;

			if (elementTypeGuid == APEnvironment.CFCBoxElementTypeGuid || elementTypeGuid == APEnvironment.CFCSelectorElementTypeGuid || elementTypeGuid == APEnvironment.CFCComposerElementTypeGuid)
			{
				ICFCText pinText = null;
				if (element.Inputs.IndexOf(pin) >= 0)
				{
					pinText = element.Texts[element.Inputs.IndexOf(pin)] as ICFCText;
				}
				else if (element.Outputs.IndexOf(pin) >= 0)
				{
					pinText = element.Texts[element.Inputs.Count + element.Outputs.IndexOf(pin)] as ICFCText;
				}
				return pinText;
			}
			else if (elementTypeGuid == APEnvironment.CFCInputElementTypeGuid || elementTypeGuid == APEnvironment.CFCOutputElementTypeGuid)
			{
				return (ICFCText)element.Texts[0];
			}

			return null;
		}

		/// <summary>
		/// Thin wrapper: finds the pin's text with GetTextForPin and builds the item info from that
		/// text, or returns null when the pin has no text.
		/// </summary>
		internal static ItemInfo GetItemInfoForPin(IPreCompileContext pcc, ICFCPin pin, Guid objectGuid, int projectHandle)
		{
			ICFCText text = GetTextForPin(pin);
			if (text != null)
			{
				return GetItemInfoForText(pcc, text, objectGuid, projectHandle);
			}

			return null;
		}

        internal static bool IsAskedForAdvancedRouting { get; set; }

        /// <summary>
        /// Shows an OK-only prompt stored under a fixed key, then switches off the advanced routing
        /// advice option; the result is true for every call.
        /// </summary>
        internal static bool CheckUserForAdvancedRoutingExplicit()
        {
            APEnvironment.MessageService.Prompt(Strings.ExplicitAdvancedRoutingInfoText, PromptChoice.OK, PromptResult.OK, "CFCEditorShowExplicitAdvancedRoutingText");
            OptionsHelper.AdviseAdvancedRouting = false;
            return true;
        }

		/// <summary>
		/// Builds tooltip item info for a text of an element. For boxes, the type name is at
		/// Texts[inputs + outputs] and an optional instance name right after it; a selector keeps
		/// its type name at Texts[0] and a composer at Texts[inputs]. A text that is neither of
		/// these is a pin text, resolved as a member of the box's type; otherwise the instance
		/// expression is resolved, and failing that the type's signature. Input and output elements
		/// resolve their own text as an expression. Any lookup that fails gives null.
		/// </summary>
		internal static ItemInfo GetItemInfoForText(IPreCompileContext pcc, ICFCText text, Guid objectGuid, int projectHandle)
		{
			ICFCElement element = text.OwningList != null && text.OwningList.Owner is ICFCElement ? (ICFCElement)text.OwningList.Owner : null;

			if (element == null)
			{
				return null;
			}

			Guid elementTypeGuid = TypeGuidAttribute.FromObject(element).Guid;

			if (elementTypeGuid == APEnvironment.CFCBoxElementTypeGuid || elementTypeGuid == APEnvironment.CFCSelectorElementTypeGuid || elementTypeGuid == APEnvironment.CFCComposerElementTypeGuid)
			{
				ICFCText textTypeName = null;

				if (elementTypeGuid == APEnvironment.CFCBoxElementTypeGuid)
				{
					textTypeName = element.Texts[element.Inputs.Count + element.Outputs.Count] as ICFCText;
				}
				else if (elementTypeGuid == APEnvironment.CFCSelectorElementTypeGuid)
				{
					textTypeName = element.Texts[0] as ICFCText;
				}
				else if (elementTypeGuid == APEnvironment.CFCComposerElementTypeGuid)
				{
					textTypeName = element.Texts[element.Inputs.Count] as ICFCText;
				}

				string stTypeText = textTypeName != null ? textTypeName.Text : null;

				ICFCText textInstance = null;
				// The instance text is read only when the list is long enough: with 2 inputs and 1
				// output the type is at index 3, and index 4 is read only when there are more than
				// 4 texts.
				if (elementTypeGuid == APEnvironment.CFCBoxElementTypeGuid && (element.Inputs.Count + element.Outputs.Count + 1) < element.Texts.Count)
				{
					textInstance = element.Texts[element.Inputs.Count + element.Outputs.Count + 1] as ICFCText;
				}

				string stInstance = textInstance != null ? textInstance.Text : null;

				string stInstanceMember = null;
				if (text != textTypeName && text != textInstance)
				{
					stInstanceMember = text.Text;
				}

				if (stInstanceMember != null)
				{
					// the pin belongs to a variable declared as type of the box so the varable should be searched in the block
					ISignature signature = FindSignatureByTypeText(projectHandle, objectGuid, stTypeText, element.KindOfCall);
					if (signature == null)
					{
						return null;
					}

					IVariable variable = null;
					// Signatures of the second interface version list their variables through the
					// language model manager; older signatures are searched through their All
					// list. Both compare the member name ignoring case and stop at the first
					// match.
					if (signature is ISignature2)
					{
						var varList = APEnvironment.LanguageModelMgr.GetAllVariables((ISignature2)signature);

						foreach (var item in varList)
						{
							if (String.Equals(stInstanceMember, item.OrgName, StringComparison.OrdinalIgnoreCase))
							{
								variable = item;
								break;
							}
						}
					}
					else
					{
						foreach (IVariable item in signature.All)
						{
							if (String.Equals(stInstanceMember, item.OrgName, StringComparison.OrdinalIgnoreCase))
							{
								variable = item;
								break;
							}
						}
					}

					if (variable == null)
					{
						return null;
					}

					// The variable's type name is resolved in the calling POU; when the box comes
					// from a library and that name resolves to a signature other than the box's
					// own, no item info is returned.
					var varType = pcc.GetIdentifierInfo(objectGuid, variable.Type.ToString());
					if (varType != null
                        && varType.Count() > 0
                        && !String.IsNullOrEmpty(signature.LibraryPath)
                        && varType[0].Signature != null
                        && signature.ObjectGuid != varType[0].Signature.ObjectGuid)
					{
						return null;
					}

                    string stTemp;
                    // The local path prefers the instance name over the type name: a box of type
                    // "TON" with instance "t1" gives "t1.Q" for pin Q, and "TON.Q" when the box
                    // has no instance text.
                    if (stInstance != null)
                    {
                        stTemp = String.Format("{0}.{1}", stInstance, stInstanceMember);
                    }
                    else if (stTypeText != null)
                    {
                        stTemp = String.Format("{0}.{1}", stTypeText, stInstanceMember);
                    }
                    else
                    {
                        stTemp = null;
                    }

					return GetItemInfo(pcc, signature, variable, stTemp);
				}
				else if (stInstance != null)
				{
					ISignature signature;
					IVariable variable = FindVariableByExpressionText(pcc, stInstance, objectGuid, out signature);
					if (variable == null)
					{
						return null;
					}
					return GetItemInfo(pcc, signature, variable, stInstance);
				}
				else if (stTypeText != null)
				{
					ISignature signature = FindSignatureByTypeText(projectHandle, objectGuid, stTypeText, element.KindOfCall);
					if (signature == null)
					{
						return null;
					}
					return GetItemInfo(pcc, signature, null, stTypeText);
				}
				else
				{
					return null;
				}
			}
			else if (elementTypeGuid == APEnvironment.CFCInputElementTypeGuid || elementTypeGuid == APEnvironment.CFCOutputElementTypeGuid)
			{
				ISignature signature;
				IVariable variable = FindVariableByExpressionText(pcc, text.Text, objectGuid, out signature);
				if (variable == null)
				{
					return null;
				}

				return GetItemInfo(pcc, signature, variable, text.Text);
			}

			return null;
		}

		/// <summary>
		/// Created on the first read and then reused for every later call; GetItemInfo uses it to
		/// reparse a string type whose length expression was rewritten with a namespace.
		/// </summary>
		public static ILanguageModelBuilder4 LMBuilder
		{
			get
			{
				if (s_lmBuilder == null)
				{
					s_lmBuilder = APEnvironment.LanguageModelMgr.CreateLanguageModelBuilder() as ILanguageModelBuilder4;
				}

				return s_lmBuilder;
			}
		}

        /// <summary>
        /// Removes a leading "PARAMS(...)" wrapper from a type text. Everything up to and including
        /// the last ')' is dropped. For example, "PARAMS(x)POINTER TO BYTE" becomes "POINTER TO
        /// BYTE".
        /// </summary>
        internal static string GetParamsBaseType(string stTypeCandidate)
        {
            // filter PARAMS type
            // PARAM type is sometimes pretended as "PARAMS(...)POINTER TO BYTE" instead of "POINTER TO BYTE"
            string newTypeCandidate = stTypeCandidate;
            try
            {
                // A ')' is required after the first character; a text that starts with "PARAMS"
                // but has no closing parenthesis is returned unchanged, and the comparison of the
                // prefix ignores case.
                if (newTypeCandidate.StartsWith("PARAMS", StringComparison.InvariantCultureIgnoreCase) &&
                    newTypeCandidate.LastIndexOf(")") > 0)
                {
                    newTypeCandidate = newTypeCandidate.Substring(newTypeCandidate.LastIndexOf(")") + 1);
                }
            }
            catch(Exception)
            {
                newTypeCandidate = stTypeCandidate;
            }

            return newTypeCandidate;
        }

		/// <summary>
		/// Collects the data for a tooltip: the variable's type, its namespace, and whether the
		/// type may only be used qualified. User-defined types are checked through the pre-compile
		/// utilities when these support it, otherwise through the library table of the signature
		/// the type name resolves to. The symbol text itself comes from the tooltip service.
		/// Without a variable, type, namespace and qualified flag stay at null, null and false.
		/// </summary>
		private static ItemInfo GetItemInfo(IPreCompileContext pcc, ISignature signature, IVariable variable, string localInstancePath)
		{
			IType type = null;
			string stNamespace = null;
			bool bQualifiedOnly = false;

			if (variable != null && variable.Type != null)
			{
				type = variable.Type;

				if (type.Class == TypeClass.UserDef)
				{
					IUserdefType udt = variable.Type as IUserdefType;

                    IPreCompileUtilities10 preCompileUtils = APEnvironment.LanguageModelUtilities.PreCompileUtils as IPreCompileUtilities10;
                    if (preCompileUtils != null)
                    {
                        string qualName = null;
                        if (preCompileUtils.IsQualifiedOnly(udt, pcc as Core.LanguageModel.IPreCompileContext12, out qualName))
                        {
                            bQualifiedOnly = true;
                            stNamespace = qualName;
                        }
                    }
                    else
                    {
                        ISignature[] sigs = pcc.FindSignature(type.ToString());
                        // The library table fallback is only used when the type name resolves to
                        // exactly one signature and that signature comes from a library.
                        if (sigs != null && sigs.Length == 1)
                        {
                            ISignature calledSignature = sigs[0];

                            IPreCompileContext12 pcc12 = pcc as IPreCompileContext12;
                            ILibraryTable3 lib3 = pcc12.LibraryTable as ILibraryTable3;
                            if (lib3 != null && !String.IsNullOrEmpty(calledSignature.LibraryPath))
                            {
                                stNamespace = lib3.GetNamespaceOfLibrary(calledSignature.LibraryPath, pcc12);
                                bQualifiedOnly = lib3.GetQualifiedOnly(pcc, calledSignature.LibraryPath);
                            }
                        }
                    }
				}
                    // if STRING(PATH.PATHLENGTH), generel also WSTRING()
				else if (type.Class == TypeClass.String || type.Class == TypeClass.WString)
				{
					IExpression len = null;
					string stHeadOfExp = null;
					if (type.Class == TypeClass.String)
					{
						len = ((IStringType)type).LengthExpression;
						stHeadOfExp = "STRING";
					}
					else
					{
						len = ((IWStringType)type).LengthExpression;
						stHeadOfExp = "WSTRING";
					}

					// Only a symbolic length needs rewriting: when the signature's library may
					// only be used qualified, the length expression gets the library namespace and
					// the type is reparsed, so STRING(LEN) in a library with namespace "lib"
					// becomes STRING(lib.LEN). Literal lengths keep the original type.
					if (len != null && len.IsLiteral == false)
					{
                        IPreCompileContext12 pcc12 = pcc as IPreCompileContext12;
						ILibraryTable3 lib3 = pcc12.LibraryTable as ILibraryTable3;
						if (lib3 != null && !String.IsNullOrEmpty(signature.LibraryPath))
						{
							bQualifiedOnly = lib3.GetQualifiedOnly(pcc, signature.LibraryPath);
							if (bQualifiedOnly)
							{
								string nsPath = lib3.GetNamespaceOfLibrary(signature.LibraryPath, pcc12);
								stHeadOfExp += "(" + nsPath + "." + len.ToString() + ")";
								type = Common.LMBuilder.ParseType(stHeadOfExp, true);
							}
						}
					}
				}
			}

			IToolTipService toolTipSrv = APEnvironment.CreateToolTipService();
			// The callback is registered before the tooltip is created so the service can read the
			// comment size limits while building the text.
			toolTipSrv.SetToolTipCommentSizeCallback(new ToolTipCommentSizeCallback(Common.ToolTipCommentSizeCallback));
			string stInfo = toolTipSrv.CreateSymbolInfoToolTip(pcc, signature, variable);

			return new ItemInfo(localInstancePath, stInfo, type, stNamespace, bQualifiedOnly);
		}

		/// <summary>
		/// Reads the two optional customization limits for tooltip comments; each stays null when
		/// its value is not set, leaving the size to the tooltip service.
		/// </summary>
		private static void ToolTipCommentSizeCallback(out int? nCommentWidth, out int? nCommentHeight)
		{
			nCommentWidth = null;
			nCommentHeight = null;
			if (APEnvironment.Engine.OEMCustomization.HasValue("CFCEditor", "MaxTooltipCommentLength"))
			{
				nCommentWidth = APEnvironment.Engine.OEMCustomization.GetIntValue("CFCEditor", "MaxTooltipCommentLength");
			}
			if (APEnvironment.Engine.OEMCustomization.HasValue("CFCEditor", "MaxTooltipCommentRowCount"))
			{
				nCommentHeight = APEnvironment.Engine.OEMCustomization.GetIntValue("CFCEditor", "MaxTooltipCommentRowCount");
			}
		}

		/// <summary>
		/// Resolves an expression in the object's context and uses only the first identifier info.
		/// signature is set to that entry's signature even when its variable is null, and the
		/// variable is returned as is, so callers check it for null.
		/// </summary>
		private static IVariable FindVariableByExpressionText(IPreCompileContext pcc, string stExpressionText, Guid objectGuid, out ISignature signature)
		{
			signature = null;
			IIdentifierInfo[] identInfos = pcc.GetIdentifierInfo(objectGuid, stExpressionText);
			if (identInfos == null || identInfos.Length == 0)
			{
				return null;
			}
			signature = identInfos[0].Signature;
			return identInfos[0].Variable;
		}

		/// <summary>
		/// Maps a box's type text to a signature by kind of call: function blocks and functions
		/// look up the whole name and take the first match; property getters and setters take the
		/// part before the last dot, so "FB_A.Prop" yields the signature of FB_A rather than of the
		/// property; actions split "FB_A.Reset" at the last dot and return the sub-signature of
		/// FB_A named "Reset", ignoring case. Other kinds, or a missing dot where one is needed,
		/// give null.
		/// </summary>
		private static ISignature FindSignatureByTypeText(int projectHandle, Guid objectGuid, string stTypeText, KindOfCall kindOfCall)
		{
			switch (kindOfCall)
			{
				case KindOfCall.FunctionBlock:
				case KindOfCall.Function:
				case KindOfCall.BuiltInFunction:
				case KindOfCall.XFunction:
					ISignature[] signatures = APEnvironment.LanguageModelMgr.FindSignaturesByName(projectHandle, objectGuid, stTypeText);
					if (signatures == null || signatures.Length == 0)
					{
						return null;
					}
					return signatures[0];
				case KindOfCall.Property_Getter:
				case KindOfCall.Property_Setter:
					int nPoint = stTypeText.LastIndexOf('.');
					if (nPoint < 0)
					{
						return null;
					}
					ISignature[] pouSignatures = APEnvironment.LanguageModelMgr.FindSignaturesByName(projectHandle, objectGuid, stTypeText.Substring(0, nPoint));
					if (pouSignatures == null || pouSignatures.Length == 0)
					{
						return null;
					}
					return pouSignatures[0];
				case KindOfCall.Action:
					int nDot = stTypeText.LastIndexOf('.');
					if (nDot < 0)
					{
						return null;
					}
					string stPOUName = stTypeText.Substring(0, nDot);
					string stAction = stTypeText.Substring(nDot + 1);
					ISignature[] actionOwnerSignatures = APEnvironment.LanguageModelMgr.FindSignaturesByName(projectHandle, objectGuid, stPOUName);
					if (actionOwnerSignatures == null || actionOwnerSignatures.Length == 0)
					{
						return null;
					}
					ISignature[] subSignatures = actionOwnerSignatures[0].SubSignatures;
					if (subSignatures != null)
					{
						foreach (ISignature subSignature in subSignatures)
						{
							if (string.Equals(subSignature.OrgName, stAction, StringComparison.OrdinalIgnoreCase))
							{
								return subSignature;
							}
						}
					}
					return null;
				default:
					return null;
			}
		}

		internal static IPreCompileContext GetPrecompileContext(int projectHandle, Guid objectGuid)
		{
			// The precompile context is the one of the application that contains the object, found
			// by walking up its parents.
			Guid guidApplication = Common.GetApplicationGuid(projectHandle, objectGuid);
			return APEnvironment.LanguageModelMgr.GetPrecompileContext(guidApplication);
		}

		/// <summary>
		/// Walks from the object up through its parents until an object whose type implements the
		/// application interface is found, and returns that object's guid. The walk ends at a
		/// parent guid of Guid.Empty, in which case Guid.Empty is returned.
		/// </summary>
		internal static Guid GetApplicationGuid(int projectHandle, Guid objectGuid)
		{
			Guid applicationGuid = Guid.Empty;
			Guid currentObjectGuid = objectGuid;
			while (currentObjectGuid != Guid.Empty)
			{
				IMetaObjectStub metaObjStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, currentObjectGuid);
				Debug.Assert(metaObjStub != null);
				if (typeof(IApplicationObject).IsAssignableFrom(metaObjStub.ObjectType))
				{
					applicationGuid = currentObjectGuid;
					break;
				}
				else
				{
					currentObjectGuid = metaObjStub.ParentObjectGuid;
				}
			}

			return applicationGuid;
		}

		/// <summary>
		/// Finds an element by id and copies metadata onto its parameters from the signature of its
		/// type. The type text is read at Texts[inputs + outputs] and the instance text at the next
		/// index. For a function block signature, the inputs are walked from last to first, and
		/// each input carrying the "input_constant" attribute updates the type parameter with the
		/// same identifier, ignoring case. The element is returned whether or not a signature is
		/// found.
		/// </summary>
		internal static ICFCElement4 GetElementFromObject(IHost host, long elementId)
		{
			ICFCElement4 element = host.ImplementationObject.Find(elementId) as ICFCElement4;
			Debug.Assert(element != null);

			string stTypeText = ((ICFCText)element.Texts[element.Inputs.Count + element.Outputs.Count]).Text;
			string stInstanceText = ((ICFCText)element.Texts[element.Inputs.Count + element.Outputs.Count + 1]).Text;

            var signatures = FindSignaturesByName(host.ProjectHandle, host.ObjectGuid, stTypeText, true);
            Debug.Assert(signatures != null);

            if (signatures.Any())
            {
                ISignature2 signature = signatures.First();
                for (int i = signature.AllInputs.Length - 1; i >= 0; i--)
                {
                    if (signature.POUType == Operator.Functionblock && signature.AllInputs[i].HasAttribute("input_constant"))
                    {
                        ICFCParameter2 sigParameter = GetParameterFromSignature(stInstanceText, signature.AllInputs[i]);

                        if (sigParameter != null)
                        {
                            // Do not check Type as Library Specifications are often incorrect!!
                            ICFCParameter2 firstParameter = element.Parameters.OfType<ICFCParameter2>().FirstOrDefault(p => p.Origin == ParameterOrigin.TypeParameter
                                && p.Identifier.Equals(sigParameter.Identifier, StringComparison.InvariantCultureIgnoreCase));

                            // take over category, unit, limits and description from the signature
                            firstParameter.Category = sigParameter.Category;
                            firstParameter.Unit = sigParameter.Unit;
                            firstParameter.Min = sigParameter.Min;
                            firstParameter.Max = sigParameter.Max;
                            firstParameter.Description = sigParameter.Description;
                        }
                    }
                }
			}
			return element;
		}

		/// <summary>
		/// Creates a new type parameter from a signature variable. Category, max, min and unit come
		/// from the matching attributes, each becoming an empty string when the attribute is
		/// absent; the description is the variable's comment. The initial value is set only when
		/// the variable has an initial expression, and a null variable gives null.
		/// </summary>
		internal static ICFCParameter2 GetParameterFromSignature(string stInstance, IVariable variable)
		{
			if (variable == null)
			{
				return null;
			}

			ICFCParameter2 parameter = APEnvironment.CreateCFCParameter();
			Debug.Assert(parameter != null);
            parameter.Identifier = variable.OrgName;
            parameter.Type = variable.Type;
			parameter.Category = Common.GetValueFromAttribute(variable, CFCEditorAttributeProvider.ATTRIBUTE_PARAMETER_CATEGORY.Name);
            parameter.Max = Common.GetValueFromAttribute(variable, CFCEditorAttributeProvider.ATTRIBUTE_PARAMETER_MAX.Name);
            parameter.Min = Common.GetValueFromAttribute(variable, CFCEditorAttributeProvider.ATTRIBUTE_PARAMETER_MIN.Name);
			parameter.Unit = Common.GetValueFromAttribute(variable, CFCEditorAttributeProvider.ATTRIBUTE_PARAMETER_UNIT.Name);
			parameter.Description = variable.Comment;
			parameter.Origin = ParameterOrigin.TypeParameter;
			parameter.Instance = stInstance;

			IExpression init = variable.Initial;
			if (init != null)
			{
				parameter.InitialValue = init.ToString();
			}

			return parameter;
		}

        internal static string GetPOUName(int projectHandle, Guid objectGuid)
		{
			IMetaObjectStub pouMetaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
			Debug.Assert(pouMetaObject != null);
			return pouMetaObject.Name;
		}

		/// <summary>
		/// Returns the first source connection mark whose name equals name ignoring case,
		/// optionally skipping the element with id doNotConsiderThisOneId, which lets a caller
		/// check for a clash without counting the mark being edited. ambiguous is set when more
		/// than one mark matches: marks named "A" and "a" return the first one found and set
		/// ambiguous to true.
		/// </summary>
		internal static ICFCElement GetSourceConnectionMark(ICFCImplementationObject implObj, string name, long? doNotConsiderThisOneId, out bool ambiguous)
		{
			CollectItemsVisitor civ = new CollectItemsVisitor(delegate(ICFCItem item)
			{
				ICFCElement element = item as ICFCElement;
                if (element == null)
                {
                    return false;
                }

                if (doNotConsiderThisOneId.HasValue && element.Id == doNotConsiderThisOneId.Value)
                {
                    return false;
                }

				if (TypeGuidAttribute.FromObject(element).Guid != APEnvironment.CFCSourceConnectionMarkTypeGuid)
				{
					return false;
				}
				Debug.Assert(element.Texts != null);
				Debug.Assert(element.Texts.Count == 1);
				string stName = ((ICFCText)element.Texts[0]).Text;

				return string.Equals(name, stName, StringComparison.OrdinalIgnoreCase);
			});
			implObj.Accept(civ);

			ICFCElement retVal = null;
			ambiguous = false;
			foreach (ICFCElement item in civ.Result)
			{
				if (retVal == null)
				{
					retVal = item;
				}
				else
				{
					ambiguous = true;
				}
			}

			return retVal;
		}

        /// <summary>
        /// Tests if the text element is an input pin or an output pin
        /// </summary>
        /// <param name="element">the box element</param>
        /// <param name="text">an item of this box object</param>
        /// <returns>if the text is an input pin</returns>
        internal static bool IsElementTextInputText(ICFCElement element, ICFCItem text)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }

            // the text belongs to an input pin, when the identifier index is smaller than the number of input pins
            if (element.Texts.IndexOf(text.Id) < element.Inputs.Count)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns every sink connection mark with the given name, ignoring case; unlike source
        /// marks there may be many, so no ambiguity flag is produced and no element is excluded.
        /// </summary>
        internal static IEnumerable<ICFCItem> GetSinkConnectionMarks(ICFCImplementationObject implObj, string name)
		{
			CollectItemsVisitor civ = new CollectItemsVisitor(delegate(ICFCItem item)
			{
				ICFCElement element = item as ICFCElement;
				if (element == null)
				{
					return false;
				}
				if (TypeGuidAttribute.FromObject(element).Guid != APEnvironment.CFCSinkConnectionMarkTypeGuid)
				{
					return false;
				}
				Debug.Assert(element.Texts != null);
				Debug.Assert(element.Texts.Count == 1);
				string stName = ((ICFCText)element.Texts[0]).Text;

				return string.Equals(name, stName, StringComparison.OrdinalIgnoreCase);
			});
			implObj.Accept(civ);

			return civ.Result;
		}

		/// <summary>
		/// Finds a source mark name that is not yet in use. Without alwaysAppendNumber the base
		/// name itself is tried first; then "-1", "-2" and so on are appended until a free name is
		/// found: with source marks "M" and "M-1" present, the result is "M-2". Only source marks
		/// are checked, and the loop ends because the object holds a finite number of marks.
		/// </summary>
		internal static string GetUniqueConnectionMarkName(ICFCImplementationObject implObj, string baseName, bool alwaysAppendNumber)
		{
			bool ambiguous;

			if (!alwaysAppendNumber)
			{
				if (GetSourceConnectionMark(implObj, baseName, null, out ambiguous) == null)
				{
					return baseName;
				}
			}

			int nCount = 1;
			while (true)
			{
				string stName = string.Format("{0}-{1}", baseName, nCount);
				if (GetSourceConnectionMark(implObj, stName, null, out ambiguous) == null)
				{
					return stName;
				}
				nCount++;
			}
		}

        /// <summary>
        /// Collects the connections the routing visitor finds inside filterRect, returning an empty
        /// array instead of null so callers can iterate the result directly.
        /// </summary>
        internal static ICFCConnection[] GetPageConnections(GfxEdAdapter adapter, Rectangle filterRect)
	    {
			ConnectionRoutingVisitor civ = new ConnectionRoutingVisitor(adapter, filterRect);
			adapter.Host.ImplementationObject.Accept(civ);
            if (civ.Connections == null)
            {
                return new LList<ICFCConnection>().ToArray();
            }

			return civ.Connections;
        }

        /// <summary>
        /// Lazy: the visitor runs only when the result is first enumerated, and again on each new
        /// enumeration.
        /// </summary>
        internal static IEnumerable<ICFCPage> GetPages(ICFCImplementationObject implObj)
        {
            CollectItemsVisitor civ = new CollectItemsVisitor(delegate(ICFCItem item) { return item is ICFCPage; });
            implObj.Accept(civ);
            foreach (ICFCItem current in civ.Result)
            {
                yield return (ICFCPage)current;
            }
            yield break;
        }

        /// <summary>
        /// Elements are kept only when they implement the second element interface, their owning
        /// page is the given page object (compared by reference) and their type guid equals
        /// searchGuid.
        /// </summary>
        internal static IEnumerable<ICFCElement> GetPageElements(ICFCImplementationObject implObj, ICFCPage page, Guid searchGuid)
        {
            CollectItemsVisitor civ = new CollectItemsVisitor(delegate(ICFCItem item) { return item is ICFCElement2 && ((ICFCElement2)item).OwningPage == page && TypeGuidAttribute.FromObject(item).Guid == searchGuid; });
            implObj.Accept(civ);
            foreach (ICFCItem current in civ.Result)
            {
                yield return (ICFCElement)current;
            }
            yield break;
        }

        internal static IEnumerable<ICFCElement> GetPageElements(ICFCImplementationObject implObj, ICFCPage page)
        {
            CollectItemsVisitor civ = new CollectItemsVisitor(delegate(ICFCItem item) { return item is ICFCElement2 && ((ICFCElement2)item).OwningPage == page; });
            implObj.Accept(civ);
            foreach (ICFCItem current in civ.Result)
            {
                yield return (ICFCElement)current;
            }
            yield break;
        }

        #endregion

        #region Common (protected)

        /// <summary>
        /// Create CFCRoutingConnection with ConnectionId and CorrespondingPageId
        /// </summary>
        internal static ICFCRoutingConnection CreateCFCRoutingConnection(long connectionId, long? correspondingPageId)
        {
            // A null page id is accepted and stored as is, giving a routing connection that is not
            // tied to any page.
            ICFCRoutingConnection2 routingConnection = APEnvironment.CreateCFCRoutingConnection();

            routingConnection.ConnectionId = connectionId;
            routingConnection.CorrespondingPageId = correspondingPageId;

            return routingConnection;
        }

        /// <summary>
        /// A page id is returned only when exactly one page is selected; no selection or several
        /// selected pages both give null.
        /// </summary>
        internal static long? GetSelectedPageId(IHost host)
        {
            if (host.SelectedPageIds == null || host.SelectedPageIds.Length != 1) 
            {
                return null;
            }
            return host.SelectedPageIds[0];
        }

        /// <summary>
        /// Create CFCRoutingConnection with CorrespondingPageId from host's selection or empty id 
        /// </summary>
        internal static ICFCRoutingConnection CreateCFCRoutingConnection(long connectionId, IHost host)
        {
            long? correspondingPageId = GetSelectedPageId(host);

            ICFCRoutingConnection2 routingConnection = APEnvironment.CreateCFCRoutingConnection();

            routingConnection.ConnectionId = connectionId;
            routingConnection.CorrespondingPageId = correspondingPageId;

            return routingConnection;
        }

        /// <summary>
        /// Removes a connection's routing path from the table. When the table supports lookup, the
        /// stored entry is used and a locked entry is only removed when the connection itself is
        /// being deleted; otherwise a fresh routing object is created. Joint flags are cleared
        /// first, while the path's points can still be read from the table, and the connection id
        /// is set afterwards, because a freshly created object does not carry it yet.
        /// </summary>
        internal static void RemoveConnectionOutOfRoutingTable(ICFCConnectionPathTable table, ICFCConnection connection, bool bConnectionDeleted)
        {
            ICFCRoutingConnection2 routingConnection = null;

            if (table is ICFCConnectionPathTable3)
            {
                ICFCConnectionPathTable3 table3 = (ICFCConnectionPathTable3)table;
                routingConnection = table3.GetConnection(connection.Id) as ICFCRoutingConnection2;
            }
            else
            {
                routingConnection = APEnvironment.CreateCFCRoutingConnection();
            }

            if (routingConnection != null && (routingConnection.IsLocked == false || bConnectionDeleted))
            {
                RemoveJointFlagsIfNecessary(routingConnection, table);

                routingConnection.ConnectionId = connection.Id;
                table.RemoveConnection(routingConnection);
            }
        }

        /// <summary>
        /// When a removed path had joints, other paths that start at the same point may still draw
        /// a joint at the last one. Example: paths X and Y both start at (10,5) and X has its last
        /// joint at (20,30); if Y also passes through (20,30), Y's point there loses its joint
        /// flag.
        /// </summary>
        private static void RemoveJointFlagsIfNecessary(ICFCRoutingConnection2 connection, ICFCConnectionPathTable table)
        {
            // Removes the Joint-Flags if necessary

            if (connection == null || table == null)
            {
                return;
            }

            var points = table.GetPoints(connection);

            if (points != null)
            {
                var startPoint = points.First();

                if (points.Any(p => p.IsJoint))
                {
                    // The connection has joints which get lost after deletion. Check if there is another joint with the same location
                    // to indicate this ccnnection, and remove the flag if necessary

                    // The last joint will be used in case the jonts points are alternating (up an down). After deleting an up-joint
                    // is it not important that there is also a down joint before.
                    var lastJoint = points.Where(p => p.IsJoint).OrderBy(q => Array.IndexOf(points, q)).Last();

                    foreach (var firstEq in table.GetConnections(null))
                    {
                        var firstPoints = table.GetPoints(firstEq);

                        if (firstEq != connection && ((firstPoints != null && firstPoints.First().Equals(startPoint))))
                        {
                            var potSharedPoint = firstPoints.FirstOrDefault(p => (p != null && p.Equals(lastJoint)));

                            if (potSharedPoint != null)
                            {
                                // shared point found, remove JointFlag
                                potSharedPoint.Flags &= ~PointFlags.IsJoint;
                            }
                        }
                    }
                }
            }
        }


	    /// <summary>
	    /// Removes the routing paths of every connection touching the element; locked paths stay,
	    /// because the connections themselves are not being deleted.
	    /// </summary>
	    internal static void RemoveAssociatedConnectionsOutOfRoutingTable(ICFCRoutingImplementationObject impl, ICFCElement element)
		{
			foreach (ICFCConnection connection in GetAssociatedConnections((ICFCImplementationObject)impl, element))
			{
				RemoveConnectionOutOfRoutingTable(impl.RoutingPaths, connection, false);
			}
		}

		/// <summary>
		/// Besides the element's own connections, also removes the paths of all other connections
		/// that leave from the same source pin, so a fan-out from one output is rerouted as a
		/// whole. theAll is a lazy filter over the items and is evaluated again for each
		/// connection.
		/// </summary>
		internal static void RemoveAllAssociatedConnectionsOutOfRoutingTable(ICFCRoutingImplementationObject impl, ICFCElement element)
		{
            IList<ICFCConnection> connectionList = Common.GetAssociatedConnections((ICFCImplementationObject)impl, element);
            IEnumerable<ICFCConnection> theAll = ((ICFCImplementationObject)impl).Items.OfType<ICFCConnection>();

            // iterate on initially connected pins
            foreach (ICFCConnection connection in connectionList)
            {
                // remove connection from routing table
                Common.RemoveConnectionOutOfRoutingTable(impl.RoutingPaths, connection, false);
                
                // find new target/source pins that are using the old pin
                var conns = theAll.Where(p => p.SourcePinId == connection.SourcePinId && p.Id != connection.Id);
                
                // remove new connections from routing table
                if (conns != null && conns.Count() > 0)
                {
                    foreach (var con in conns)
                    {
                        Common.RemoveConnectionOutOfRoutingTable(impl.RoutingPaths, con, false);
                    }
                }
            }
		}

		/// <summary>
		/// Replaces connection marks with direct connections. For each selected item a mark name is
		/// found: from a mark element, from a pin of a mark, or from a block pin connected to a
		/// mark. For each name, the pin feeding the source mark is wired to every destination pin
		/// fed by its sink marks, and the source and sink marks are queued for removal. Example:
		/// output o feeds source mark "M", and sinks "M" feed inputs B.in1 and C.in2; the three
		/// marks are removed and the connections o to B.in1 and o to C.in2 are added.
		/// </summary>
		internal static void RemoveConnectionMarks(Action<IUndoableAction> action, IHost host, IEnumerable<long> selectedItems)
		{
			Debug.Assert(action != null);
			Debug.Assert(host != null);
			Debug.Assert(selectedItems != null);

			// The set and dictionaries merge repeats: selecting several parts of the same mark
			// pair removes each mark once and creates one new connection per destination pin.
			LHashSet<long> itemIdsToRemove = new LHashSet<long>();
			LDictionary<long, long> newConnections = new LDictionary<long, long>();
			LDictionary<long, Guid?> newElementGroups = new LDictionary<long, Guid?>();				// new connections for grouped box inputs

			foreach (long item in selectedItems)
			{
				ICFCItem itemObject = host.ImplementationObject.Find(item);
				Debug.Assert(itemObject != null);
				string name = null;

				if (itemObject is ICFCPin)
				{
					ICFCPin pin = (ICFCPin)itemObject;
					if (pin.OwningList.Owner is ICFCElement)
					{
						ICFCElement owner = (ICFCElement)pin.OwningList.Owner;
						if (TypeGuidAttribute.FromObject(owner).Guid == APEnvironment.CFCSourceConnectionMarkTypeGuid ||
							TypeGuidAttribute.FromObject(owner).Guid == APEnvironment.CFCSinkConnectionMarkTypeGuid)
						{
							Debug.Assert(owner.Texts != null);
							Debug.Assert(owner.Texts.Count > 0);

							name = ((ICFCText)owner.Texts[0]).Text;
						}
						else
						{
							// pin of a block
							var connections = Common.GetAssociatedConnections(host.ImplementationObject, pin);
							if (connections != null)
							{
								foreach (var connection in connections)
								{
									// Both ends are resolved, because the pin overload of
									// GetAssociatedConnections only returns such connections; if a
									// block pin touches several marks, the name from the last
									// matching connection is used.
									ICFCElement element1 = connection.SourcePin.OwningList.Owner as ICFCElement;
									ICFCElement element2 = connection.DestinationPin.OwningList.Owner as ICFCElement;
									if (element1 != null && TypeGuidAttribute.FromObject(element1).Guid == APEnvironment.CFCSinkConnectionMarkTypeGuid)
									{
										Debug.Assert(element1.Texts != null);
										Debug.Assert(element1.Texts.Count > 0);

										name = ((ICFCText)element1.Texts[0]).Text;
									}
									else if (element2 != null && TypeGuidAttribute.FromObject(element2).Guid == APEnvironment.CFCSourceConnectionMarkTypeGuid)
									{
										Debug.Assert(element2.Texts != null);
										Debug.Assert(element2.Texts.Count > 0);

										name = ((ICFCText)element2.Texts[0]).Text;
									}
								}
							}
						}
					}
				}
				else if (itemObject is ICFCElement)
				{
					ICFCElement element = (ICFCElement)itemObject;
					if (TypeGuidAttribute.FromObject(element).Guid == APEnvironment.CFCSourceConnectionMarkTypeGuid ||
						TypeGuidAttribute.FromObject(element).Guid == APEnvironment.CFCSinkConnectionMarkTypeGuid)
					{
						Debug.Assert(element.Texts != null);
						Debug.Assert(element.Texts.Count > 0);

						name = ((ICFCText)element.Texts[0]).Text;
					}
				}

				if (name != null)
				{
					bool ambiguous;
					ICFCElement sourceConnMark = GetSourceConnectionMark(host.ImplementationObject, name, null, out ambiguous);
					if (sourceConnMark != null)
					{
						IList<ICFCConnection> sourceConnections = Common.GetAssociatedConnections(host.ImplementationObject, sourceConnMark);
						if (sourceConnections != null && sourceConnections.Count > 0)
						{
							// Only the first connection of the source mark supplies the new source
							// pin; a source mark without any connection is left in place together
							// with its sinks.
							long sourcePinId = sourceConnections[0].SourcePinId;
							IEnumerable<ICFCItem> sinkConnMarks = Common.GetSinkConnectionMarks(host.ImplementationObject, name);
							if (sinkConnMarks != null)
							{
								foreach (ICFCItem sinkConnMark in sinkConnMarks)
								{
									if (sinkConnMark is ICFCElement)
									{
										IList<ICFCConnection> sinkConnections = Common.GetAssociatedConnections(host.ImplementationObject, (ICFCElement)sinkConnMark);
										if (sinkConnections != null)
										{
											foreach (ICFCConnection sinkConnection in sinkConnections)
											{
												newConnections[sinkConnection.DestinationPinId] = sourcePinId;
												if (sinkConnMark is ICFCItem5)
												{
													// The sink mark's element group is remembered per
													// destination pin so that the replacing connection
													// stays in the same group as the mark it replaces.
													newElementGroups[sinkConnection.DestinationPinId] = ((ICFCItem5)sinkConnMark).ElementGroupId;
												}
											}
										}
									}
								}

								itemIdsToRemove.Add(sourceConnMark.Id);
								foreach (ICFCItem connMark in sinkConnMarks)
								{
									itemIdsToRemove.Add(connMark.Id);
								}
							}
						}
					}
				}
			}

			long[] ids = new long[itemIdsToRemove.Count];
			itemIdsToRemove.CopyTo(ids);

			// All marks are removed in one action before any connection is added; each new
			// connection is then added as its own action, with the routing table when the host has
			// a routing object.
			action(new RemoveAction(host, ids, true, false));
			foreach (KeyValuePair<long, long> pair in newConnections)
			{
				ICFCConnection connection = APEnvironment.CreateCFCConnection();
				Debug.Assert(connection != null);
				connection.SourcePin = (ICFCPin)host.ImplementationObject.Find(pair.Value);
				connection.DestinationPin = (ICFCPin)host.ImplementationObject.Find(pair.Key);

				Guid? elementGroupId;
				if (newElementGroups.TryGetValue(pair.Key, out elementGroupId))
				{
					((ICFCItem5)connection).ElementGroupId = elementGroupId;
				}

				action(new AddAction(host, connection, -1, false, true, host.RoutingImplementationObject != null ? host.RoutingImplementationObject.RoutingPaths : null));
			}
		}

        /// <summary>
        /// Get CFCRoutingConnection objects for all ConnectionIds, but only if the connection belongs to the selected page
        /// or if no page is selected. 
        /// </summary>
        /// <param name="connectionIds">List of ConnectionId</param>
        internal static IEnumerable<ICFCRoutingConnection> GetRoutingConnectionsByConnectionIds(IEnumerable<long> connectionIds, IHost host)
        {
            // The page filter is used only when exactly one page is selected; otherwise null is
            // passed and connections on all pages are considered. Ids without a routing entry are
            // skipped, and results follow the order of connectionIds.
            var connections = host.RoutingImplementationObject.RoutingPaths.GetConnections(host.SelectedPageIds != null && host.SelectedPageIds.Length == 1 ? host.SelectedPageIds[0] : null);
            foreach (long connectionId in connectionIds)
            {
                var connection = connections.FirstOrDefault(p => p.ConnectionId == connectionId);
                if (connection == null)
                {
                    continue;
                }

                yield return connection;
            }
        }

        /// <summary>
        /// Gets Variable Attribute Value
        /// </summary>
        /// <param name="variable">variable</param>
        /// <param name="stAttributeName">attribute name</param>
        /// <returns>attribute value, if no attribute is found then an empty string</returns>
		internal static string GetValueFromAttribute(IVariable variable, string stAttributeName)
		{
			if (variable.HasAttribute(stAttributeName))
			{
				return variable.GetAttributeValue(stAttributeName);
			}

            return String.Empty;
		}

        /// <summary>
        /// Compares the value with the variable attribute.
        /// If the values are different, the set the new value
        /// </summary>
        /// <param name="variable">the variable</param>
        /// <param name="stAttributeName">the attribute name</param>
        /// <param name="GetValue">function to read the value to compare the attribute value with</param>
        /// <param name="SetValue">function to set a value</param>
        internal static void UpdateValueFromAttribute(IVariable variable, string stAttributeName, Func<string> GetValue, Action<string> SetValue)
        {
            if (variable.HasAttribute(stAttributeName))
            {
                string currentAttValue = variable.GetAttributeValue(stAttributeName);

                // The comparison ignores case, so an attribute "ms" does not overwrite a current
                // value "MS"; a null current value never equals the attribute, so the setter is
                // then called.
                if (currentAttValue.Equals(GetValue.Invoke(), StringComparison.InvariantCultureIgnoreCase) == false)
                {                    
                    SetValue.Invoke(currentAttValue);
                }
            }
        }


        /// <summary>
        /// Returns the item that owns the list holding item, or null when item is null, has no
        /// owning list, or that list's owner is not a CFC item.
        /// </summary>
        internal static ICFCItem GetOwner(ICFCItem item)
        {
            if (item != null && item.OwningList != null && item.OwningList.Owner != null && item.OwningList.Owner is ICFCItem)
            {
                return (ICFCItem)item.OwningList.Owner;
            }
            return null;
        }

        /// <summary>
        /// Splits a string into chunks with a given maximum chunk size
        /// </summary>
        /// <param name="str">the string</param>
        /// <param name="maxChunkSize">length of one chunk</param>
        /// <returns>enumerator of chunks</returns>
        internal static IEnumerable<string> ChunkUpTo(string str, int maxChunkSize)
        {
            // Example: "abcdefg" with a chunk size of 3 yields "abc", "def" and "g"; an empty
            // string yields no chunks at all.
            for (int i = 0; i < str.Length; i += maxChunkSize)
            {
                yield return str.Substring(i, Math.Min(maxChunkSize, str.Length - i));
            }
        }

        /// <summary>
        /// Checks if the Text is really a VariableExpression
        /// </summary>
        /// <param name="stText">the string</param>
        /// <returns>is the string a Variable Expression</returns>
        internal static bool IsVariableExpression(string stText)
        {
            var scanner = APEnvironment.LanguageModelMgr.CreateScanner(stText, false, false, false, false);
            // Returns false when the created parser does not support expression parsing, as well
            // as when the parsed expression is not a variable expression.
            IParser2 iparser2 = APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser2;

            if (iparser2 != null)
            {
                var parsed = iparser2.ParseExpression();
                if (parsed is IVariableExpression)
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Checks if a point is on a specific line.
        /// </summary>
        /// <param name="p1">Start point of the line.</param>
        /// <param name="p2">End point of the line.</param>
        /// <param name="p">Point to check.</param>
        /// <param name="width">The width of the line (default is 0.5).</param>
        /// <returns>if the point lies on the line</returns>
        internal static bool IsOnLine(Point p1, Point p2, Point p, float width = 0.5f)
        {
            bool value = false;

            // The line is added to a path and tested with IsOutlineVisible against a pen of the
            // given width, so the width works as a hit tolerance: a wider value accepts points
            // farther from the segment. Both the path and the pen are disposed when the test ends.
            using (GraphicsPath pth = new GraphicsPath())
            {
                using (Pen pen = new Pen(Brushes.Black, width))
                {
                    pth.AddLine(p1, p2);
                    value = pth.IsOutlineVisible(p, pen);
                }
            }

            return value;
        }

        #endregion
    }
}
