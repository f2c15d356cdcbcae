// COM declarations: the component categories
// manager's interfaces and structure (comcat.h) as CatInformation and CatRegister call them.
using System;
using System.Runtime.InteropServices;

namespace ComCat
{
    /// <summary>
    /// Sequential Unicode layout matches the native category record: a GUID, a locale id, then an
    /// inline buffer of 128 characters. A description longer than 127 characters is cut when
    /// marshalled, because the last slot holds the terminator.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct CATEGORYINFO
    {
        public Guid catid;
        public uint lcid;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string szDescription;
    }

    /// <summary>
    /// The Guid attributes are the COM interface ids. InterfaceIsIUnknown with this method order
    /// matches the native vtable, so reordering the methods would call the wrong native slots.
    /// </summary>
    [ComImport, Guid("0002E000-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IEnumGUID
    {
        /// <returns>The number of GUIDs fetched.</returns>
        uint Next(uint celt, ref Guid rgelt);
        void Skip(uint celt);
        void Reset();
        IEnumGUID Clone();
    }

    /// <summary>
    /// As in IEnumGUID, Next takes one element by ref, so only a celt of 1 fits. A returned count
    /// of 0 marks the end, because the end-of-list HRESULT is a success code and raises no
    /// exception.
    /// </summary>
    [ComImport, Guid("0002E011-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IEnumCATEGORYINFO
    {
        /// <returns>The number of entries fetched.</returns>
        uint Next(uint celt, ref CATEGORYINFO rgelt);
        void Skip(uint celt);
        void Reset();
        IEnumCATEGORYINFO Clone();
    }

    [ComImport, Guid("0002E013-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ICatInformation
    {
        IEnumCATEGORYINFO EnumCategories(uint lcid);
        [return: MarshalAs(UnmanagedType.LPWStr)]
        string GetCategoryDesc(ref Guid rcatid, uint lcid);
        IEnumGUID RemoteEnumClassesOfCategories(uint cImplemented, [MarshalAs(UnmanagedType.LPArray)] Guid[] rgcatidImpl, uint cRequired, [MarshalAs(UnmanagedType.LPArray)] Guid[] rgcatidReq);
        /// <summary>
        /// PreserveSig hands back the raw HRESULT, so a negative answer (S_FALSE) reaches the
        /// caller as a value. The methods without it turn failure HRESULTs into exceptions.
        /// </summary>
        [PreserveSig]
        int IsClassOfCategories(ref Guid rclsid, uint cImplemented, [MarshalAs(UnmanagedType.LPArray)] Guid[] rgcatidImpl, uint cRequired, [MarshalAs(UnmanagedType.LPArray)] Guid[] rgcatidReq);
        IEnumGUID EnumImplCategoriesOfClass(ref Guid rclsid);
        IEnumGUID EnumReqCategoriesOfClass(ref Guid rclsid);
    }

    [ComImport, Guid("0002E012-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ICatRegister
    {
        /// <summary>
        /// The arrays are passed as native arrays, and each count argument must match its array's
        /// length; nothing here checks that.
        /// </summary>
        void RegisterCategories(uint cCategories, [MarshalAs(UnmanagedType.LPArray)] CATEGORYINFO[] rgCategoryInfo);
        void UnRegisterCategories(uint cCategories, [MarshalAs(UnmanagedType.LPArray)] Guid[] rgcatid);
        void RegisterClassImplCategories(ref Guid rclsid, uint cCategories, [MarshalAs(UnmanagedType.LPArray)] Guid[] rgcatid);
        void UnRegisterClassImplCategories(ref Guid rclsid, uint cCategories, [MarshalAs(UnmanagedType.LPArray)] Guid[] rgcatid);
        void RegisterClassReqCategories(ref Guid rclsid, uint cCategories, [MarshalAs(UnmanagedType.LPArray)] Guid[] rgcatid);
        void UnRegisterClassReqCategories(ref Guid rclsid, uint cCategories, [MarshalAs(UnmanagedType.LPArray)] Guid[] rgcatid);
    }
}
