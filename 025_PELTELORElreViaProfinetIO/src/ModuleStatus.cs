/*
 * Marks an object as initialized by attaching a ProfiNetMarkInitializedProperty to its metadata,
 * and checks the mark by looking that property up by its type GUID. The mark records presence
 * only; CheckInitialized never reads the property's ID.
 */
using System;
using PELTELOR.ElreVia.ProfinetIO.Scan;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProfinetIO.IOxS;

namespace PELTELOR.ElreVia.ProfinetIO
{
    #region ProfiNetMarkInitializedProperty
        [TypeGuid("{657BB752-68E4-4ef6-A654-6D13F38A3C55}")]
        [StorageVersion("3.3.2.0")]
        internal class ProfiNetMarkInitializedProperty : GenericObject2, IObjectProperty
        {
            /// <summary>
            /// Must equal the GUID in the TypeGuid attribute, because CheckInitialized looks the
            /// property up by this value.
            /// </summary>
            public static readonly Guid TypeGuid = new Guid("{657BB752-68E4-4ef6-A654-6D13F38A3C55}");
            [DefaultDuplication(DuplicationMethod.Deep)]
            [DefaultSerialization("ID")]
            [StorageVersion("3.3.2.0")]
            int _ID;

            public int ID { get { return _ID; } set { _ID = value; } }
        }
    #endregion
    class DeviceInitStatus
    {
        internal static void MarkInitialized(IMetaObject meta)
        {
            // Each call adds a new property instance; no check is made for an existing mark.
            meta.AddProperty(new ProfiNetMarkInitializedProperty());
        }

        internal static bool CheckInitialized(IMetaObject meta)
        {
            IObjectProperty ip = meta.GetProperty(ProfiNetMarkInitializedProperty.TypeGuid);
            return ip != null;
        }
       
    }
}
