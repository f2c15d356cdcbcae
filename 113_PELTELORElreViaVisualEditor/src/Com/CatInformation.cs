/*
 * Wraps the Windows component categories manager in two classes. CatInformation reads which COM
 * categories exist and which classes implement or require them; CatRegister adds or removes those
 * registrations. Each constructor creates the standard categories manager in process with
 * Ole32.CoCreateInstance, asks for one interface, and turns the returned pointer into a runtime
 * callable wrapper kept in a protected field. The query methods rewind a COM enumerator, pull one
 * item at a time into an ArrayList, then copy it to a typed array. Neither class implements
 * IDisposable, so a using statement will not accept them and Dispose must be called explicitly.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using ComCat;

namespace Com
{
    public class CatInformation
    {
        public CatInformation()
        {
            uint                    res;
            IntPtr          ptr     = IntPtr.Zero;
            object          oTmp    = null;
            res = Ole32.CoCreateInstance(
                              ref Ole32.CLSID_StdComponentCategoriesMgr,
                              IntPtr.Zero,
                              CLSCTX.CLSCTX_INPROC_SERVER,
                              ref Ole32.IID_ICatInformation,
                              ref ptr);

            // A nonzero HRESULT means creation failed. The code is kept as the COMException error
            // code so callers can inspect it.
            if (res != 0)
                    throw new COMException(
                        "Error creating instance of ICatInformation", (int)res);

            // Marshal.GetObjectForIUnknown wraps the raw pointer so that later calls go through
            // the ICatInformation interface instead of the IntPtr.
            oTmp                            = 
                        Marshal.GetObjectForIUnknown(ptr);
            m_CatInformation        = (ICatInformation) oTmp;
        }

        /// <summary>
        /// Gets the IUnknown pointer of the wrapped object through Marshal.GetIUnknownForObject and
        /// calls Marshal.Release on that pointer once.
        /// </summary>
        public void Dispose()
        {
            IntPtr          ptr     = IntPtr.Zero;
            ptr                             = Marshal.GetIUnknownForObject(
                                                      m_CatInformation );
            Marshal.Release(ptr);
        }

        /// <summary>
        /// Delievers all classes which implements the required /implemented category ids.
        /// </summary>
        public Guid[] GetClassesofCategories(Guid[] Implemented , Guid[] Required)
        {

            uint                    cImpl,cReq;
            ArrayList               list    = new ArrayList();
            IEnumGUID               enumerator   = null;
            uint                    cReturned       = 0;

            // A null array is sent together with a count of 0, so one side may be omitted; the two
            // helper methods below rely on this.
            if (Implemented == null)
                    cImpl                   = 0;
            else
                    cImpl                   = (uint) Implemented.Length;
            if (Required == null)
                    cReq                    = 0;
            else
                    cReq                    = (uint) Required.Length;

            // Both counts and both arrays go to the manager in one call. The enumerator it returns
            // is rewound before reading.
            enumerator   = m_CatInformation.RemoteEnumClassesOfCategories(cImpl, Implemented, cReq, Required);
            enumerator.Reset();
            // Fetches one CLSID per call, and the loop ends at the first call whose returned count
            // is not 1, so an empty enumeration yields an empty array. A fresh Guid is made on
            // each pass so no value carries over.
            do
            {
                Guid                    clsid   = new Guid();
                cReturned  = enumerator.Next(1,ref clsid);
                if (cReturned == 1) list.Add(clsid);
            }
            while (cReturned == 1);

            // ArrayList.ToArray with an element type builds an array of that type, which is why
            // the cast to Guid[] succeeds.
            return (Guid[])list.ToArray( 
                            System.Type.GetType("System.Guid"));

        }

        /// <summary>
        /// Passes null for the required categories, so only the implemented list is sent.
        /// </summary>
        public Guid[] GetClassesofImplCategories(Guid [] Implemented)
        {
            return GetClassesofCategories(Implemented, null);
        }

        /// <summary>
        /// Passes null for the implemented categories, so only the required list is sent.
        /// </summary>
        public Guid[] GetClassesofReqCategories(Guid [] Required)
        {
            return GetClassesofCategories(null, Required);
        }

        /// <summary>
        /// Lists every registered category with its description for the locale LcId, using the same
        /// one-at-a-time loop.
        /// </summary>
        public CATEGORYINFO[] GetCategories(UInt32 LcId)
        {
            CATEGORYINFO info = new CATEGORYINFO();
            ArrayList list = new ArrayList();
            uint res = 0;
            IEnumCATEGORYINFO catEnum = null;

            catEnum = m_CatInformation.EnumCategories(LcId);
            catEnum.Reset();
            do
            {
                info = new CATEGORYINFO();
                res = catEnum.Next(1, ref info);
                if (1 == res)
                {
                    list.Add(info);
                }
            }
            while (res == 1);
            // info.GetType() is CATEGORYINFO, so the array can be cast back to CATEGORYINFO[]. If
            // nothing was fetched, the result is empty.
            return (CATEGORYINFO[])list.ToArray(info.GetType());
        }
        /// <summary>
        /// Lists the category IDs that class ClassId implements. ClassId is passed by reference
        /// because the interop method takes it that way.
        /// </summary>
        public Guid[] GetImplementedCategoriesOfClass(Guid ClassId)
        {
            ArrayList list = new ArrayList();
            uint res = 0;
            IEnumGUID catEnum = null;

            catEnum = m_CatInformation.EnumImplCategoriesOfClass(ref ClassId);
            catEnum.Reset();
            do
            {
                Guid catID = new Guid();
                res = catEnum.Next(1, ref catID);
                if (res == 1)
                {
                    list.Add(catID);
                }
            }
            while (res == 1);
            return (Guid[])list.ToArray(System.Type.GetType("System.Guid"));
        }
        /// <summary>
        /// Same loop as above, for the categories that class ClassId requires.
        /// </summary>
        public Guid[] GetRequiredCategoriesOfClass(Guid ClassId)
        {
            ArrayList list = new ArrayList();
            uint res = 0;
            IEnumGUID catEnum = null;

            catEnum = m_CatInformation.EnumReqCategoriesOfClass(ref ClassId);
            catEnum.Reset();
            do
            {
                Guid catID = new Guid();
                res = catEnum.Next(1, ref catID);
                if (res == 1)
                {
                    list.Add(catID);
                }
            }
            while (res == 1);
            return (Guid[])list.ToArray(System.Type.GetType("System.Guid"));
        }

        /// <summary>
        /// Returns the manager's description of one category in the locale LcId directly.
        /// </summary>
        public String GetCategoryDescription(Guid CatId, UInt32 LcId)
        {
            return m_CatInformation.GetCategoryDesc(ref CatId, LcId);
        }
        protected ICatInformation       m_CatInformation;
    }

    /// <summary>
    /// Writes category registrations through ICatRegister, which is created the same way as in
    /// CatInformation.
    /// </summary>
    public class CatRegister
    {
        public CatRegister()
        {
            uint                            res;
            IntPtr                  ptr     = IntPtr.Zero;
            object                  oTmp    = null;
            res = Ole32.CoCreateInstance(
                              ref Ole32.CLSID_StdComponentCategoriesMgr,
                              IntPtr.Zero,
                              CLSCTX.CLSCTX_INPROC_SERVER,
                              ref Ole32.IID_ICatRegister,
                              ref ptr);

            if (res != 0)
                    throw new COMException(
                        "Error creating instance of ICatInformation", (int)res);

            oTmp                            = 
                    Marshal.GetObjectForIUnknown(ptr);
            m_CatRegister   = (ICatRegister) oTmp;
        }
        public void Dispose()
        {
            IntPtr          ptr     = IntPtr.Zero;
            ptr                             = Marshal.GetIUnknownForObject(
                                                      m_CatRegister );
            Marshal.Release(ptr);
        }

        /// <summary>
        /// Each method passes the array length as the count the COM call expects. A null array
        /// throws NullReferenceException at .Length before any COM call is made.
        /// </summary>
        public void RegisterCategories(CATEGORYINFO[] Categories)
        {
            m_CatRegister.RegisterCategories((uint) Categories.Length, Categories);
        }
        public void RegisterClassImplCategories(Guid ClsId , Guid[] ImplementedCatIds)
        {
            m_CatRegister.RegisterClassImplCategories(
                                ref ClsId,
                                (uint) ImplementedCatIds.Length,
                                ImplementedCatIds);
        }

        public void RegisterClassReqCategories(Guid ClsId , Guid[] RequiredCatIds)
        {
            m_CatRegister.RegisterClassReqCategories(
                                ref ClsId,
                                (uint) RequiredCatIds.Length,
                                RequiredCatIds);
        }

        public void UnRegisterCategories(Guid[] CatIds)
        {
            m_CatRegister.UnRegisterCategories(
                                (uint)CatIds.Length,
                                CatIds);
        }

        public void UnRegisterClassImplCategories(Guid ClsId , Guid[] ImplementedCats)
        {
            m_CatRegister.UnRegisterClassImplCategories(ref ClsId, (uint)ImplementedCats.Length, ImplementedCats);
        }

        public void UnRegisterClassReqCategories(Guid ClsId , Guid[] RequiredCatIds)
        {
            m_CatRegister.UnRegisterClassReqCategories(ref ClsId, (uint)RequiredCatIds.Length, RequiredCatIds);
        }

        protected ICatRegister m_CatRegister;
    }
}
