using System;
using System.Diagnostics;
using System.IO;
using System.Xml;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Storage;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.TaskConfigUtilities;
using PELTELOR.ElreVia.DataSourceObject.Obsolete;

namespace PELTELOR.ElreVia.DataSourceObject
{
    /// <summary>
    /// Represents a data server object. It accepts <see cref="IDataSourceObject"/> children
    /// that provide data (e.g. global variables).
    /// </summary>
    [TypeGuid("{1C0B4213-A24D-4f8e-B72F-4F9D0FC0BBBC}")]
    [StorageVersion("3.3.0.0")]
	public class DataServerObject : GenericObject2, IDataServerObject, ILanguageModelProvider, IStructuredLanguageModelProvider
    {
        /// <summary>
        /// Fixed identifiers for the generated data server code. Some of them are listed by
        /// DataServerLMMEntryProvider so that each gets its own language-model GUID.
        /// </summary>
        internal static class Names
        {
            public const string GVL = "GVL_DataServer";
            public const string GVLDataServerIntern = "__GVL_DataServer";
            public const string InitFb = "__DataServerInit";
            public const string InitFbInit = "FB_Init";
            public const string InitFbReinit = "FB_Reinit";
            public const string InitFbMyInit = "Initialize";
            public const string DataServerFrameManagerFB = "DataServer_FBFrameManager";
            public const string InitFbFrameManager = "__DataServerInitFrameManager";
            public const string StructFrameRegistrationData = "DataServer_StructFrameRegistrationData";
            public const string StructReplacementInfo = "Data_Server.Dataserver_Interfaces.DataServer_StructReplacementInfo";
            public const string DSInitProgram = "__DS_Init_PRG";
            public const string ActivateDataServerVar = "Visu_FctActivateDataServerVar";
            public const string CallInitializationFb = "__DS_CallInit_Fb";
            public const string CallInitializationGvl = "__DS_CallInit_Gvl";
            /// <summary>
            /// Combines two names, giving "__DS_CallInit_Fb_FB_Init".
            /// </summary>
            public static string CallInitializationFb_InitMethod_GuidName
            {
                get
                {
                    return CallInitializationFb + "_" + InitFbInit;
                }
            }
        }

        #region private members

        /// <summary>
        /// Holds the meta object
        /// </summary>
        IMetaObject _metaObject;

        #endregion private members

        #region public methods

        #region IMetaObjectStub Members

        /// <summary>
        /// Allows to check relationships for this object.
        /// </summary>
        /// <param name="parentObject">The parent object to check.</param>
        /// <param name="childObjects">The list of child objects to check.</param>
        /// <returns></returns>
        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            return Common.CheckRelationShipDataServer(parentObject, childObjects);
        }

        /// <summary>
        /// This object cannot be renamed
        /// </summary>
        public bool CanRename => false;

        #endregion IMetaObjectStub Members

        #region IObject Members

        /// <summary>
        /// Returns true if the passed child object is accepted
        /// </summary>
        /// <param name="childObjectType">The type of the child object to check.</param>
        /// <returns>True, if the passed child object is accepted, else False</returns>
        public bool AcceptsChildObject(Type childObjectType)
        {
            // Accepts any type assignable to IDataSourceObject, including the interface itself.
            // All other child types are refused.
            return typeof(IDataSourceObject).IsAssignableFrom(childObjectType);
        }

        /// <summary>
        /// Returns the namespace the object belongs to.
        /// </summary>
        /// <returns>Empty guid</returns>
        /// <seealso cref="IObject.Namespace"/>
        public System.Guid Namespace => System.Guid.Empty;

        /// <summary>
        /// Called from ElreVia engine after this object was renamed
        /// </summary>
        public void HandleRenamed()
        {
        }

        /// <summary>
        /// With this method one can get position and length of a character-object, which occupies the passed character position.
        /// </summary>
        /// <param name="nPosition">The character position to check.</param>
        /// <returns><see langword="null"/></returns>
        public string GetPositionText(long nPosition)
        {
            return null;
        }


        #endregion

        #region IGenericObject Members

        /// <summary>
        /// Gets or sets the meta object.
        /// </summary>
        public IMetaObject MetaObject
        {
            get => _metaObject;
            set => _metaObject = value;
        }

        public bool CheckName(String stName)
        {
            return true;
        }

        //test if the passed name is a syntactically valid identifier
        public static bool CheckIdentifier(string stText)
        {
            // All scanner flags are passed as true. A positive result from Match means the text
            // starts with an identifier token.
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stText, true, true, true, true);
            Debug.Assert(scanner != null);

