/*
 * Turns a database-file alarm storage object into language-model XML. The output is a function
 * block __Alm_<name>_AlarmStorage that extends AlarmManager.DatabaseFileAlarmStorage, with a
 * GetSubDirectory method, plus GetFileLimit and GetMaxRecordCount when a file limit is set. The
 * constructor looks up the owning application once. GetLanguageModel then wraps the output of
 * GenerateLanguageModel in a language-model element that carries that application id and the
 * object id. Element ids come from the object's LanguageModelData Guids, and each method points
 * back to the block through pou-id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Text;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.RuntimeStorage;
using PELTELOR.ElreVia.TaskConfigUtilities;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
  internal sealed class DatabaseFileAlarmStorageSTCodeGenerator
  {
    const string METHOD_GET_SUBDIRECTORY = "GetSubDirectory";
    const string METHOD_GET_FILELIMIT = "GetFileLimit";
    const string METHOD_GET_MAX_RECORD_COUNT = "GetMaxRecordCount";

    /// <summary>
    /// Sizing model for a size limit: the first SQLITE_MIN_FILE_SIZE bytes count as fixed overhead.
    /// Each further full SQLITE_PAGE_SIZE page is taken to hold SQLITE_COUNT_RECORDS_PER_PAGE
    /// records.
    /// </summary>
    const ulong SQLITE_PAGE_SIZE = 32768UL;
    const ulong SQLITE_MIN_FILE_SIZE = 196608UL; //192KB;
    const ulong SQLITE_COUNT_RECORDS_PER_PAGE = 364UL;

    DatabaseFileAlarmStorageObject _databaseFileAlarmStorageObject;

    /// <summary>
    /// Guid of the owning application object, written as the application-id attribute.
    /// </summary>
    Guid _gdApplicationObject;

    internal DatabaseFileAlarmStorageSTCodeGenerator( DatabaseFileAlarmStorageObject databaseFileAlarmStorageObject )
    {
      _databaseFileAlarmStorageObject = databaseFileAlarmStorageObject;

      int iProjectHandle = _databaseFileAlarmStorageObject.MetaObject.ProjectHandle;
      // Looks up the owner of type IApplicationObject in the same project, once per generator
      // instance.
      IMetaObjectStub msApplication = APEnvironment.ObjectMgrUtilities.FindOwningObject( iProjectHandle, _databaseFileAlarmStorageObject.MetaObject.ObjectGuid, typeof( IApplicationObject ) );
      _gdApplicationObject = msApplication.ObjectGuid;
    }

    internal static string GetDatabaseFileAlarmStorageFbName( string stAlarmStorageName )
    {
      // Example: a storage named Storage1 gives __Alm_Storage1_AlarmStorage, which is also the pou
      // name.
      return string.Format( "{0}{1}_AlarmStorage", "__Alm_", stAlarmStorageName );
    }

    string DatabaseFileAlarmStorageFbName
    {
      get
      {
        return GetDatabaseFileAlarmStorageFbName( _databaseFileAlarmStorageObject.MetaObject.Name );
      }
    }

    string DatabaseFileAlarmStorageFbDeclaration
    {
      get
      {
        return string.Format( "{{implicit on}}\r\n" +
                              "{0}FUNCTION_BLOCK {1} EXTENDS {2}DatabaseFileAlarmStorage\r\n" +
                              "VAR\r\n" +
                              "\tg_bDummy : BOOL := {2}GloballyForAlarmStorage.g_bDummy;\r\n" +
                              "END_VAR\r\n" +
                              "{{implicit off}}",
                              _databaseFileAlarmStorageObject.MessageGuidPragma,
                              DatabaseFileAlarmStorageFbName, "AlarmManager." );
      }
    }

    string DatabaseFileAlarmStorageFbImplementation
    {
      get
      {
        return string.Format( "{0};\n", _databaseFileAlarmStorageObject.MessageGuidPragma );
      }
    }

    string MethodGetSubdirectoryDeclaration
    {
      get
      {
        return string.Format( "{0}METHOD {1} : STRING\n", _databaseFileAlarmStorageObject.MessageGuidPragma, METHOD_GET_SUBDIRECTORY );
      }
    }

    string MethodGetSubdirectoryImplementation
    {
      get
      {
        string stResult = string.Empty;

        // With no subdirectory the body stays empty, so GetSubDirectory gets no assignment of its
        // own.
        if ( !string.IsNullOrEmpty( _databaseFileAlarmStorageObject.SubDirectory ) )
        {
          // The subdirectory text goes between single quotes unchanged; for example, Logs gives
          // GetSubDirectory := 'Logs';.
          stResult = string.Format( "{0} := '{1}';", METHOD_GET_SUBDIRECTORY, _databaseFileAlarmStorageObject.SubDirectory );
        }

        return stResult;
      }
    }

    string MethodGetFileLimitDeclaration
    {
      get
      {
        return string.Format( "{0}METHOD {1} : {2}FileLimit\n", _databaseFileAlarmStorageObject.MessageGuidPragma,
                              METHOD_GET_FILELIMIT, "AlarmManager." );
      }
    }

    string MethodGetFileLimitImplementation
    {
      get
      {
        FileLimit fileLimit = _databaseFileAlarmStorageObject.FileLimit.Type;
        // A size limit is reported as a record-count limit, because GetMaxRecordCount turns the
        // size into a record count.
        if ( FileLimit.FileSizeLimit == fileLimit )
        {
          fileLimit = FileLimit.RecordCountLimit;
        }

        // The enum is formatted by member name, for example GetFileLimit := RecordCountLimit;.
        return string.Format( "{0} := {1};", METHOD_GET_FILELIMIT, fileLimit );
      }
    }

    string MethodGetMaxRecordCountDeclaration
    {
      get
      {
        return string.Format( "{0}METHOD {1} : UDINT\n", _databaseFileAlarmStorageObject.MessageGuidPragma, METHOD_GET_MAX_RECORD_COUNT );
      }
    }

    string MethodGetMaxRecordCountImplementation
    {
      get
      {
        StringBuilder sb = new StringBuilder();
        sb.Append( _databaseFileAlarmStorageObject.MessageGuidPragma );

        ulong ulMaxRecordCount = 0;

        FileLimit fileLimit = _databaseFileAlarmStorageObject.FileLimit.Type;
        // Limit types other than the two handled below leave the count at 0.
        switch ( fileLimit )
        {
          case FileLimit.RecordCountLimit:
            ICountRecordsLimit countRecordsLimit = (ICountRecordsLimit)_databaseFileAlarmStorageObject.FileLimit;
            ulMaxRecordCount = countRecordsLimit.CountRecords;

            if ( 1 > ulMaxRecordCount )
            {
              sb.AppendLine( Utils.GetErrorPositionPragma( EditorPositions.Unnamed.FileLimit_CountRecords ) );
              sb.AppendLine( Utils.GetCompileErrorPragma( Strings.MaxRowCountTooSmall_Error ) );
            }
            break;

          case FileLimit.FileSizeLimit:
            IStorageSizeLimit storageSizeLimit = (IStorageSizeLimit)_databaseFileAlarmStorageObject.FileLimit;

            ulong ulStorageSize = storageSizeLimit.Size * (ulong)storageSizeLimit.Unit;

            bool bError = true;
            // Sizes up to and including SQLITE_MIN_FILE_SIZE skip the calculation and keep bError
            // set.
            if ( SQLITE_MIN_FILE_SIZE < ulStorageSize )
            {
              bError = false;
              //page_count  = (db_size  - db_header_size) / pageSize
              //record_count := page_count * (pageSize / recordSize)
              ulong page_count = (ulStorageSize - SQLITE_MIN_FILE_SIZE) / SQLITE_PAGE_SIZE * SQLITE_PAGE_SIZE / SQLITE_PAGE_SIZE;
              // Integer division makes the multiply and divide by the page size cancel out,
              // leaving only whole pages. Example: 1048576 bytes gives (1048576 - 196608) / 32768
              // = 26 pages and 26 * 364 = 9464 records. 200000 bytes gives 0 pages and takes the
              // error path.
              if ( 0 < page_count )
              {
                ulMaxRecordCount = page_count * SQLITE_COUNT_RECORDS_PER_PAGE;
              }
              else
              {
                bError = true;
              }
            }

            if ( bError )
            {
              sb.AppendLine( Utils.GetErrorPositionPragma( EditorPositions.Unnamed.FileLimit_StorageSize ) );
              // The minimum in the message is the overhead plus one page, in KB: (196608 + 32768)
              // / 1024 = 224.
              ulong ulMinimumStorageSize = (ulong)( ( SQLITE_MIN_FILE_SIZE + SQLITE_PAGE_SIZE ) / 1024 );
              string stMinimumStorageSize = string.Format( Strings.MinFileSizeTooSmall_Error, ulMinimumStorageSize );
              sb.AppendLine( Utils.GetCompileErrorPragma( stMinimumStorageSize ) );
              // Returns early, so an invalid size produces no GetMaxRecordCount assignment.
              return sb.ToString();
            }

            break;
        }

        // Example: a record-count limit of 500 ends the body with GetMaxRecordCount := 500;.
        sb.AppendLine( string.Format( "{0} := {1};", METHOD_GET_MAX_RECORD_COUNT, ulMaxRecordCount ) );

        return sb.ToString();
      }
    }


    /// <summary>
    /// Produces a single language-model element. The pou and method XML from GenerateLanguageModel
    /// is inserted raw, without being escaped again.
    /// </summary>
    internal string GetLanguageModel( List<List<string>> codeTables )
    {
      StringWriter sw = null;
      XmlTextWriter xmlWriter = null;

      try
      {
        sw = new StringWriter();

        xmlWriter = new XmlTextWriter( sw );

        xmlWriter.WriteStartElement( "language-model" );
        xmlWriter.WriteAttributeString( "application-id", _gdApplicationObject.ToString() );
        xmlWriter.WriteAttributeString( "object-id", _databaseFileAlarmStorageObject.MetaObject.ObjectGuid.ToString() );

        xmlWriter.WriteRaw( GenerateLanguageModel( codeTables ) );

        xmlWriter.WriteEndElement();       // language-model
      }
      finally
      {
        if ( xmlWriter != null )
        {
          xmlWriter.Close();
        }

        if ( sw != null )
        {
          sw.Close();
        }
      }

      // Read after Close: the StringWriter keeps its buffer, so ToString still returns the written
      // XML.
      return sw.ToString();
    }

    internal string GenerateLanguageModel( List<List<string>> codeTables )
    {
      LocalUniqueIdGenerator guidGenerator = new LocalUniqueIdGenerator();

      StringWriter sw = null;
      XmlTextWriter xmlWriter = null;

      try
      {
        sw = new StringWriter();

        xmlWriter = new XmlTextWriter( sw );

        // The pou and method elements are written as siblings in one fragment, and
        // GetLanguageModel puts them under its root element.
        xmlWriter.WriteStartElement( "pou" );
        xmlWriter.WriteAttributeString( "inhibit-online-change", XmlConvert.ToString( true ) );
        xmlWriter.WriteAttributeString( "id", _databaseFileAlarmStorageObject.LanguageModelData.FbInstanceGuid.ToString() );
        xmlWriter.WriteAttributeString( "name", DatabaseFileAlarmStorageFbName );

        xmlWriter.WriteStartElement( "interface" );
        xmlWriter.WriteRaw( DatabaseFileAlarmStorageFbDeclaration );
        xmlWriter.WriteEndElement();       // interface

        xmlWriter.WriteStartElement( "body" );
        xmlWriter.WriteRaw( DatabaseFileAlarmStorageFbImplementation );
        xmlWriter.WriteEndElement();       // body

        xmlWriter.WriteEndElement();       // pou

        xmlWriter.WriteStartElement( "method" );
        xmlWriter.WriteAttributeString( "id", _databaseFileAlarmStorageObject.LanguageModelData.MethodGetSubDirectoryGuid.ToString() );
        // pou-id ties each method to the block through the shared FbInstanceGuid.
        xmlWriter.WriteAttributeString( "pou-id", _databaseFileAlarmStorageObject.LanguageModelData.FbInstanceGuid.ToString() );
        xmlWriter.WriteAttributeString( "name", METHOD_GET_SUBDIRECTORY );

        xmlWriter.WriteStartElement( "interface" );
        xmlWriter.WriteRaw( MethodGetSubdirectoryDeclaration );
        xmlWriter.WriteEndElement();       // interface

        // The implementation text is handed to Utils.AddMethodImplementation together with
        // codeTables instead of being written as a raw body element.
        Utils.AddMethodImplementation( MethodGetSubdirectoryImplementation, xmlWriter, codeTables );

        xmlWriter.WriteEndElement();       // method

        // Without a file limit only GetSubDirectory is generated. The two limit methods appear
        // together or not at all.
        if (null != _databaseFileAlarmStorageObject.FileLimit)
        {
          xmlWriter.WriteStartElement("method");
          xmlWriter.WriteAttributeString("id", _databaseFileAlarmStorageObject.LanguageModelData.MethodGetFileLimitGuid.ToString());
          xmlWriter.WriteAttributeString("pou-id", _databaseFileAlarmStorageObject.LanguageModelData.FbInstanceGuid.ToString());
          xmlWriter.WriteAttributeString("name", METHOD_GET_FILELIMIT);

          xmlWriter.WriteStartElement("interface");
          xmlWriter.WriteRaw(MethodGetFileLimitDeclaration);
          xmlWriter.WriteEndElement();       // interface

          Utils.AddMethodImplementation(MethodGetFileLimitImplementation, xmlWriter, codeTables);

          xmlWriter.WriteEndElement();       // method

          xmlWriter.WriteStartElement("method");
          xmlWriter.WriteAttributeString("id", _databaseFileAlarmStorageObject.LanguageModelData.MethodGetMaxRecordCountGuid.ToString());
          xmlWriter.WriteAttributeString("pou-id", _databaseFileAlarmStorageObject.LanguageModelData.FbInstanceGuid.ToString());
          xmlWriter.WriteAttributeString("name", METHOD_GET_MAX_RECORD_COUNT);

          xmlWriter.WriteStartElement("interface");
          xmlWriter.WriteRaw(MethodGetMaxRecordCountDeclaration);
          xmlWriter.WriteEndElement();       // interface

          Utils.AddMethodImplementation(MethodGetMaxRecordCountImplementation, xmlWriter, codeTables);

          xmlWriter.WriteEndElement();       // method
        }
      }
      finally
      {
        if ( xmlWriter != null )
        {
          xmlWriter.Close();
        }

        if ( sw != null )
        {
          sw.Close();
        }
      }

      return sw.ToString();
    }
  }
}
