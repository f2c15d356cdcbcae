namespace PELTELOR.ElreVia.OnlineManager
{
	#region Using Directives
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Text;
	using System.Windows.Forms;
    using System.Xml;
    using System.Runtime.InteropServices;
	using System.Xml.Serialization;

	using PELTELOR.ElreVia;
	using PELTELOR.ElreVia.PlcLogicObject;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.Online;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.DeviceObject;
	using PELTELOR.ElreVia.Core.TargetSettings;
    using PELTELOR.ElreVia.LanguageModelUtilities;
    using PELTELOR.ElreVia.Utilities;
    using PELTELOR.ElreVia.Logging;
    using PELTELOR.ElreVia.Core.Commands;

	#endregion
	
    #region internal class TMH  (TargetMetaHelper)

    /// <summary>
    /// Helper class to get metainformations about device and target
    /// </summary>
    internal static class TMH
    {
        /// <summary>
        /// Convert a constant to its raw representation. The constant is given as the literal value in a voucher.
        /// </summary>
        /// <param name="stIEC">the voucher's value</param>
        /// <param name="tc">type class</param>
        /// <returns>the output data</returns>
        public static byte[] ConvertLiteralToRaw(string stIEC, TypeClass tc, Guid gdApp)
        {
            Debug.Assert(stIEC != null);

            // find type (maybe with checks if current target supports given type...)
            IType t = GetTypeFromClass(tc);
            // Null is returned when the type name cannot be parsed into a type, and also on
            // overflow while reading the literal, so callers must handle null.
            if (t == null)  /* target doesn't have given type */
                return null;

            object value = null;

            // parse value
            TypeClass actual;
            try
            {
                // assertion to be confirmed...in case of precompiling failed (FindLinkObjectByName in module.cs of moduledescriptorlm)
                IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
                Debug.Assert(converter != null);
                // The converter can throw FormatException or InvalidCastException; then the raw
                // text is kept so that ResolveConstant can try it as the name of a constant or
                // enumeration value.
                converter.GetLiteralValue(stIEC, out value, out actual);
            }
            catch (FormatException)
            {
                value = stIEC;
            }
            catch (InvalidCastException)
            {
                value = stIEC;
            }
            catch (OverflowException)
            {
                // A literal that is out of range for its type yields no bytes at all instead of a
                // truncated value.
                return null;
            }

            // convert value to output data...
            // assertion to be confirmed...
            Debug.Assert(value != null); // APPNOTE: may happen due to bad memory in platform
            return ConvertValueToRaw(value, t, gdApp);
        }

        /// <summary>
        /// Get the Guid of the application by its name, and of the device, whose content it is.
        /// </summary>
        /// <param name="gdDevObj">the device guid</param>
        /// <param name="stApplicationName">the name of the application</param>
        /// <returns>the Guid of the application, or <see cref="Guid.Empty"/> if it was not found</returns>
        public static Guid GetApplicationGuid(Guid gdDevObj, string stApplicationName)
        {
            IProject prim = APEnvironment.Engine.Projects.PrimaryProject;
            if (prim == null || !APEnvironment.ObjectMgr.ExistsObject(prim.Handle, gdDevObj))
                return Guid.Empty;

            foreach (IMetaObjectStub mosCur in TMH.AllDescendants(prim.Handle, gdDevObj))
            {
                if (!typeof(ApplicationObject.IApplicationObject).IsAssignableFrom(mosCur.ObjectType))
                    continue;
                // The first application found with the name, compared without regard to case,
                // wins, in the walk order of AllDescendants.
                if (0 == String.Compare(mosCur.Name, stApplicationName, StringComparison.InvariantCultureIgnoreCase))
                    return mosCur.ObjectGuid;
            }

            return Guid.Empty;
        }

        /// <summary>
        /// Get all descendants of given root object.
        /// </summary>
        private static IEnumerable<IMetaObjectStub> AllDescendants(int nProjHandle, Guid gdRoot)
        {
            return new EnuDescs(nProjHandle, gdRoot);
        }

        /// <summary>
        /// Get a <see cref="ICompiledType"/> object. by specifying a <see cref="TypeClass"/>.
        /// </summary>
        /// <param name="tc">the type's type class</param>
        /// <returns>the compiled type</returns>
        public static ICompiledType GetTypeFromClass(TypeClass tc)
        {
            string stType = string.Empty;
            // These two type classes are spelled differently in the enum and in the type syntax,
            // so the long type names are used; every other class parses under its enum name.
            switch (tc)
            {
                case TypeClass.DTIME:
                    stType = "DATE_AND_TIME";
                    break;
                case TypeClass.TTIME:
                    stType = "TIME_OF_DAY";
                    break;
                default:
                    stType = tc.ToString();
                    break;
            }
            IScanner scan = APEnvironment.LanguageModelMgr.CreateScanner(stType, false, false, false, false);
            return APEnvironment.LanguageModelMgr.CreateParser(scan).ParseTypeDeclaration();
        }

        /// <summary>
        /// Get the <see cref="ByteOrder"/> of the given application's target
        /// </summary>
        /// <param name="gdApp">the application's Guid</param>
        /// <returns>the byte order</returns>
        public static ByteOrder? GetTargetByteOrderOfApp(Guid gdApp)
        {
            ICodegenerator cg = null;

            ICompileContext compileContext = APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(gdApp);
            // Without a reference context or its code generator, the byte order comes from a code
            // generator created for the application's top-level device.
            if (compileContext == null || compileContext.Codegenerator == null)
            {
                IProject prim = APEnvironment.Engine.Projects.PrimaryProject;
                if (prim != null && Exists<ApplicationObject.IApplicationObject>(prim.Handle, gdApp))
                {
                    Guid deviceGuid = GetDeviceGuid(prim.Handle, gdApp);
                    if (deviceGuid != Guid.Empty)
                    {
                        cg = CreateCodegenerator(deviceGuid, false);
                    }
                }
            }
            else
            {
                cg = compileContext.Codegenerator;
            }

            // Motorola byte order is big-endian; any other code generator is treated as
            // little-endian.
            if (cg != null) return cg.MotorolaByteOrder ? ByteOrder.BigEndian : ByteOrder.LittleEndian;
            return null;
        }

        /// <summary>
        /// Get the <see cref="ByteOrder"/> of the given device's target
        /// </summary>
        /// <param name="gdDevice">the device's Guid</param>
        /// <returns>the byte order</returns>
        public static ByteOrder? GetTargetByteOrderOfDevice(Guid gdDevice)
        { 
            if (gdDevice != Guid.Empty)
            {
                ICodegenerator cg = CreateCodegenerator(gdDevice, false);
                if (cg != null)
                    return (cg.MotorolaByteOrder) ? ByteOrder.BigEndian : ByteOrder.LittleEndian;
                return null;
            }
            return null;
        }


        /// <summary>
        /// Create the Codegenerator Object
        /// </summary>
        /// <returns>the Codegenerator object</returns>
        public static ICodegenerator CreateCodegenerator(Guid gdDevice, bool bSimulation)
        {
            Debug.Assert(gdDevice != Guid.Empty);

            IProject prim = APEnvironment.Engine.Projects.PrimaryProject;
            // A missing or non-device object is rejected with an exception; every other failure
            // below falls back to the 386 code generator.
            if (gdDevice == Guid.Empty || prim == null || !Exists<IDeviceObject>(prim.Handle, gdDevice))
                throw new ArgumentException("CreateCodegenerator");

            try
            {
                // Simulation, missing target settings or any exception during creation or setup
                // all give the 386 code generator, so this method never returns null.
                if (bSimulation)
                {
                    return APEnvironment.CreateCode386();
                }

                ITargetSettings ts = GetTargetSettings(gdDevice);
                if (ts == null)
                {
                    return APEnvironment.CreateCode386();
                }

                string stGuid = LocalTargetSettings.CodegeneratorGuid.GetStringValue(ts);
                ICodegenerator cg = APEnvironment.CreateCodegenerator(new Guid(stGuid));
                cg.Setup(ts);
                return cg;
            }
            catch
            {
                // FALLBACK: create code386
                return APEnvironment.CreateCode386();
            }
        }

        private static Guid GetDeviceGuid(int nProj, Guid gdObj)
        {
            IMetaObjectStub mosCur = APEnvironment.ObjectMgr.GetMetaObjectStub(nProj, gdObj);

            // go up through ancestors until top-most ancestor found
            while (mosCur.ParentObjectGuid != Guid.Empty)
                mosCur = APEnvironment.ObjectMgr.GetMetaObjectStub(nProj, mosCur.ParentObjectGuid);

            if (!typeof(IDeviceObject).IsAssignableFrom(mosCur.ObjectType))
                return Guid.Empty;

            return mosCur.ObjectGuid;
        }

        private static bool Exists<T>(int nProj, Guid gdObj)
        {
            if (APEnvironment.ObjectMgr.ExistsObject(nProj, gdObj))
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProj, gdObj);
                return typeof(T).IsAssignableFrom(mos.ObjectType);
            }
            return false;
        }

        private static T GetObjToRead<T>(int nProj, Guid gdObj)
        {
            return (T)APEnvironment.ObjectMgr.GetObjectToRead(nProj, gdObj).Object;
        }

        public static byte[] ConvertValueToRaw(object value, IType t, Guid gdApp)
        { 
            ByteOrder? bo = GetTargetByteOrderOfApp(gdApp);
            if (!bo.HasValue)
            {
                return null;
            }
            try
            {
                // String values may name a constant or enumeration value, and these are replaced
                // by their literal value before conversion; all other values pass through
                // unchanged.
                object resolved_value = ResolveConstant(value, t, gdApp);
                return APEnvironment.LanguageModelMgr.ConvertToRaw(resolved_value, t, Guid.Empty, bo.Value);
            }

            // There are so many expections, that MS doesn't provide a complete listing.
            catch (Exception) { }

            return null;
        }

        private static object ResolveConstant(object v, IType t, Guid gdApp)
        { 
            if (!(v is string))
                return v;

            IPreCompileContext pcc = APEnvironment.LanguageModelMgr.GetPrecompileContext(gdApp);
            if (pcc == null)
                return v;

            string st = (string)v;
            IPrecompileScope pcs = pcc.CreatePrecompileScope(Guid.Empty);
            if (pcs == null)
                return v;

            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(st, false, false, false, false);
            IExpression e = ((IParser2)APEnvironment.LanguageModelMgr.CreateParser(scanner)).ParseExpression();
            if (e == null)
                return v;

            IExpression right;
            // For a qualified access such as E.x, only the right part is looked up in the scope.
            if (e is ICompoAccessExpression)
                right = ((ICompoAccessExpression)e).Right;
            else
                right = e;

            IVariable var;
            ISignature sig;
            IPrecompileScope scope;
            // Only constants and enumeration values are resolved; any other name, or one not
            // found, leaves the value unchanged.
            if (!pcs.FindDeclaration(right.ToString(), out var, out sig, out scope)
                || var == null
                || (!var.HasFlag(VarFlag.CLS_CONSTANT)
                    && !var.HasFlag(VarFlag.CLS_ENUMERAL))
                )
                return v;

            // An enumeration value without an initial value gets its value from its position in
            // the enumeration; a constant without an initial value stays unchanged.
            if (var.Initial == null && sig.GetFlag(SignatureFlag.ENU_IMPLICIT))
            {
                return GetImplicitEnumValue(sig, var);
            }
            else if (var.Initial == null)
            {
                return v;
            }
            else 
            { 
                // Initial values that are expressions and not literals are not evaluated; the
                // original text is kept.
                if (!var.Initial.IsLiteral)
                    return v;

                object o;
                if ( GetLiteralValue(var.Initial.Literal(null), out o))
                    return o;
                else
                    return v;
            }
        }
        private static bool GetLiteralValue(ILiteralValue litval, out object v)
        { 
            v = null;
            // Literal kinds not listed here give false, so callers keep the original value.
            switch (litval.KindOf)
            { 
                case KindOfLiteral.BOOL:
                    v = litval.Bool;
                    return true;
                case KindOfLiteral.SIGNED:
                    v = litval.SignedLong;
                    return true;
                case KindOfLiteral.UNSIGNED:
                    v = litval.UnsignedLong;
                    return true;
                case KindOfLiteral.FLOAT:
                    v = litval.Float;
                    return true;
                case KindOfLiteral.STRING:
                    v = litval.String;
                    return true;
                default:
                    return false;
            }
        }
        /// <summary>
        /// Determines the integral value of an enumeration constant having no explicit initialisation.
        /// </summary>
        /// <param name="sig">the signature containing the enumeration variable <paramref name="var"/>.</param>
        /// <param name="var">An enumeration variable with no initial variable (<see cref="P:PELTELOR.ElreVia.Core.LanguageModel.IVariable.Initial"/>, "c = 42").</param>
        /// <returns>an unused unsigned integer value acc. to Edition 2.0 rules, see details.</returns>
        /// <remarks>
        /// In the 3rd edition of IEC 61131-3 there are some rules for determining the value
        /// of a enumeration constant <c>c</c> for which no explicit assignment was given,
        /// i.e. for <c>c</c> itself, <c>c.Initial == null</c>.<p/>
        /// From Edition 2.0:
        /// <quote>NOTE: The internal representation of enumerated data type values is not
        /// specified for Edition 3. Care should therefore be taken when using any features such
        /// as automatic enumeration data type numbering (because the internal numbering may
        /// not be the same for different implementations).</quote><p/>
        /// Thus, since this method's result would not be correct anyway ... :-)
        /// </remarks>
        /// 
        /// <exception cref="T:System.ArgumentNullException">An argument is <code>null</code>.</exception>
        /// <exception cref="T:System.ArgumentException">One or more arguments are wrong.</exception>
        /// 
        /// <seealso cref="P:PELTELOR.ElreVia.Core.LanguageModel.ISignature.GetFlag(PELTELOR.ElreVia.Core.LanguageModel.SignatureFlag)"/>
        /// <seealso cref="P:PELTELOR.ElreVia.Core.LanguageModel.SignatureFlag.ENU_IMPLICIT"/>
        /// <seealso cref="P:PELTELOR.ElreVia.Core.LanguageModel.VarFlag.CLS_ENUMERAL"/>
        private static object GetImplicitEnumValue(ISignature sig, IVariable var)
        {
            if (sig == null || var == null)
                throw new ArgumentNullException("GetImplicitEnumValue");
            if (!sig.GetFlag(SignatureFlag.ENU_IMPLICIT) || var.Initial != null)
                throw new ArgumentException("GetImplicitEnumValue");

            int nIdx = -1;
            IVariable[] A = sig.Constant;
            // Reference equality finds the variable's index in the declared order of the
            // signature's constants.
            for (int ii = 0; nIdx == -1 && ii != A.Length; ++ii)
                if (A[ii] == var)
                    nIdx = ii;
            if (nIdx == -1)
                throw new ArgumentException("GetImplicitEnumValue");

            return GetImplicitEnumValue(A, nIdx);
        }

        /// <summary>
        /// The value is one more than the predecessor's value, worked out recursively back to the
        /// nearest explicit literal or to index 0. Example: {a, b := 10, c} gives a = 0, b = 10, c
        /// = 11.
        /// </summary>
        private static object GetImplicitEnumValue(IVariable[] constants, int idx)
        {
            Debug.Assert(constants != null);
            Debug.Assert(0 <= idx && idx < constants.Length);
            Debug.Assert(constants[idx].Initial == null);

            if (idx == 0)
                return 0L; // The first enumeration constant has the value 0.

            // Determine the value of its predecessor.  Cf. above comment about the standard.
            IVariable prev = constants[idx - 1];

            object pv;
            if (prev.Initial == null)
                pv = GetImplicitEnumValue(constants, idx - 1);
            else if (prev.Initial.IsLiteral)
            {
                if (!GetLiteralValue(prev.Initial.Literal(null), out pv))
                    throw new Exception("Invalid literal type");
            }
            else
                throw new Exception("Not a literal");

            // Checked addition makes the last value of the range, such as long.MaxValue, throw
            // OverflowException instead of wrapping around.
            if (pv is long)
                return checked(1L + (long)pv);
            if (pv is ulong)
                return checked(1UL + (ulong)pv);

            // A predecessor whose value is not an integer, such as a float or string literal,
            // cannot be counted from.
            throw new Exception("non-integral enum constant");
        }
        /// <summary>
        /// Get the target settings, which are used to create the target.
        /// </summary>
        /// <param name="gdDevice">the device object's Guid</param>
        /// <returns>the target settings of the device's target</returns>
        public static ITargetSettings GetTargetSettings(Guid gdDevice)
        {
            IProject prim = APEnvironment.Engine.Projects.PrimaryProject;
            Debug.Assert(prim != null && gdDevice != Guid.Empty);

            // The device's identification is used as the key to look up the target settings.
            IDeviceObject dev = GetObjToRead<IDeviceObject>(prim.Handle, gdDevice);
            return APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(dev.DeviceIdentification);
        }

        /// <summary>
        /// Get runtime version given on the target by specifying the targets device guid
        /// </summary>
        /// <param name="gdDevice">the device object's guid</param>
        /// <returns>the runtime version or 1.0.0.0 if not defined</returns>
        public static Version GetRuntimeIdentification(Guid gdDevice)
        {
            ITargetSettings t = GetTargetSettings(gdDevice);
            string stVersion = LocalTargetSettings.RuntimeVersion.GetStringValue(t);
            try
            {
                // A missing or malformed version string gives version 1.0.0.0.
                return new Version(stVersion);
            }
            catch { }

            return new Version(1, 0, 0, 0);
        }

        #region Enumerator

        private class EnuDescs : IEnumerable<IMetaObjectStub>
        {
            public EnuDescs(int nProjHandle, Guid gdRoot)
            {
                m_nProjHandle = nProjHandle;
                m_gdRoot = gdRoot;
            }

            /// <summary>
            /// Depth-first walk that yields the root first; ids that no longer exist are skipped
            /// along with their subtrees, and children are visited in reverse order because the
            /// stack pops the last one pushed first.
            /// </summary>
            public IEnumerator<IMetaObjectStub> GetEnumerator()
            {
                LStack<Guid> stack = new LStack<Guid>();
                stack.Push(m_gdRoot);

                while (stack.Count != 0)
                {
                    Guid gdCur = stack.Pop();
                    if (APEnvironment.ObjectMgr.ExistsObject(m_nProjHandle, gdCur))
                    {
                        IMetaObjectStub mosCur = APEnvironment.ObjectMgr.GetMetaObjectStub(m_nProjHandle, gdCur);
                        yield return mosCur;

                        foreach (Guid gdSub in mosCur.SubObjectGuids)
                            stack.Push(gdSub);
                    }
                }
            }
            #region IEnumerable Members

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
            #endregion

            #region Data Members
            /// <summary>
            /// the handle to project
            /// </summary>
            private int m_nProjHandle;
            /// <summary>
            /// the root Guid for enumerator
            /// </summary>
            private Guid m_gdRoot;
            #endregion
        }
        #endregion
    }
    #endregion

	#region Class DeviceUserManagement

    /// <summary>
    /// <see cref="DeviceUserManagement"/> class allows device user management especially for download or upload device user management data in the online device. We are extending the OnlineManager.Plugin for the implementation of this class.
    /// </summary>
    internal class DeviceUserManagement : IDeviceUserManagement3
    {
        private IOnlineDevice _onlineDevice;
        private DeviceUserList _userList;
        private DeviceGroupList _groupList;
        private const uint USER_MGR_VERSION_35SP12 = 0x03050c00;

        private const uint SERVICE_GROUP_USER_MANAGEMENT = 12;
        private const ushort SERVICE_UPLOAD_USER_MANAGEMENT = 1;
        private const ushort SERVICE_DOWNLOAD_USER_MANAGEMENT = 2;
        private const ushort SERVICE_ADD_USER = 5;
        private const ushort SERVICE_REMOVE_USER = 6;
        private const ushort SERVICE_CHANGE_PASSWORD = 7;

        private const ushort TAG_USER_MANAGEMENT_FLAGS = 1;
        private const ushort TAG_GROUP_MANAGEMENT_FLAGS = 2;
        private const ushort TAG_USER_NAME = 3;
        private const ushort TAG_DEVICE_USER_FLAGS = 4;
        private const ushort TAG_USER_PASSWORD = 5;
        private const ushort TAG_GROUP_GROUP_NAME = 6;
        private const ushort TAG_GROUP_USER_NAME = 7;
        private const ushort TAG_TARGET_VERSION = 15;
        private const ushort TAG_USER_DATA = 129;
        private const ushort TAG_GROUP_DATA = 130;
        private const ushort TAG_ONLY_ADMIN_USER = 131;

        /// <summary>
        /// user flags sent with online user services: all bits set but 0x80
        /// </summary>
        private const DeviceUserManagementFlags ONLINE_USER_FLAGS = ~(DeviceUserManagementFlags)0x80;

		internal DeviceUserManagement(IOnlineDevice onlineDevice)
		{
			if (onlineDevice == null)
				throw new ArgumentNullException("onlineDevice");
							
			_onlineDevice = onlineDevice;
            _userList = new DeviceUserList(this);
            _groupList = new DeviceGroupList(this);
		}

        /// <summary>
        /// <para>This property provides a reference to user list. the <see cref="DeviceUserList"/> class allows to
        /// create new users, remove existing users and actions on exisiting user lists.</para>
        /// </summary>
        /// <value>Device user list(see <see cref="IDeviceUserList"/> for details)</value>
        public IDeviceUserList UserList
        {
            get 
            {
                return this.UserListImpl;
            }
        }

        internal DeviceUserList UserListImpl
        {
            get { return _userList; }
        }

        /// <summary>
        /// This property provides a reference to group list. The <see cref="DeviceGroupList"/> class allows device
        /// user mangement users to create new groups, access and remove existing groups.
        /// </summary>
        /// <value>Device user groups list(see <see cref="IDeviceGroupList"/> for details)</value>
        public IDeviceGroupList GroupList
        {
            get 
            { 
                return this.GroupListImpl;
            }
        }

        internal DeviceGroupList GroupListImpl
        {
            get { return _groupList; }
        }

        /// <summary>
        /// This method allows to upload user management data from target device. The current user management data
        /// will be cleared. The <see cref="Download()"/> method can then be used to change the settings and download
        /// them to the target device.
        /// </summary>       
        public void Upload()
        {
            // Both lists are replaced before the service runs, so a failed or partial upload
            // leaves empty or partly filled lists, never the earlier content.
            _userList = new DeviceUserList(this);
            _groupList = new DeviceGroupList(this);

            bool bFoundUserMgtInData = false;
            bool bOnlyAdmin = false;

            ITaggedServiceWriter writer = _onlineDevice.CreateService(SERVICE_GROUP_USER_MANAGEMENT, SERVICE_UPLOAD_USER_MANAGEMENT);
                
            // Execute service
            foreach (IServiceTagReader reader in _onlineDevice.ExecuteService(writer))
            {
                // A tag id of 0xFF7F carries the service result code as a ushort;
                // ThrowResultException turns it into an exception, so a result arriving before any
                // data ends the upload before the admin-mode and no-data checks run.
                if (reader.TagId == 0xFF7F)
                {
                    OnlineUtility.ThrowResultException((ERROR)reader.ReadUShort());
                    return;
                }
                else if (reader.TagId == TAG_USER_MANAGEMENT_FLAGS)
                {
                    _userList.Flags = (DeviceUserManagementFlags)reader.ReadUInt();
                    bFoundUserMgtInData = true;
                }
                else if (reader.TagId == TAG_GROUP_MANAGEMENT_FLAGS)
                {
                    _groupList.Flags = (DeviceUserManagementFlags)reader.ReadUInt();
                    bFoundUserMgtInData = true;
                }
                else if (reader.TagId == TAG_USER_DATA)
                {
                    // parse user data
                    string userName = null;
                    DeviceUserManagementFlags userFlags = 0;
                    string passwordHash = null;
                    foreach (IServiceTagReader subReader in reader)
                    {
                        if (subReader.TagId == TAG_USER_NAME)
                        {
                            userName = subReader.ReadString(Encoding.ASCII);
                        }
                        else if (subReader.TagId == TAG_DEVICE_USER_FLAGS)
                        {
                            userFlags = (DeviceUserManagementFlags)subReader.ReadUInt();
                        }
                        else if (subReader.TagId == TAG_USER_PASSWORD)
                        {
                            passwordHash = subReader.ReadString(Encoding.ASCII);
                        }
                    }

                    // check parsed data
                    if (userName != null)
                    {
                        DeviceUser deviceUser = new DeviceUser(this, userFlags, userName);
                        // AddNoCheck and SetPasswordHashNoCheck take the device's data as it
                        // stands, so the password value read from the device is stored as a hash,
                        // not hashed again.
                        _userList.AddNoCheck(deviceUser);
                        if (passwordHash != null)
                        {
                            deviceUser.SetPasswordHashNoCheck(passwordHash);
                        }
                    }
                    bFoundUserMgtInData = true;
                }
                else if (reader.TagId == TAG_GROUP_DATA)
                {
                    // parse user group
                    string groupName = null;
                    DeviceUserManagementFlags groupFlags = 0;
                    LList<string> userMembers = new LList<string>();
                    LList<string> groupMembers = new LList<string>();

                    foreach (IServiceTagReader subReader in reader)
                    {
                        // Group names travel under the same tag id as user names; the enclosing
                        // group data tag is what tells them apart.
                        if (subReader.TagId == TAG_USER_NAME)
                        {
                            groupName = subReader.ReadString(Encoding.ASCII);
                        }
                        else if (subReader.TagId == TAG_DEVICE_USER_FLAGS)
                        {
                            groupFlags = (DeviceUserManagementFlags)subReader.ReadUInt();
                        }
                        else if (subReader.TagId == TAG_GROUP_USER_NAME)
                        {
                            userMembers.Add(subReader.ReadString(Encoding.ASCII));
                        }
                        else if (subReader.TagId == TAG_GROUP_GROUP_NAME)
                        {
                            groupMembers.Add(subReader.ReadString(Encoding.ASCII));
                        }
                    }

                    // check parsed data
                    if (groupName != null)
                    {
                        DeviceGroup deviceGroup = new DeviceGroup(this, groupFlags, groupName, userMembers, groupMembers);
                        _groupList.AddNoCheck(deviceGroup);
                    }
                    bFoundUserMgtInData = true;
                }
                else if (reader.TagId == TAG_ONLY_ADMIN_USER)
                {
                    bOnlyAdmin = true;
                }
            }

            // A target in admin mode answers with the only-admin tag, one user and no groups; that
            // reply is rejected here so that one user is not taken as the device's full list.
            if (bOnlyAdmin && _userList.Count == 1 && _groupList.Count == 0)
            {
                // when the target device is running in admin-mode, the only-admin tag is returned along
                // with a single user and no groups
                throw new OnlineManagerException(String.Format(Strings.Err_AccessLevel_UserName, _userList[0].Name));
            }

            // If no flags, user or group tag was seen, the reply carried no user management data,
            // and the emptied lists are reported as a failed upload instead of being kept
            // silently.
            if (!bFoundUserMgtInData)
            {
                throw new OnlineManagerException(Strings.UserMgmtUploadFailed);
            }
        }

        /// <summary>
        /// This method allows to download user management data to the target device. The current user management
        /// data on the target device will be deleted. Please note that the user who is currently logged in on the
        /// device will always be part of the user list.
        /// </summary>
        public void Download()
        {
            ITaggedServiceWriter writer = _onlineDevice.CreateService(SERVICE_GROUP_USER_MANAGEMENT, SERVICE_DOWNLOAD_USER_MANAGEMENT);

            // Download sends the flags of both lists first, then one complex tag per user and per
            // group, in the same tag layout that Upload parses.
            writer.AddDataTag(TAG_USER_MANAGEMENT_FLAGS, ContentAlignment.Align40)
                .Write((uint)_userList.Flags);

            writer.AddDataTag(TAG_GROUP_MANAGEMENT_FLAGS, ContentAlignment.Align40)
                .Write((uint)_groupList.Flags);

            foreach (DeviceUser deviceUser in _userList)
            {
                IComplexNodeWriter complex = writer.AddComplexTag(TAG_USER_DATA);

                IDataNodeWriter dataNodeWriter = complex.AddDataTag(TAG_USER_NAME, ContentAlignment.Align42);
                dataNodeWriter.Write(deviceUser.Name, Encoding.ASCII);
                // Strings go into Align42 data tags and are padded with zero bytes up to the
                // alignment; every string tag in this class is written the same way.
                dataNodeWriter.AlignWithFillByte(0x00);

                complex.AddDataTag(
                    TAG_DEVICE_USER_FLAGS, ContentAlignment.Align40)
                    .Write((uint)deviceUser.Flags);


                dataNodeWriter = complex.AddDataTag(TAG_USER_PASSWORD, ContentAlignment.Align42);
                dataNodeWriter.Write(deviceUser.PasswordHash, Encoding.ASCII);
                dataNodeWriter.AlignWithFillByte(0x00);

                // version (deprecated)
                complex.AddDataTag(
                    // version of user mgr (33snnn)
                    TAG_TARGET_VERSION, ContentAlignment.Align40)
                    .Write(USER_MGR_VERSION_35SP12);
            }

            foreach (DeviceGroup deviceGroup in _groupList)
            {
                IComplexNodeWriter complex = writer.AddComplexTag(TAG_GROUP_DATA);

                IDataNodeWriter dataNodeWriter = complex.AddDataTag(TAG_USER_NAME, ContentAlignment.Align42);
                dataNodeWriter.Write(deviceGroup.Name, Encoding.ASCII);
                dataNodeWriter.AlignWithFillByte(0x00);

                complex.AddDataTag(
                    TAG_DEVICE_USER_FLAGS, ContentAlignment.Align40)
                    .Write((uint)deviceGroup.Flags);

                foreach (string strUserMember in deviceGroup.UserMembers)
                {
                    dataNodeWriter = complex.AddDataTag(TAG_GROUP_USER_NAME, ContentAlignment.Align42);
                    dataNodeWriter.Write(strUserMember, Encoding.ASCII);
                    dataNodeWriter.AlignWithFillByte(0x00);
                }

                foreach (string strGroupMember in deviceGroup.GroupMembers)
                {
                    dataNodeWriter = complex.AddDataTag(TAG_GROUP_GROUP_NAME, ContentAlignment.Align42);
                    dataNodeWriter.Write(strGroupMember, Encoding.ASCII);
                    dataNodeWriter.AlignWithFillByte(0x00);
                }
            }
                
            // Execute service
            foreach (IServiceTagReader reader in _onlineDevice.ExecuteService(writer))
            {
                // Result codes 39 and 16 get their own messages; any other result that is not OK
                // goes through ThrowResultException, and OK returns normally.
                if (reader.TagId == 0xFF7F)
                {
                    ushort response = reader.ReadUShort();
                    if (response == 39)
                    {
                        throw new OnlineManagerException(Strings.OnlineUser_ConfigurationDenied);
                    }
                    else if (response == 16)
                    {
                        throw new OnlineManagerException(Strings.OnlineUserMgmt_UploadFirst);
                    }
                    else if (response != (ushort)ERROR.OK)
                    {
                        OnlineUtility.ThrowResultException((ERROR)response);
                    }
                    return;
                }
            }
        }

        #region Undocumented hidden methods
        public void Load(XmlElement element)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            // Only direct child elements named UserList and GroupList are read, so the element's
            // own name is not checked, and other children, text and comments are skipped.
            foreach (XmlNode node in element.ChildNodes)
            {
                if (node is XmlElement && node.Name == "UserList")
                {
                    _userList.Load((XmlElement)node);
                }
                else if (node is XmlElement && node.Name == "GroupList")
                {
                    _groupList.Load((XmlElement)node);
                }
            }
        }

        public void Save(XmlWriter writer)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");

            // Save wraps both lists in a DeviceUserManagement element, while Load takes the lists
            // from the children of the element it is given.
            writer.WriteStartElement("DeviceUserManagement");
            _userList.Save(writer);
            _groupList.Save(writer);
            writer.WriteEndElement();
        }
				
		/// <summary>
		/// Get the online device.
		/// </summary>
		public IOnlineDevice OnlineDevice
		{
			get { return _onlineDevice; }
		}

		public void AddOnlineUser(string userName, string userPassword)
		{
			AddOnlineUser(userName, userPassword, ONLINE_USER_FLAGS);
		}
		public void AddOnlineUser(string userName, string userPassword, DeviceUserManagementFlags flags)
		{
			ITaggedServiceWriter writer = _onlineDevice.CreateService(SERVICE_GROUP_USER_MANAGEMENT, SERVICE_ADD_USER);

			IComplexNodeWriter complex = writer.AddComplexTag(TAG_USER_DATA);
			IDataNodeWriter dataNodeWriter = complex.AddDataTag(TAG_USER_NAME, ContentAlignment.Align42);
			dataNodeWriter.Write(userName, Encoding.ASCII);
			dataNodeWriter.AlignWithFillByte(0x00);

			complex.AddDataTag(TAG_DEVICE_USER_FLAGS, ContentAlignment.Align40).Write((uint)flags);

			dataNodeWriter = complex.AddDataTag(TAG_USER_PASSWORD, ContentAlignment.Align42);
			dataNodeWriter.Write(userPassword, Encoding.ASCII);
			dataNodeWriter.AlignWithFillByte(0x00);

			// Execute service
			foreach (IServiceTagReader reader in _onlineDevice.ExecuteService(writer))
			{
				if (reader.TagId == 0xFF7F)
				{
					ushort response = reader.ReadUShort();
					// Result 769 gets its own message; any other result that is not OK is rethrown
					// by ThrowResultException.
					if (response == 769)
					{
						throw new OnlineManagerException(Strings.OnlineUser_NoUserMgrAvailable);
					}
					else if (response != (ushort)ERROR.OK)
					{
						OnlineUtility.ThrowResultException((ERROR)response);
					}
					return;
				}
			}
		}
		public void RemoveOnlineUser(string userName, string userPassword)
		{
			ITaggedServiceWriter writer = _onlineDevice.CreateService(SERVICE_GROUP_USER_MANAGEMENT, SERVICE_REMOVE_USER);

			IComplexNodeWriter complex = writer.AddComplexTag(TAG_USER_DATA);
			IDataNodeWriter dataNodeWriter = complex.AddDataTag(TAG_USER_NAME, ContentAlignment.Align42);
			dataNodeWriter.Write(userName, Encoding.ASCII);
			dataNodeWriter.AlignWithFillByte(0x00);

			// Remove sends the fixed online flags, not the flags of the user being removed.
			complex.AddDataTag(TAG_DEVICE_USER_FLAGS, ContentAlignment.Align40).Write(unchecked((uint)ONLINE_USER_FLAGS));

			// The password tag is left out when no password is given, so a null password sends
			// only the name and flags.
			if (userPassword != null)
			{
				dataNodeWriter = complex.AddDataTag(TAG_USER_PASSWORD, ContentAlignment.Align42);
				dataNodeWriter.Write(userPassword, Encoding.ASCII);
				dataNodeWriter.AlignWithFillByte(0x00);
			}

			// Execute service
			foreach (IServiceTagReader reader in _onlineDevice.ExecuteService(writer))
			{
				if (reader.TagId == 0xFF7F)
				{
					ushort response = reader.ReadUShort();
					if (response == 769)
					{
						throw new OnlineManagerException(Strings.OnlineUser_NoUserMgrAvailable);
					}
                    else if (response == 2) // eUMERR_NO_SUCH_USER
                    {
                        throw new OnlineManagerException(Strings.OnlineUser_WrongUser);
                    }
                    else if (response == 1) // eUMERR_INVALID_PASSWORD
                    {
                        throw new OnlineManagerException(Strings.OnlineUser_WrongPassword);
                    }
                    else if (response == 24) // eUMERR_NOT_YET_LOGIN
                    {
                        throw new OnlineManagerException(Strings.OnlineUser_CannotRemoveLastAdmin);
                    }
					// Any other result, OK included, is passed to ThrowResultException, whereas
					// the other online services check for OK first.
					OnlineUtility.ThrowResultException((ERROR)response);
					return;
				}
			}
		}
		public void ChangePasswordOnlineUser(string userName, string userPassword)
		{
			ITaggedServiceWriter writer = _onlineDevice.CreateService(SERVICE_GROUP_USER_MANAGEMENT, SERVICE_CHANGE_PASSWORD);

			IComplexNodeWriter complex = writer.AddComplexTag(TAG_USER_DATA);
			IDataNodeWriter dataNodeWriter = complex.AddDataTag(TAG_USER_NAME, ContentAlignment.Align42);
			dataNodeWriter.Write(userName, Encoding.ASCII);
			dataNodeWriter.AlignWithFillByte(0x00);
			// flags
			complex.AddDataTag(TAG_DEVICE_USER_FLAGS, ContentAlignment.Align40).Write(unchecked((uint)ONLINE_USER_FLAGS));
			// password
			dataNodeWriter = complex.AddDataTag(TAG_USER_PASSWORD, ContentAlignment.Align42);
			dataNodeWriter.Write(userPassword, Encoding.ASCII);
			dataNodeWriter.AlignWithFillByte(0x00);

			// Execute service
			foreach (IServiceTagReader reader in _onlineDevice.ExecuteService(writer))
			{
				if (reader.TagId == 0xFF7F)
				{
					ushort response = reader.ReadUShort();
					if (response == 769)
					{
						throw new OnlineManagerException(Strings.OnlineUser_NoUserMgrAvailable);
					}
					else if (response != (ushort)ERROR.OK)
					{
						OnlineUtility.ThrowResultException((ERROR)response);
					}
					return;
				}
			}
		}
		#endregion
	}
    #endregion
}
