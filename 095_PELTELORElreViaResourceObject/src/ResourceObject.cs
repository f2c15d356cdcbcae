using System;
using System.Diagnostics;
using System.IO;
using System.Xml;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.ObjectInfrastructure;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.ResourceObject
{
    [TypeGuid("{1C347513-F7D1-407b-9DF7-28F32B0E6DE7}")]
    [StorageVersion("3.3.0.0")]
    public class ResourceObject : GenericObject2, IResourceObject, IDeviceObject, ILanguageModelProvider, IOnlineApplicationObject
    {
        /// <summary>
        /// Fixed GUID returned by both Namespace and NamespaceGuid.
        /// </summary>
        private static readonly Guid GUID_POUNAMESPACE =
          new Guid("{E5B60C93-5445-4e40-ADA9-CD9C005549B4}");

        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("GatewayName")]
        private string _stGatewayName;

        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("DeviceAddress")]
        private string _stDeviceAddress;

        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("PromptAtLogin")]
        private bool _bPromptAtLogin = false;

        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("TargetId")]
        private int _targetId;

        /// <summary>
        /// Per-instance flag that limits the obsolete message to the first qualifying MetaObject
        /// assignment.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Deep)]
        private bool bMessageShown;

        private IMetaObject _metaObject = null;
        public IMetaObject MetaObject
        {
            get { return _metaObject; }
            set
            {
                _metaObject = value;
                IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
                // The message appears only when the new meta object is non-null, belongs to the
                // primary project and has not yet been shown; with no primary project open,
                // nothing is shown. Setting null clears the link but leaves the flag as it is.
                if (_metaObject != null && !bMessageShown && primaryProject != null && _metaObject.ProjectHandle == primaryProject.Handle)
                {
                    APEnvironment.MessageService.Information(ResourceObsoleteMessage, "ResourceObsoleteMessage", new object[0]);
                    bMessageShown = true;
                }
            }
        }

        #region IResourceObject implementation

        public int TargetId
        {
            get { return _targetId; }
            set { _targetId = value; }
        }

        /// <summary>
        /// Returns null rather than an empty array, so callers have to handle null.
        /// </summary>
        public IEmbeddedObject[] EmbeddedObjects
        {
            get
            {
                return null;
            }
        }

        
        public string DeviceAddress
        {
            get { return _stDeviceAddress; }
        }

        
        public string GatewayName
        {
            get { return _stGatewayName; }
        }

       
        public bool PromptAtLogin
        {
            get { return _bPromptAtLogin; }
            set { _bPromptAtLogin = value; }
        }

        
        public void SetNetworkPath(string stGatewayName, string stDeviceAddress)
        {
            // Both arguments are checked before either field changes, so a null argument throws
            // ArgumentNullException and leaves the old path intact; empty strings are accepted.
            if (stGatewayName == null)
                throw new ArgumentNullException("stGatewayName");

            if (stDeviceAddress == null)
                throw new ArgumentNullException("stDeviceAddress");

            _stGatewayName = stGatewayName;
            _stDeviceAddress = stDeviceAddress;

        }

        
        #endregion

        #region INamespaceProvider Members

        public Guid Namespace
        {
            get { return ResourceObject.NamespaceGuid; }
        }
        static public Guid NamespaceGuid
        {
            get { return GUID_POUNAMESPACE; }
        }

        static public Guid TypeGuid
        {
            get
            {
                // Reads the TypeGuidAttribute by reflection with inherited attributes excluded, so
                // index 0 is the attribute declared on ResourceObject itself.
                return ((TypeGuidAttribute)typeof(ResourceObject).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
            }
        }
        #endregion

        
        #region IRenameable Members
        public bool CanRename
		{
			get { return true; }
		}

		public bool CheckName(string stName)
		{
			// Applies the same rule that the wizard page uses, but the name is checked here
			// without trimming.
			return CheckIdentifier(stName);
		}

		
        /// <summary>
        /// Prüft, ob der angegebene Text ein zugelässiger Name ist.
        /// Verwendbar auch, wenn noch kein Object vorhanden ist.
        /// </summary>
        /// <param name="stText">Prüfungstext</param>
        /// <returns>Ist der Name zugelässig?</returns>
        public static bool CheckIdentifier(string stText)
        {
            // The text is accepted when Match reports a positive result for an identifier token.
            IScanner lmScanner = APEnvironment.LanguageModelMgr.CreateScanner(stText, true, true, true, true);
            Debug.Assert(lmScanner != null);

            IToken token;
            return (lmScanner.Match(TokenType.Identifier, true, out token) > 0);
        }

		public void HandleRenamed()
		{
		}
		#endregion

		#region ISource Members
		/// <summary>
		/// Both ISource members return null, so this object offers no source text or positions.
		/// </summary>
		public string GetPositionText(long nPosition)
		{
			return null;
		}

		public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
		{
			return null;
		}
		#endregion

        #region IGenericObject2 Members

        public bool AcceptsChildObject(System.Type objectType)
        {
            return Common.AcceptsChildObject(objectType);
        }

        public bool AcceptsParentObject(IObject parentObject)
        {
            return Common.AcceptsParentObject(parentObject);
        }

        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            return Common.CheckRelationships(parentObject,childObjects);
        }

        public IUniqueIdGenerator UniqueIdGenerator
        {
            get { return null; }
        }

        #endregion

        #region ILanguageModelProvider Members

        public string GetLanguageModel()
        {
            // Throws InvalidOperationException before any project lookup when the object is not
            // attached to a meta object.
            if (_metaObject == null)
            {
                throw new InvalidOperationException("This object does not belong to a meta object.");
            }

            IProject projCurrent = APEnvironment.Engine.Projects.GetProjectByHandle(_metaObject.ProjectHandle);
            // Debug.Assert is checked only in debug builds; otherwise a missing project fails at
            // the Library check below.
            Debug.Assert(projCurrent != null);
            // Library projects get an empty string instead of the XML.
            if (projCurrent.Library)
            {
                return string.Empty;
            }

            string stDummyDeclaration = "VAR_GLOBAL\r\n   {error '" + ResourceObsoleteMessage + "'}\r\n" +
                "   DUMMY_IN_RESOURCE:INT; (* without this line the error is not shown... *)\r\n  END_VAR";
                       
            // For a meta object named Res1, the result is a language-model element whose
            // plclogic-id and nested global-interface id hold the same hyphenated GUID text. The
            // global-interface has the name Res1 and an interface element containing the
            // declaration above, escaped by the XML writer.
            StringWriter swLM = new StringWriter();
            XmlTextWriter xtwLM = new XmlTextWriter(swLM);
            xtwLM.WriteStartElement("language-model");
            xtwLM.WriteAttributeString("plclogic-id", _metaObject.ObjectGuid.ToString());
            xtwLM.WriteStartElement("global-interface");
            xtwLM.WriteAttributeString("id", System.Xml.XmlConvert.ToString(_metaObject.ObjectGuid));
            xtwLM.WriteAttributeString("name", _metaObject.Name);
            xtwLM.WriteElementString("interface", stDummyDeclaration);
            xtwLM.WriteEndElement();
            xtwLM.WriteEndElement();
            // Close flushes the writer into the StringWriter, and the StringWriter still returns
            // its text after being closed.
            xtwLM.Close();

            return swLM.ToString();
        }

        #endregion


        #region IOnlineApplicationObject Members

        public Guid ApplicationGuid
        {
            get
            {
                // Without a meta object this is Guid.Empty; DeviceGuid returns this same value, so
                // the application and the device share one GUID.
                if (_metaObject != null)
                {
                    return _metaObject.ObjectGuid;
                }

                return Guid.Empty;
            }
        }

        public Guid ParentApplicationGuid
        {
            get { return Guid.Empty; }
        }

        public Guid DeviceGuid
        {
            get { return ApplicationGuid; }
        }

        #endregion


        public string Name
        {
            // Throws NullReferenceException when MetaObject has not been set, and
            // ResourceObsoleteMessage does the same.
            get { return _metaObject.Name; }
        }

        public string ResourceObsoleteMessage
        {
            // The German text names the object by its meta object name and tells the user to add a
            // device, copy the objects under the resource to the device's PlcLogic node and then
            // delete the resource object.
            get { return string.Format(
                @"Ihr Projekt enthält das Resource Objekt <{0}>. Diese Objekte werden nicht mehr unterstützt. Fügen Sie stattdessen mittels ""Add Object"" ein Device ein und kopieren Sie alle Objekte unterhalb Ihres Resource Objekts auf den PlcLogic Knoten des neuen Device Objekts. Löschen Sie anschliessend das Resource Objekt, damit diese Meldung verschwindet.",
                _metaObject.Name); }
        }

    }
}
