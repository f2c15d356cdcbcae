/*
 * Imports PLCopenXML content into an open project through an import service that the component
 * manager creates from a fixed class identifier. Both methods open the XML as a stream, import all
 * top-level objects under a given parent, and report through a private reporter that keeps only
 * the last error text. The second method takes XML text instead of a path, then makes a further
 * pass that imports each object's children under the project object with the same name.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using static PELTELOR.ElreVia.Core.SystemInstances;
using PELTELOR.ElreVia.PLCopenXML;

namespace CodeBase
{
  public static class PlcOpenXmlService
  {
    /// <summary>
    /// Class identifier passed to the component manager on every call; both methods rely on it
    /// resolving to an import service.
    /// </summary>
    public static readonly Guid PLCopenXMLImportServiceGuid = new Guid("{6A91E8FB-0A23-4085-93D7-2079ACC8DF8A}");

    public static string Import (Int32 projectHandle, Guid parentObjetId, string plcOpenXmlFilePath)
    {
      using (StreamReader reader = new StreamReader(plcOpenXmlFilePath))
      {
        var plcOpenXmlImportReporter = new PlcOpenXmlImportReporter();
        var importService = ComponentManager.Singleton.CreateInstance<IPLCopenXMLImportService>(PLCopenXMLImportServiceGuid);
        IPLCopenXMLFile plcOpenXmlFile = importService.Open(reader.BaseStream);
        importService.Import(projectHandle
                            , parentObjetId
                            , plcOpenXmlFile
                            , plcOpenXmlFile.Objects
                            , false
                            , plcOpenXmlImportReporter);
        // Null when the import reported no error, otherwise the message from the last ReportError
        // call.
        return plcOpenXmlImportReporter.ErrorMessage;
      }
    }

    [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
    public static string ImportFBExecuteAllVFinit (Int32 projectHandle, Guid parentObjetId, string plcOpenXmlFile)
    {
      // The XML arrives as text, so it is encoded to UTF-8 bytes and read from memory rather than
      // from a file.
      using (StreamReader reader = new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes(plcOpenXmlFile))))
      {
        var plcOpenXmlImportReporter = new PlcOpenXmlImportReporter();
        var importService = ComponentManager.Singleton.CreateInstance<IPLCopenXMLImportService>(PLCopenXMLImportServiceGuid);
        // If no service is created, nothing is imported and null is returned.
        if (importService != null)
        {
          IPLCopenXMLFile file = importService.Open(reader.BaseStream);
          importService.Import(projectHandle
            , parentObjetId
            , file
            , file.Objects
            , false
            , plcOpenXmlImportReporter);

          foreach (IPLCopenXMLImportObject obj in file.Objects)
          {
            Guid objectGuid = new Guid();
            // Scans every project object and keeps the last one whose name matches by ordinal,
            // case-sensitive comparison, so duplicate names resolve to whichever the manager
            // enumerates last.
            foreach (Guid objId in ObjectMgr.GetAllObjects(projectHandle))
            {
              var metaObject = ObjectMgr.GetObjectToRead(projectHandle, objId);
              if (metaObject != null && metaObject.Name.Equals(obj.Name)) // finding the object with the same name in the project
              {
                objectGuid = objId;
              }
            }
            if (obj.Children != null && obj.Children.Length != 0)
            {
              importService.Import(projectHandle, objectGuid, file, obj.Children, false, plcOpenXmlImportReporter);
            }
          }
            
        }
        return plcOpenXmlImportReporter.ErrorMessage;
      }
    }

    /// <summary>
    /// Aborting is fixed at false, so the service is never asked to stop; additions, replacements,
    /// skips and warnings are dropped, and conflicts get the default ConflictResolve value.
    /// </summary>
    private class PlcOpenXmlImportReporter : IPLCopenXMLImportReporter
    {
      public string ErrorMessage { get; private set; }

      public bool Aborting { get { return false; } }

      public void ReportAdded(int projectHandle, Guid objectGuid) { }

      public void ReportError(string message)
      {
        this.ErrorMessage = message;
      }

      public void ReportReplaced(int projectHandle, Guid objectGuid) { }

      public void ReportSkipped(string objectName) { }

      public void ReportWarning(string message) { }

      public ConflictResolve ResolveConflict(int projectHandle, Guid objectGuid)
      {
        return default(ConflictResolve);
      }
    }
  }
}
