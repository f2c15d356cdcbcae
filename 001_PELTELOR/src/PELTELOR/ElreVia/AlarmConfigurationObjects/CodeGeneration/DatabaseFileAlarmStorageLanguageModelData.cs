/*
 * Keeps four persistent Guids that the alarm storage code generator writes as the ids of the
 * generated function block and of its GetSubDirectory, GetFileLimit and GetMaxRecordCount methods.
 * Each Guid starts as Guid.NewGuid(), is serialized with the object and is exposed through a
 * read-only property.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
  [TypeGuid("{A4A9AA93-A983-4916-B80B-1C22588622EA}")]
  [StorageVersion( "3.4.4.0" )]
  internal sealed class DatabaseFileAlarmStorageLanguageModelData : GenericObject2
  {
    /// <summary>
    /// The serialization name, not the field name, is the stored key. All four fields share one
    /// StorageVersion and are marked DuplicationMethod.New.
    /// </summary>
    [DefaultSerialization( "FbInstanceGuid" )]
    [StorageVersion( "3.4.4.0" )]
    [DefaultDuplication( DuplicationMethod.New )]
    Guid _fbInstanceGuid = Guid.NewGuid();

    [DefaultSerialization( "GetSubDirectoryGuid" )]
    [StorageVersion( "3.4.4.0" )]
    [DefaultDuplication( DuplicationMethod.New )]
    Guid _methodGetSubDirectoryGuid = Guid.NewGuid();

    [DefaultSerialization( "GetFileLimitGuid" )]
    [StorageVersion( "3.4.4.0" )]
    [DefaultDuplication( DuplicationMethod.New )]
    Guid _methodGetFileLimitGuid = Guid.NewGuid();

    [DefaultSerialization( "GetMaxRecordCountGuid" )]
    [StorageVersion( "3.4.4.0" )]
    [DefaultDuplication( DuplicationMethod.New )]
    Guid _methodGetMaxRecordCountGuid = Guid.NewGuid();

    public DatabaseFileAlarmStorageLanguageModelData()
    {
    }

    internal Guid FbInstanceGuid
    {
      get
      {
        return _fbInstanceGuid;
      }
    }

    internal Guid MethodGetSubDirectoryGuid
    {
      get
      {
        return _methodGetSubDirectoryGuid;
      }
    }

    internal Guid MethodGetFileLimitGuid
    {
      get
      {
        return _methodGetFileLimitGuid;
      }
    }

    internal Guid MethodGetMaxRecordCountGuid
    {
      get
      {
        return _methodGetMaxRecordCountGuid;
      }
    }
  }
}
