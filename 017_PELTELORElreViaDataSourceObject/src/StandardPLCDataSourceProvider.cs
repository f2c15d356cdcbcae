/*
 * Defines two data source providers over a compiled application: an address-based one
 * ("3S_Addresses") and a symbolic one ("3S_Symbolic"). Both share a base class and fill in their
 * own protocol id, driver type names and factories for the textual and container language model
 * helpers. The address-based provider keeps a persisted snapshot of the application's code and
 * data download ids, so it can tell whether the application was downloaded again since the
 * snapshot. The symbolic provider persists a monitoring mode and, before a refresh, makes sure the
 * application is compiled, offering to compile it if it is not.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime.InteropServices;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DataSourceObject.CodeGeneration;
using PELTELOR.ElreVia.DataSourceObject.Obsolete;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Storing;

namespace PELTELOR.ElreVia.DataSourceObject
{
   [TypeGuid("{88BE0D5C-19D6-4463-9D1B-7DE80693D247}")]
   [StorageVersion("3.3.0.0")]
   public class StandardPLCDataSourceProvider : StandardPLCDataSourceProviderBase, IDataSourceProvider2, IStructuredLanguageModelContentProvider
   {
      internal const string InstCodeGuid = "__codeGuid";
      internal const string InstDataGuid = "__dataGuid";

      public override string TypeName { get { return Strings.StandardPLC_DSP_Typename; } }

      /// <summary>
      /// Base-class entry point; always asks for items with address information included.
      /// </summary>
      public override IDataSourceItem[] GetItems(bool bStructuredView)
      {
         return GetItems(bStructuredView, true);
      }

      public override string ProtocolIdentifier
      {
         get { return "3S_Addresses"; }
      }

      internal override string DriverInitTypeNameBase { get { return "DSD_StandardMonitoringInit"; } }
      internal override string DriverTypeName { get { return "DSD_StandardMonitoring"; } }

      internal override string DriverInitTypeConstantName { get { return "Data_Server.Dataserver_Interfaces.DriverInitConstants.Driver_Monitoring_Standard"; } }

      /// <summary>
      /// Takes a snapshot of both download ids from the language model manager; DownloadIdsUpToDate
      /// later compares against this snapshot.
      /// </summary>
      public void UpdateDownloadIds()
      {
         Guid gdLast1, gdLast2;
         APEnvironment.LanguageModelMgr.GetDownloadIds(ApplicationGuid, out gdLast1, out gdLast2);
         _currentCodeGuid = gdLast1;
         _currentDataGuid = gdLast2;
      }

      /// <summary>
      /// Both ids become empty, so DownloadIdsUpToDate is false unless the manager also reports two
      /// empty ids.
      /// </summary>
      internal void ResetDownloadIds()
      {
         _currentDataGuid = _currentCodeGuid = Guid.Empty;
      }

      internal bool DownloadIdsUpToDate
      {
         get
         {
            // True only when both current ids equal the stored pair; a change in either the code
            // id or the data id makes it false.
            Guid gdTmp = _currentCodeGuid;
            Guid gdTmp2 = _currentDataGuid;
            Guid gdLast1, gdLast2;
            APEnvironment.LanguageModelMgr.GetDownloadIds(ApplicationGuid, out gdLast1, out gdLast2);
            return (gdLast1 == gdTmp && gdLast2 == gdTmp2);
         }
      }

      internal Guid CodeGuid
      {
         get { return _currentCodeGuid; }
      }

      internal Guid DataGuid
      {
         get { return _currentDataGuid; }
      }

      /// <summary>
      /// Persisted under "PrevCodeGuid" and duplicated deeply, so a copy of the provider keeps the
      /// same snapshot.
      /// </summary>
      [DefaultDuplication(DuplicationMethod.Deep)]
      [DefaultSerialization("PrevCodeGuid")]
      [StorageVersion("3.3.0.0")]
      private Guid _currentCodeGuid = Guid.Empty;

      [DefaultDuplication(DuplicationMethod.Deep)]
      [DefaultSerialization("PrevDataGuid")]
      [StorageVersion("3.3.0.0")]
      private Guid _currentDataGuid = Guid.Empty;

      /// <summary>
      /// A result from the base class wins. Only when the base reports nothing, and a primary
      /// project is open, is a missing reference context treated as "not compiled", giving a single
      /// message. With no primary project the result is null.
      /// </summary>
      public override string[] GetMissingDependencies()
      {
         string[] result = base.GetMissingDependencies();
         if (result != null)
            return result;

         if (APEnvironment.Engine.Projects.PrimaryProject != null && APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(ApplicationGuid) == null)
         {
            string stError = string.Format(Strings.AppNotCompiled_Error, GetApplicationPath(APEnvironment.Engine.Projects.PrimaryProject.Handle, ApplicationGuid));
               stError += " " + Strings.AppNotCompiled_SuffixEditor;

            return new string[] { stError };
         }
         return null;
      }

      internal override ProviderLanguageModel_Textual CreateTextualLanguageModelHelper(XmlWriter xmlwriter)
      {
         return new PLCProviderLanguageModel_Textual(this, xmlwriter);
      }

      internal override ProviderLanguageModel CreateLanguageModelHelper(LanguageModelContainer lmContainer)
      {
         return new PLCProviderLanguageModel(this, lmContainer);
      }

      /// <summary>
      /// Expects exactly {projectHandle, applicationGuid}; a negative handle means the primary
      /// project. For example, the output of ConfigurationArguments, {"-1", "{…}"}, resolves back
      /// to the primary project. Parse errors and errors from AssignProviderSource are rethrown
      /// wrapped in ArgumentException.
      /// </summary>
      public void Initialize(string[] stArguments)
      {
         if (stArguments.Length != 2)
            throw new ArgumentException("stArguments");

         try
         {
            int nProjectHandle = int.Parse(stArguments[0]);
            if (nProjectHandle < 0)
               nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            Guid gdApplication = new Guid(stArguments[1]);
            AssignProviderSource(nProjectHandle, gdApplication);
         }
         catch (Exception ex)
         {
            throw new ArgumentException("stArguments", ex);
         }
      }

      public string[] ConfigurationArguments
      {
         // The "B" format writes the guid in braces, which the Guid constructor in Initialize
         // accepts.
         get { return new string[] { "-1", _gdApplication.ToString("B") }; }
      }

      public IDataSourceItem[] GetItems(bool bStructuredView, bool bWithAddressInfo)
      {
         // Fails early with a readable message when the connected application object no longer
         // exists in the project.
         if (!APEnvironment.ObjectMgr.ExistsObject(MetaObject.ProjectHandle, ApplicationGuid))
            throw new System.InvalidOperationException(Strings.ConnectedApplicationNotExisting);

         return Common.GetItems(ApplicationGuid, GetOwningAppGuidOfDataserver(), bStructuredView, bWithAddressInfo);
      }

      public IDataSourceCommunication Communication
      {
         get { return _communication; }
      }
   }

   /// <summary>
   /// Symbolic variant: it never reports address information, and it stores a monitoring mode as an
   /// int.
   /// </summary>
   [TypeGuid("{F9FAEB07-728A-4041-A9B9-333D8B58EA39}")]
   [StorageVersion("3.3.0.0")]
   public class StandardSymbolicDataSourceProvider : StandardPLCDataSourceProviderBase, IDataSourceProvider, IComplexRefreshProvider, IStructuredLanguageModelContentProvider
   {
      public override string TypeName { get { return Strings.StandardSymbolic_DSP_Typename; } }

      public override IDataSourceItem[] GetItems(bool bStructuredView)
      {
         if (!APEnvironment.ObjectMgr.ExistsObject(MetaObject.ProjectHandle, ApplicationGuid))
            throw new System.InvalidOperationException(Strings.ConnectedApplicationNotExisting);

         // Passes false for address info, since symbolic monitoring does not use addresses.
         return Common.GetItems(ApplicationGuid, GetOwningAppGuidOfDataserver(), bStructuredView, false);
      }

      public override string ProtocolIdentifier
      {
         get { return "3S_Symbolic"; }
      }

      internal override string DriverTypeName { get { return "DSD_StandardSymbolicMonitoring"; } }

      internal override string DriverInitTypeNameBase { get { return "DSD_StandardSymbolicMonitoringInit"; } }
      
      internal override string DriverInitTypeConstantName { get { return "Data_Server.Dataserver_Interfaces.DriverInitConstants.Driver_SymbolicMonitoring_Standard"; } }

      /// <summary>
      /// Persists the enum as its int value under "MonitoringMode"; the setter casts without a
      /// range check.
      /// </summary>
      [DefaultDuplication(DuplicationMethod.Deep)]
      [DefaultSerialization("MonitoringMode")]
      [StorageVersion("3.3.0.0")]
      private int MonitoringModeForSave { get { return (int)_mode; } set { _mode = (SymbolicMonitoringMode)value; } }

      internal override ProviderLanguageModel_Textual CreateTextualLanguageModelHelper(XmlWriter xmlwriter)
      {
         return new SymbolicProviderLanguageModel_Textual(this, xmlwriter);
      }

      internal override ProviderLanguageModel CreateLanguageModelHelper(LanguageModelContainer lmContainer)
      {
         return new SymbolicProviderLanguageModel(this, lmContainer);
      }

      private SymbolicMonitoringMode _mode;

      public string[] PossibleMonitoringModes
      {
         get 
         {
            return null;
         }
      }

      /// <summary>
      /// Index view of the same field; any int is cast straight to SymbolicMonitoringMode.
      /// </summary>
      public int MonitoringModeIndex
      {
         get { return (int)_mode; }
         set { _mode = (SymbolicMonitoringMode)value; }
      }

      internal SymbolicMonitoringMode MonitoringMode { get { return _mode; } }

      public IDataSourceCommunication Communication
      {
         get { return _communication; }
      }

      #region IComplexRefreshProvider Members

      /// <summary>
      /// Returns true at once when the application is up to date. Otherwise the user is asked
      /// Yes/No, with Yes as the default. Yes starts a compile, and a failed compile returns false
      /// with a message. No returns false with a null message. The tag is always null.
      /// </summary>
      public bool BeforeRefreshing(out object tag, out string stMessage)
      {
         stMessage = null;
         tag = null;
         
         bool bCompiled;
         if (APEnvironment.LanguageModelMgr.IsUpToDate(ApplicationGuid, out bCompiled))
            return true;

         string stApp = APEnvironment.ObjectMgr.GetFullName(APEnvironment.Engine.Projects.PrimaryProject.Handle, this.ApplicationGuid);
         string stMsg = string.Format(Strings.Prompt_Symbolic_CompileForRefresh, stApp);
         PromptResult pr = APEnvironment.MessageService.Prompt(stMsg, PromptChoice.YesNo, PromptResult.Yes, "DataSourceObject_Symbolic_CompileForRefresh_Prompt");
         if (pr == PromptResult.Yes)
         {
            if (APEnvironment.LanguageModelMgr.Compile(ApplicationGuid))
               return true;
            stMessage = Strings.Symbolic_Refresh_CompileErrors;
            return false;
         }
         else
            return false;
      }

      /// <summary>
      /// Ignores the tag, which BeforeRefreshing always sets to null, and reads the items normally.
      /// </summary>
      public IDataSourceItem[] GetItemsDuringRefresh(bool bStructuredView, object tag)
      {
         return this.GetItems(bStructuredView);
      }

      #endregion
   }
}
