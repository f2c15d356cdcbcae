/*
 * Turns a logger component name and info ID into display text. It looks the ID up in the string
 * tables of the device and its nested modules, then fills placeholders in that text from the
 * XML-formatted default text. Results, including misses, are cached per component/ID key. The
 * cache is emptied whenever the object manager reports a device object added or removed, or the
 * device manager reports a device update, so later lookups read changed tables. The constructor
 * subscribes to those global events and only Dispose(true) unsubscribes them.
 */
namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    using System;
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Logging;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.Core.Objects;
    using System.Windows.Forms;
    using System.Reflection;
    using PELTELOR.ElreVia.Controls;

    internal class LoggerTextTranslator : ILoggerTextTranslator2, ILoggerTextTranslator, IDisposable
    {
        #region Member Variables

        /// <summary>
        /// Device whose module tree is searched; when null, every call skips cache and search and
        /// returns only the default text.
        /// </summary>
        private IDeviceObject3 _device;

        /// <summary>
        /// Translate identifier to string cache
        /// </summary>
        private Dictionary<String, String> _stringcache;

        /// <summary>
        /// Guards RegisterEvents and UnregisterEvents so handlers are added at most once and
        /// removed only if they were added.
        /// </summary>
        private Boolean _bEventsRegistered = false;

        #endregion

        #region Constructors

        /// <summary>
        /// Subscribes to global object and device events at once, whether or not the device is
        /// null; the subscription lasts until Dispose is called.
        /// </summary>
        public LoggerTextTranslator(IDeviceObject3 device)
        {
            _stringcache = new Dictionary<String, String>();
            _device = device;

            RegisterEvents();
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Clears the cache only if the added object's stub type implements IDeviceObject; any
        /// other addition keeps cached texts.
        /// </summary>
        private void OnObjectAdded(Object sender, ObjectEventArgs e)
        {
            IMetaObjectStub objStub = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);

            if (   objStub != null
                && typeof(IDeviceObject).IsAssignableFrom(objStub.ObjectType))
            {
                _stringcache.Clear();
            }
        }

        /// <summary>
        /// Same rule for removals, judged by the runtime type of the removed object.
        /// </summary>
        private void OnObjectRemoved(Object sender, ObjectRemovedEventArgs e)
        {
            if (   e.MetaObject != null
                && typeof(IDeviceObject).IsAssignableFrom(e.MetaObject.Object.GetType()))
            {
                _stringcache.Clear();
            }
        }

        /// <summary>
        /// Any device update clears all cached texts, whichever device changed.
        /// </summary>
        private void OnDeviceUpdated(Object sender, DeviceEventArgs e)
        {
            _stringcache.Clear();
        }

        #endregion

        #region ILoggerTextTranslator Members

        /// <summary>
        /// Lookup without a fallback language, so only the string tables' default resolution is
        /// used.
        /// </summary>
        public String GetTranslatedLoggerText(String stComponentName, UInt32 uiInfoID, String stDefaultText)
        {
            return GetTranslatedLoggerText(stComponentName, uiInfoID, stDefaultText, null);
        }

        /// <summary>
        /// Example: component "CmpX" with ID 26 gives key "CmpX_0000001A". A cached non-empty text
        /// is reused. A cached empty text skips the search and yields only the default text. A key
        /// not in the cache triggers a module search, and whatever comes back, even empty, is
        /// cached.
        /// </summary>
        public String GetTranslatedLoggerText(String stComponentName, UInt32 uiInfoID, String stDefaultText, String stFallbackLanguage)
        {
            String stValue = String.Empty;
            Boolean bUseDefaultText = false;
            String stIdentifier = String.Empty;


            if (_device != null)
            {
                stIdentifier = MakeIdentifierString(stComponentName, uiInfoID);

                // bUseDefaultText first means "cached" and after the search means "found"; it is
                // passed negated to ReplaceVariables, so a found text gets its placeholders
                // filled.
                bUseDefaultText = _stringcache.TryGetValue(stIdentifier, out stValue);

                if (   bUseDefaultText
                    && String.IsNullOrEmpty(stValue))
                {
                    // if cached value is empty assume that translation was not found and reset
                    bUseDefaultText = false;
                }
                else if (bUseDefaultText == false)
                {
                    // GetInfoValue starts at the iterator's current position and walks down from
                    // there; the iterator is disposed when the search ends.
                    using (IIoModuleIterator iterator = _device.CreateModuleIterator())
                    {
                        if (!String.IsNullOrEmpty(stFallbackLanguage))
                        {
                            // Guid.Empty as the previous object makes sure the starting node's own
                            // string table is checked.
                            bUseDefaultText = GetInfoValue(iterator, Guid.Empty, stComponentName, stFallbackLanguage, uiInfoID, out stValue);
                        }
                        else
                        {
                            bUseDefaultText = GetInfoValue(iterator, Guid.Empty, stComponentName, uiInfoID, out stValue);
                        }
                    }
                    // Misses are stored as empty strings, so later calls for the same key skip the
                    // search until an event clears the cache.
                    _stringcache.Add(stIdentifier, stValue);
                }
            }

            ReplaceVariables(ref stValue, stDefaultText, !bUseDefaultText);
            // Trim strips surrounding whitespace, including whitespace kept on the default-text
            // path.
            return stValue.Trim();
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Unregisters the global handlers and empties the cache; the finalizer passes false and
        /// does neither.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        // Protected implementation of Dispose pattern. 
        protected virtual void Dispose(Boolean bDisposing)
        {
            if (bDisposing)
            {
                // Without this the object and device managers keep referencing this instance and
                // keep calling its handlers.
                UnregisterEvents();

                _stringcache.Clear();
            }
        }

        #endregion

        #region Member methods
        /// <summary>
        /// Register object and device events
        /// </summary>
        private void RegisterEvents()
        {
            if (_bEventsRegistered == false)
            {
                APEnvironment.ObjectMgr.ObjectAdded += OnObjectAdded;
                APEnvironment.ObjectMgr.ObjectRemoved += OnObjectRemoved;
                APEnvironment.DeviceMgr.DeviceUpdated += OnDeviceUpdated;
            }

            _bEventsRegistered = true;
        }

        /// <summary>
        /// Revoke object and device events
        /// </summary>
        private void UnregisterEvents()
        {
            if (_bEventsRegistered == true)
            {
                APEnvironment.ObjectMgr.ObjectAdded -= OnObjectAdded;
                APEnvironment.ObjectMgr.ObjectRemoved -= OnObjectRemoved;
                APEnvironment.DeviceMgr.DeviceUpdated -= OnDeviceUpdated;
            }

            _bEventsRegistered = false;
        }
        #endregion

        ~LoggerTextTranslator()
        {
            Dispose(false);
        }

        #region Helper methods

        /// <summary>
        /// The ID is written as upper-case hex padded to eight digits; for example, 255 for
        /// component "Comp" gives "Comp_000000FF".
        /// </summary>
        private string MakeIdentifierString(string stCmpName, uint uiInfoID)
        {
            string infoID = uiInfoID.ToString("X").PadLeft(8, '0');
            return stCmpName + "_" + infoID;
        }
        private Boolean GetInfoValue(IIoModuleIterator iterator, Guid guidLastObject, String stComponentName, UInt32 uiInfoID, out String stValue)
        {
            return GetInfoValue(iterator, guidLastObject, stComponentName, null, uiInfoID, out stValue);
        }
       
        /// <summary>
        /// Depth-first search. It checks the current node's string table, then recurses into each
        /// child in order and returns on the first hit. If every child misses, it moves back to the
        /// parent so the caller's sibling loop continues at the right level.
        /// </summary>
        private Boolean GetInfoValue(IIoModuleIterator iterator, Guid guidLastObject, String stComponentName, String stLanguage, UInt32 uiInfoID, out String stValue)
        {
            Boolean bFound = false;
            IIoModuleReference moduleReference = iterator.Current;
            Guid guidCurrentObject = moduleReference.ObjectGuid;
            stValue = String.Empty;

            IStringTable2 stringTable = null;
            // Non-connector modules are resolved by object GUID in the primary project.
            int iProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

            // A node whose GUID equals its parent's is not looked up again, so a module sharing
            // its parent's object is searched once; its children are still visited.
            if (moduleReference.ObjectGuid != guidLastObject)
            {
                // Connector nodes get their device object through the editor helper's connector,
                // not through the object manager.
                if (moduleReference.IsConnector)
                {
                    using (IIoModuleEditorHelper oHelper = moduleReference.CreateEditorHelper())
                    {
                        IDeviceObject connectorDeviceObject = oHelper.GetConnector(false).GetDeviceObject();
                        IDeviceObject6 deviceObject = connectorDeviceObject as IDeviceObject6;
                        if (deviceObject != null)
                            stringTable = deviceObject.StringTable;
                    }
                }
                else
                {
                    IDeviceObject6 deviceObject = APEnvironment.ObjectMgr.GetObjectToRead(iProjectHandle, guidCurrentObject).Object as IDeviceObject6;
                    if (deviceObject != null)
                        stringTable = deviceObject.StringTable;
                }
            }

            if (stringTable != null)
            {
                try
                {
                    // Resolves section "RTSLog_<component>" and key "ID_<8 hex digits>" without a
                    // language argument; for example, ID 26 gives key "ID_0000001A".
                    bFound = stringTable.ResolveString("RTSLog_" + stComponentName, "ID_" + uiInfoID.ToString("X").PadLeft(8, '0'), String.Empty, out stValue);

                    // Only after a miss, and only for tables implementing IStringTable4, is the
                    // explicit language tried.
                    if (!bFound
                         && stringTable is IStringTable4
                         && string.IsNullOrEmpty(stLanguage) == false)
                    {
                        bFound = (stringTable as IStringTable4).ResolveString("RTSLog_" + stComponentName, stLanguage, "ID_" + uiInfoID.ToString("X").PadLeft(8, '0'), String.Empty, out stValue);
                    }
                }
                catch
                {
                    // Any exception from the lookup counts as not found, so the search moves on to
                    // children.
                    bFound = false;
                }
            }

            // Descend only if nothing was found here and the node has at least one child.
            if ( bFound == false
                 && iterator.MoveToFirstChild() == true)
            {
                bFound = GetInfoValue(iterator, guidCurrentObject, stComponentName, stLanguage, uiInfoID, out stValue);

                if (bFound == true)
                {
                    return true;
                }

                if (bFound == false)
                {
                    while (iterator.MoveToNextSibling() == true)
                    {
                        bFound = GetInfoValue(iterator, guidCurrentObject, stComponentName, stLanguage, uiInfoID, out stValue);

                        if (bFound == true)
                        {
                            return true;
                        }
                    }
                }

                // Returns the iterator to this node after all children missed, so the caller's
                // MoveToNextSibling continues among this node's siblings.
                iterator.MoveToParent();
            }

            return bFound;
        }

        /// <summary>
        /// Replaces the Variables with the name given in the defaulttext parameter
        /// </summary>
        /// <param name="stValue">the string containing the message from loggerconfig</param>
        /// <param name="stDefaultText">the default text</param>
        /// <param name="bUseDefaultText">use only the default text without placing the values</param>
        private void ReplaceVariables(ref String stValue, String stDefaultText, Boolean bUseDefaultText)
        {
            try
            {
                // Placeholder mode parses stDefaultText as an XML fragment. Each child element
                // name is a placeholder "{name}", matched case-insensitively in stValue and
                // replaced at its first occurrence by the element's text, or by two quote marks
                // when the text is empty. Example: value "Error {code}" with default
                // "<code>5</code><x>y</x>" gives "Error 5 <x>y</x>".
                if (!bUseDefaultText && stValue != String.Empty)
                {
                    System.Xml.XmlDocument tmpXml = new System.Xml.XmlDocument();
                    tmpXml.LoadXml("<root>" + stDefaultText + "</root>");
                    System.Xml.XmlElement defaultsRootNode = tmpXml.FirstChild as System.Xml.XmlElement;

                    String unhandledDefaults = String.Empty;
                    foreach (System.Xml.XmlNode node in defaultsRootNode.ChildNodes)
                    {
                        if (node is System.Xml.XmlElement)
                        {
                            System.Text.RegularExpressions.Regex valueTag = new System.Text.RegularExpressions.Regex(@"\{" + node.Name + @"\}", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                            if (valueTag.IsMatch(stValue))
                            {
                                if (String.IsNullOrEmpty(node.InnerText))
                                    stValue = valueTag.Replace(stValue, "\"\"", 1);
                                else
                                    stValue = valueTag.Replace(stValue, node.InnerText, 1);
                            }
                            else
                            {
                                // Elements with no placeholder in the text are kept as raw XML and
                                // appended after a space, so their values still appear.
                                unhandledDefaults += node.OuterXml;
                            }
                        }
                    }

                    if (!String.IsNullOrEmpty(unhandledDefaults))
                    {
                        stValue = stValue + " " + unhandledDefaults;
                    }
                }
                else
                {
                    // use only the default text and keep white spaces
                    System.Xml.XmlDocument tmpXml = new System.Xml.XmlDocument();
                    // Whitespace between elements is kept, so "<a>1</a> <b>2</b>" reads as "1 2"
                    // rather than "12".
                    tmpXml.PreserveWhitespace = true;
                    tmpXml.LoadXml("<root>" + stDefaultText + "</root>");
                    System.Xml.XmlElement defaultsRootNode = tmpXml.FirstChild as System.Xml.XmlElement;
                    stValue = defaultsRootNode.InnerText;
                }
            }
            catch
            {
                // If the default text is not well-formed XML, or any other step throws, the raw
                // default text is returned unchanged.
                stValue = stDefaultText;
            }
        }
        #endregion
    }
}
