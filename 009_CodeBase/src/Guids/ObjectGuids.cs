/*
 * Holds Guid values, parsed once when the class is first used, so the rest of the code refers to
 * these objects, factories and services by name instead of by literal. The fields are static
 * readonly rather than const, so they can't be reassigned at run time. Being readonly also means
 * they aren't constant expressions and can't appear as attribute arguments. The literals mix upper
 * and lower case, which has no effect, since Guid parsing ignores case.
 */
using System;

namespace CodeBase.Guids
{
    /// <summary>
    /// Type, factory and object guids of the platform's objects that the code base creates or
    /// looks up.
    /// </summary>
    public static class ObjectGuids
    {
        /// <summary>
        /// Guid is a value type, so comparing a guid with one of these fields using == compares the
        /// values themselves.
        /// </summary>
        public static readonly Guid BuildPropertyGuid = new Guid("{24568A24-C491-472c-A21F-EE5D33859FAB}");
        public static readonly Guid DeviceObjectFactoryGuid = new Guid("{84d12aa5-3225-473b-9df6-18af40889bdf}");
        public static readonly Guid DutObjectFactoryGuid = new Guid("{867617b3-6aa6-4fcf-a225-0b2fdbe966c4}");
        public static readonly Guid FolderObjectGuid = new Guid("{738BEA1E-99BB-4f04-90BB-A7A567E74E3A}");
        public static readonly Guid GVLObjectFactoryGuid = new Guid("{B4E7A1D2-5C93-4F68-8A0B-6D2E91C47F35}");
        public static readonly Guid POUObjectGuid = new Guid("{6F9DAC99-8DE1-4efc-8465-68AC443B7D08}");
        public static readonly Guid PouObjectFactoryGuid = new Guid("{39C4ED2B-903C-464c-9041-7DF4ECEE9609}");
        public static readonly Guid STImplementationObjectGuid = new Guid("{3B83B776-FB25-43b8-99F2-3C507C9143FC}");
        public static readonly Guid SingleLineIECTextEditorGuid = new Guid("{CAA263F7-7301-49c4-8777-36D1300AFBB5}");
        public static readonly Guid InputAssistantServiceGuid = new Guid("{D2F02EDB-8505-46aa-A9FA-C12B12910F74}");
        public static readonly Guid WatchVariablesInputAssistantCategoryGuid = new Guid("{79bfc449-2a8d-45b1-8e96-13f373386e3c}");
        public static readonly Guid WatchVariablesIntellisenseCategoryGuid = new Guid("{697fab62-26a9-4320-8292-471b5cfe5b66}");

        /// <summary>
        /// Object guids of the objects that every project holds once.
        /// </summary>
        public static readonly Guid ProjectInfoObjectGuid = new Guid("{11C0FC3A-9BCF-4dd8-AC38-EFB93363E521}");
        public static readonly Guid WorkspaceObjectGuid = new Guid("{6470A90F-B7CB-43ac-9AE5-94B2338B4573}");

        /// <summary>
        /// The contents of a source download beside the project.
        /// </summary>
        public static readonly Guid LibraryProfilesGuid = new Guid("{f0ad5c62-9b90-45e2-b896-74985202b09f}");
        public static readonly Guid ReferencedLibrariesGuid = new Guid("{c117211b-63c0-4279-8dbc-8f13b0b6ba78}");
        public static readonly Guid ReferencedDevicesGuid = new Guid("{9f882c5e-acbc-4cf1-a463-9b64aea4eb91}");
        public static readonly Guid TaskPOUCallObjectFactoryGuid = new Guid("{09075253-3244-4fb5-a0ed-610205940fc2}");
        public static readonly Guid DownloadInformationFiles = new Guid("{8c45e799-985c-4da4-b185-55340611fd98}");
    }
}