            return scanner.Match(TokenType.Identifier, true, out IToken token) > 0;
        }

        public IEmbeddedObject[] EmbeddedObjects => null;

        public IUniqueIdGenerator UniqueIdGenerator => _idGen;

        /// <summary>
        /// Returns the text- or language model part starting at nPosition with a length of nLength, but reduced, if at nPosition
        /// to the beginning or at nPosition+nLength to the end there is a spot (a spot is a word-separator or space or tab).
        /// nPosition and nLength are adapted to the actual values of the returned string.
        /// </summary>
        /// <param name="nPosition">Start position.</param>
        /// <param name="nLength">Length.</param>
        /// <param name="bWord">Whether word only.</param>
        /// <returns><see langword="null"/></returns>
        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            return null;
        }

        /// <summary>
        /// Returns true if the parameter parent can become a parent object.
        /// </summary>
        /// <param name="parentObject">The parent to check.</param>
        /// <returns>True, if the passed parent can become a parent object; false otherwise.</returns>
        /// <seealso cref="IGenericObject.AcceptsParentObject"/>
        public bool AcceptsParentObject(IObject parentObject)
        {
            return Common.AcceptsParentObjectDataServer(parentObject, true);
        }


        #endregion IGenericObject Members

        /// <summary>
        /// adds the language model of implicitly embedded data source objects which are not added otherwise
        /// to the given compile language model list
        /// </summary>
        /// <param name="e"></param>
        internal void AddLateLanguageModel(AddLanguageModelEventArgs e)
        {
            // Without a meta object there is no project handle or object GUID to build a model
            // for, so nothing is added.
            if (_metaObject == null)
                return;

            // The structured model is used only when both the event arguments and the builder
            // support it and the compiler is at least 3.5.1. Otherwise the XML text model is
            // produced.
            if (e is AddLanguageModelEventArgs2 && (e as AddLanguageModelEventArgs2).LanguageModelBuilder is ILanguageModelBuilder3
                && CompilerVersions.GE_V35_1)
            {
				AddLanguageModelEventArgs2 e2 = (AddLanguageModelEventArgs2)e;
				ILanguageModelBuilder3 builder = (ILanguageModelBuilder3)e2.LanguageModelBuilder;

				PELTELOR.ElreVia.DataSourceObject.CodeGeneration.LanguageModelContainer container =
					new PELTELOR.ElreVia.DataSourceObject.CodeGeneration.LanguageModelContainer(builder, ApplicationGuid,
                    _metaObject.ObjectGuid, _metaObject.ProjectHandle);

                PELTELOR.ElreVia.DataSourceObject.CodeGeneration.DataserverLanguageModelLate gen =
                    new PELTELOR.ElreVia.DataSourceObject.CodeGeneration.DataserverLanguageModelLate(this, container);

                gen.Generate();

                // The structured result goes to the structured list, not to the textual
                // LanguageModelList.
                e2.StructuredLanguageModelList.Add(container.Result);
            }
            else
                this.AddLateLanguageModel_Textual(e);
        }

        private void AddLateLanguageModel_Textual(AddLanguageModelEventArgs e)
        {
            Guid appGuid = Guid.Empty;
            // ApplicationGuid throws when the meta object or its application is missing. That
            // exception is swallowed here, so appGuid keeps its initial value.
            try { appGuid = ApplicationGuid; } catch { };

            // Only the application being compiled by this event receives this object's late model.
            if (appGuid != e.ApplicationGuid)
                return;

            StringWriter sw = new StringWriter();
            XmlTextWriter writer = new XmlTextWriter(sw);
            writer.WriteStartElement("language-model");
            writer.WriteAttributeString("application-id", appGuid.ToString());
            writer.WriteAttributeString("object-id", _metaObject.ObjectGuid.ToString());
            IProject proj = APEnvironment.Engine.Projects.GetProjectByHandle(_metaObject.ProjectHandle);
            Debug.Assert(proj != null);
            // The library-id attribute is written only when the owning project is a library.
            if (proj.Library)
                writer.WriteAttributeString("library-id", proj.Id);

            DataServerLateLanguageModel_Textual gen = new DataServerLateLanguageModel_Textual(this, writer);
            gen.Generate();

            // The element must be closed before Close, so that sw holds complete XML when it is
            // read.
            writer.WriteEndElement();
            writer.Close();

            e.LanguageModelList.AddLanguageModel(sw.ToString());
        }

         #region DataServerLMMEntryProvider class

        /// <summary>
        /// Supplies the entry names for which LanguageModelGuidHelper keeps GUIDs. Those GUIDs are
        /// persisted under "LMGuids", so changing this list changes which names have stored GUIDs.
        /// </summary>
        class DataServerLMMEntryProvider : ILanguageModelGuidEntryProvider
        {
            #region ILanguageModelGuidEntryProvider Members

            public string[] EntryNames
            {
                get
                {
                    return new string[] {
                        Names.InitFb,
                        Names.InitFbMyInit,
                        Names.InitFbFrameManager,
						Names.CallInitializationFb,
						Names.CallInitializationGvl,
                        Names.CallInitializationFb_InitMethod_GuidName,
                        Names.ActivateDataServerVar
                    };
                }
            }
            #endregion
        }
        #endregion //DataServerLMMEntryProvider class

        public LanguageModelGuidHelper LanguageModelGuids => _lmGuids;

        /// <summary>
        /// Throws when there is no meta object. Unlike the late model, an application that cannot
        /// be resolved yields an empty string, not an exception.
        /// </summary>
        public string GetLanguageModel()
        {
            if (_metaObject == null)
                throw new InvalidOperationException("This object does not belong to a meta object.");

            Guid appGuid = Guid.Empty;
            try { appGuid = ApplicationGuid; } catch { return string.Empty; };
            
            StringWriter sw = new StringWriter();
            XmlTextWriter writer = new XmlTextWriter(sw);
            writer.WriteStartElement("language-model");
            writer.WriteAttributeString("application-id", appGuid.ToString());
            writer.WriteAttributeString("object-id", _metaObject.ObjectGuid.ToString());
            IProject proj = APEnvironment.Engine.Projects.GetProjectByHandle(_metaObject.ProjectHandle);
            Debug.Assert(proj != null);
            if (proj.Library)
                writer.WriteAttributeString("library-id", proj.Id);

            DataServerLanguageModel_Textual gen = new DataServerLanguageModel_Textual(this, writer);
            gen.Generate();

            writer.WriteEndElement();
            writer.Close();

            return sw.ToString();
        }

        public ILanguageModel GetStructuredLanguageModel(ILanguageModelBuilder lmbuilder)
        {
            if (lmbuilder == null)
                throw new ArgumentNullException(nameof(lmbuilder));

            // Returns null when the builder is not ILanguageModelBuilder3 or the compiler is older
            // than 3.5.1.
            if (lmbuilder is ILanguageModelBuilder3 && CompilerVersions.GE_V35_1)
            {
                ILanguageModelBuilder3 builder = (ILanguageModelBuilder3)lmbuilder;
                if (_metaObject == null)
                    throw new InvalidOperationException("This object does not belong to a meta object.");

                PELTELOR.ElreVia.DataSourceObject.CodeGeneration.LanguageModelContainer container =
                    new PELTELOR.ElreVia.DataSourceObject.CodeGeneration.LanguageModelContainer(builder, ApplicationGuid,
                    _metaObject.ObjectGuid, _metaObject.ProjectHandle);

				// From compiler 3.5.10 on, no data server code is generated. Only the
				// "__dataserver_error" program is emitted, and its message statement has severity
				// FatalError, so building a project that contains this object fails with the "not
				// supported any more" text.
				if (CompilerVersions.GE_V35_10)
				{
					var globalInitPou = container.CreateProgramBuilder("__dataserver_error", _metaObject.ObjectGuid);

					globalInitPou.AddAttribute(Core.LanguageModel.CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG,
						1073741824L.ToString());
					globalInitPou.AddStatement(null,
						container.LMHelp.CreateMessageStatement(Strings.DataServer_notSupportedAnyMore, Severity.FatalError, false));
					container.AddContent(globalInitPou);

					return container.Result;
				}

                // Before 3.5.10 the full data server model is generated into the container.
                PELTELOR.ElreVia.DataSourceObject.CodeGeneration.DataserverLanguageModel gen =
                    new PELTELOR.ElreVia.DataSourceObject.CodeGeneration.DataserverLanguageModel(this, container);


                gen.Generate();

                return container.Result;
            }
            return null;
        }

        /// <summary>
        /// Throws both when the meta object is missing and when no application is found for it.
        /// Callers that must not fail catch this.
        /// </summary>
        private Guid ApplicationGuid
        {
            get
            {
                if (_metaObject == null)
                    throw new InvalidOperationException("This object does not belong to a meta object.");

                Guid guid = Common.GetApplicationGuid(_metaObject.ProjectHandle, _metaObject.ObjectGuid);
                if (guid == Guid.Empty)
                    throw new InvalidOperationException("DataSource.ApplicationGuid, Application not found");
                return guid;
            }
        }

        #endregion public methods

		private LocalUniqueIdGenerator _idGen = new LocalUniqueIdGenerator();

        /// <summary>
        /// The generator is persisted through this string property rather than as an object, so its
        /// state round-trips via StoreToString and RestoreFromString.
        /// </summary>
        [DefaultSerialization("UniqueIdGenerator")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private string UniqueIdGeneratorString
        {
            get => _idGen.StoreToString();
            set => _idGen.RestoreFromString(value);
        }


        [DefaultSerialization("LMGuids")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        private LanguageModelGuidHelper _lmGuids = new LanguageModelGuidHelper(new DataServerLMMEntryProvider());
    }
}
