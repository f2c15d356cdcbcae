/*
 * Generates a function block through the language model builder that sets up one data source
 * driver instance from a provider's communication settings, and adds the block to the container.
 * Generate declares the block's variables first, then adds two methods. Initialize fills the
 * driver's general and specific init structures and then calls the driver's own Initialize.
 * InitializeDataSource points a caller-supplied data source at that driver instance. Subclasses
 * add declarations, error messages and extra init statements through the virtual members, using
 * the network-scan helper and the address-derivation predicates. Whenever an already placed
 * expression is needed again, the code passes a DUP copy of it.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.DataSourceObject.CodeGeneration
{
    /// <summary>
    /// Abstract base: the shared init layout lives here, while driver-specific additions come from
    /// overrides of the three virtual members.
    /// </summary>
    internal abstract class ProviderLanguageModel
    {
        /// <summary>
        /// Source of every name, GUID, type name and communication setting written into the
        /// generated code.
        /// </summary>
        protected readonly StandardPLCDataSourceProviderBase _provider;
        /// <summary>
        /// Receives the finished function block and supplies the LMHelp helper that every builder
        /// call goes through.
        /// </summary>
        protected readonly LanguageModelContainer _lmContainer;

        /// <summary>
        /// Prefixes that get the provider's meta object name appended by the properties at the end
        /// of the class: a provider named Plc1 yields __DriverPlc1, __initGeneralPlc1 and
        /// __initStandardPLCPlc1.
        /// </summary>
        private const string DriverInstBase = "__Driver";
        private const string DriverGeneralInitBase = "__initGeneral";
        private const string DriverInitBase = "__initStandardPLC";
        /// <summary>
        /// Unlike the other three names, this one gets no provider suffix, so every generated block
        /// declares a buffer with the same name.
        /// </summary>
        private const string ServiceBuffer = "__serviceBuffer";

        protected ProviderLanguageModel(StandardPLCDataSourceProviderBase provider, LanguageModelContainer lmContainer)
        {
            System.Diagnostics.Debug.Assert(provider != null, "provider != null");
            System.Diagnostics.Debug.Assert(lmContainer != null, "lmContainer != null");
            _provider = provider;
            _lmContainer = lmContainer;
        }

        internal void Generate()
		{
            // The block name comes from the meta object name plus "InitProvider", and its GUID
            // comes from the provider's LMGuids table under the init key.
            FunctionBlock providerFb = new FunctionBlock(
                Common.GetFunctionBlockName(_provider.MetaObject.Name, "InitProvider", true),
                LMGuid(StandardPLCDataSourceProviderBase.Names.InitFbGuidKey));
            // Declarations are filled before the methods are added, and the methods refer to these
            // variable names.
            FillProviderFbDeclaration(providerFb);
            providerFb.InhibitOnlineChange = true;
            providerFb.AddMethod(GenerateInitMethod());
            providerFb.AddMethod(GenerateInitDataSourceMethod());

            _lmContainer.AddContent(providerFb);
		}

        private Method GenerateInitDataSourceMethod()
        {
            // Builds a BOOL method whose body writes only into the DataSource that the pDataSource
            // input points to.
            Method initDataSourceMethod = new Method("InitializeDataSource",
                LMGuid("InitializeDataSource"),
                LMHelp.SimpleType(TypeClass.Bool));
            initDataSourceMethod.InhibitOnlineChange = true;
            initDataSourceMethod.DeclareVariable(new Variable("pDataSource", "POINTER TO DataSource", VarFlag.Input));
            ISequenceStatement2 impl = initDataSourceMethod.AssureImplementation(LMBuilder);
            // ImplicitOn and ImplicitOff bracket every statement of the body.
            impl.AddStatement(LMHelp.ImplicitOn);

            // A single dereference of pDataSource acts as the base for every component assignment
            // below, with DUP copies for the later uses.
            IExpression dataSourceCompo = LMBuilder.CreateDeRefAccessExpression(null, LMHelp.CreateVarExpr("pDataSource"));
            // The data source's update rate is taken from the provider's communication cycle time.
            impl.AddStatement(LMHelp.CreateAssignToCompo(dataSourceCompo, "_dwUpdateRate", LMHelp.LIT(_provider._Communication.CycleTime)));

            IExpression driverInst = LMHelp.CreateVarExpr(DriverInstance);
            impl.AddStatement(LMHelp.CreateAssignToCompo(DUP(dataSourceCompo), "_driver", driverInst));

            IExpression providerType = LMBuilder.CreatePouReference(null, LMHelp.CreateVarExpr(_provider.DriverTypeName));
            IExpression cond = LMBuilder.CreateHasAttributeExpression(null, providerType, "ImplementsDataSourceDriver2");
            IStatement assignDriver2 = LMHelp.CreateAssignToCompo(DUP(dataSourceCompo), "_driver2", DUP(driverInst));
            impl.AddStatement(LMBuilder.CreatePragmaIfStatement(null, cond, LMHelp.CreateSequenceStatement(assignDriver2), null));

            // Same check for _driver3, independent of the _driver2 one, so a driver type can get
            // either, both or neither.
            IExpression cond3 = LMBuilder.CreateHasAttributeExpression(null, DUP(providerType), "ImplementsDataSourceDriver3");
            IStatement assignDriver3 = LMHelp.CreateAssignToCompo(DUP(dataSourceCompo), "_driver3", DUP(driverInst));
            impl.AddStatement(LMBuilder.CreatePragmaIfStatement(null, cond3, LMHelp.CreateSequenceStatement(assignDriver3), null));

            impl.AddStatement(LMHelp.ImplicitOff);

            return initDataSourceMethod;
        }

        private Method GenerateInitMethod()
		{
            Method initMethod = new Method("Initialize",
                LMGuid("Initialize"),
                LMHelp.SimpleType(TypeClass.Bool));
            initMethod.InhibitOnlineChange = true;
            // MessageGuid is set only when the compiler is at least V3.5.2, tying the method's
            // messages to the provider object.
            if (CompilerVersions.GE_V35_2)
            {
                initMethod.MessageGuid = _provider.MetaObject.ObjectGuid;
            }
            ISequenceStatement2 impl = initMethod.AssureImplementation(LMBuilder);
            IExpression driverInit = LMHelp.CreateVarExpr(DriverInit);
            IExpression driverGeneralInit = LMHelp.CreateVarExpr(DriverGeneralInit);

            // dwDataSize receives SIZEOF of the specific init structure, converted from DINT to
            // DWORD.
            impl.AddStatement(LMHelp.CreateAssignToCompo(
                driverGeneralInit, "dwDataSize",
                LMBuilder.CreateConversionExpression(null, TypeClass.DInt, TypeClass.DWord,
                    LMBuilder.CreateOperatorExpression(null, Operator.SIZEOF, driverInit))));

            // dwDataTag is a bitwise OR of a fixed customer constant and the provider-specific
            // constant named by DriverInitTypeConstantName.
            impl.AddStatement(LMHelp.CreateAssignToCompo(
                DUP(driverGeneralInit), "dwDataTag",
                LMBuilder.CreateOperatorExpression(null, Operator.Or,
                    LMBuilder.ParseExpression("Data_Server.Dataserver_Interfaces.DriverInitConstants.Customer_Standard", false),
                    LMBuilder.ParseExpression(_provider.DriverInitTypeConstantName, true))));

            // The version written is one less than DriverInitVersion, so a DriverInitVersion of 3
            // emits 2.
            impl.AddStatement(LMHelp.CreateAssignToCompo(
                DUP(driverGeneralInit), "dwDataVersion",
                LMHelp.LIT(_provider.DriverInitVersion - 1)));

            // Subclass hook; the default adds an empty statement, so the call is always safe to
            // make.
            impl.AddStatement(AdditionalInitMethodCode(DUP(driverInit)));

            // The flag is written only when it is set, so otherwise the structure keeps its
            // declared default.
            if (_provider._Communication.UpdateWhileInStop)
            {
                impl.AddStatement(LMHelp.CreateAssignToCompo(DUP(driverInit), "bUpdateInStopMode", LMHelp.Value_TRUE_Literal));
            }
            // From V3.5.2 on, bWithDeviceLogin is always TRUE. The WithoutDeviceLogin mode then
            // only adds a warning and turns off the credentials prompt. On older compilers, that
            // mode just leaves bWithDeviceLogin unset.
            if (CompilerVersions.GE_V35_2)
            {
                if (ObsoleteLoginModeWithoutDeviceLogin())
                {
                    impl.AddStatement(LMHelp.CreateMessageStatement(Strings.WithoutDeviceLogin_NoLongerSupported, Severity.Warning, true));
                    impl.AddStatement(LMHelp.CreateAssignToCompo(DUP(driverInit), "bAskForCredentials", LMHelp.Value_FALSE_Literal));
                }

                impl.AddStatement(LMHelp.CreateAssignToCompo(DUP(driverInit), "bWithDeviceLogin", LMHelp.Value_TRUE_Literal));
            }
            else
            {
                if (!ObsoleteLoginModeWithoutDeviceLogin())
                {
                    impl.AddStatement(LMHelp.CreateAssignToCompo(DUP(driverInit), "bWithDeviceLogin", LMHelp.Value_TRUE_Literal));
                }
            }

            // With known credentials, the user name and password are emitted as string literals
            // into the generated init code and the prompt is disabled.
            if (_provider._Communication.LoginType == LoginType.KnownCredentials)
            {
                impl.AddStatement(LMHelp.CreateAssignToCompo(DUP(driverInit), "bAskForCredentials", LMHelp.Value_FALSE_Literal));
                IExpression credentials = LMHelp.CreateCompoAccess(DUP(driverInit), "credentials");
                impl.AddStatement(LMHelp.CreateAssignToCompo(credentials, "stUser", LMHelp.LIT(_provider._Communication.Credentials.UserName)));
                impl.AddStatement(LMHelp.CreateAssignToCompo(DUP(credentials), "stPassword", LMHelp.LIT(_provider._Communication.Credentials.Password)));
            }

            impl.AddStatement(LMHelp.CreateAssignToCompo(DUP(driverInit), "stPlcAddr", LMHelp.LIT(_provider._Communication.TargetAddress)));
            impl.AddStatement(LMHelp.CreateAssignToCompo(DUP(driverInit), "udiInitialCommBufferSize", LMHelp.LIT(_provider._Communication.InitialCommBufferSize)));
            // pServiceBuffer receives the address of the DWORD array declared in the block, and
            // ServiceBufferSize receives the configured byte count.
            impl.AddStatement(LMHelp.CreateAssignToCompo(DUP(driverInit), "pServiceBuffer", LMHelp.CreateAdrExpression(LMHelp.CreateVarExpr(ServiceBuffer))));
            impl.AddStatement(LMHelp.CreateAssignToCompo(DUP(driverInit), "ServiceBufferSize", LMHelp.LIT(_provider._Communication.ServiceBufferSize)));

            // Runs last, after every field of both structures has been assigned. It calls
            // Initialize on the driver instance with an empty string and the addresses of the two
            // init structures.
            impl.AddStatement(LMHelp.CreateMethodCallStatement(LMHelp.CreateVarExpr(DriverInstance), "Initialize",
                LMHelp.LIT(string.Empty),
                LMHelp.CreateAdrExpression(DUP(driverGeneralInit)),
                LMHelp.CreateAdrExpression(DUP(driverInit))));

            return initMethod;
        }

        private bool ObsoleteLoginModeWithoutDeviceLogin()
        {
            return _provider._Communication.LoginType == LoginType.WithoutDeviceLogin;
        }

        /// <summary>
        /// Declares the driver instance, the two init structures and the service buffer, then any
        /// subclass variables. Each subclass message becomes an Error-severity declaration message.
        /// </summary>
        private void FillProviderFbDeclaration(FunctionBlock fb)
        {
            System.Diagnostics.Debug.Assert(fb != null, "fb != null");
            fb.DeclareVariable(new Variable(DriverInstance, _provider.DriverTypeName, VarFlag.Local));
            fb.DeclareVariable(new Variable(DriverGeneralInit, "Standard_Monitoring_Data_Server_Driver.Dataserver_Interfaces.DriverInitInfo", VarFlag.Local));
            fb.DeclareVariable(new Variable(DriverInit, _provider.DriverInitTypeName, VarFlag.Local));
            // The upper bound is ServiceBufferSize / 4 and is inclusive. With an integral size of
            // 1024, this gives ARRAY[0..256], which holds 257 DWORDs.
            fb.DeclareVariable(new Variable(ServiceBuffer, string.Format("ARRAY[0..{0}] OF DWORD", (_provider._Communication.ServiceBufferSize / 4)), VarFlag.Local));
            foreach (Variable var in AdditionalInitFbDeclarations)
            {
                fb.DeclareVariable(var);
            }
            foreach (string message in InitFbMessages)
            {
                fb.AddDeclarationMessage(LMHelp.CreateMessageStatement(message, Severity.Error, true));
            }
        }

        protected ILanguageModelBuilder3 LMBuilder
        {
            get { return LMHelp.Builder; }
        }

        protected LanguageModelHelper LMHelp
        {
            get { return _lmContainer.LMHelp; }
        }

        /// <summary>
        /// Returns a copy through LMHelp so that an expression already placed in one statement can
        /// be used in another.
        /// </summary>
        protected T DUP<T>(T expr) where T : IExprement
        {
            return LMHelp.DUP<T>(expr);
        }

        /// <summary>
        /// Looks up the GUID stored in the provider's LMGuids under the given key.
        /// </summary>
        protected Guid LMGuid(string key)
        {
            return _provider.LMGuids[key];
        }

        /// <summary>
        /// Default is empty; overrides add extra local variables to the init function block.
        /// </summary>
        protected virtual IEnumerable<Variable> AdditionalInitFbDeclarations
        {
            get { return new Variable[0]; }
        }

        /// <summary>
        /// Default is empty; each string returned by an override becomes an Error declaration
        /// message on the block.
        /// </summary>
        protected virtual IEnumerable<string> InitFbMessages
        {
            get { return new string[0]; }
        }

        /// <summary>
        /// Receives a fresh copy of the specific init structure expression, and the statement it
        /// returns goes into Initialize after the version assignment.
        /// </summary>
        protected virtual IStatement AdditionalInitMethodCode(IExpression driverInitInst)
        {
            return LMBuilder.CreateEmptyStatement(null);
        }

        /// <summary>
        /// Builds a statement sequence that switches the init structure to dynamic address
        /// resolution. It fills addrResolutionInfo with the searched device id, type, version, node
        /// name and flags taken from the communication settings.
        /// </summary>
        protected IStatement GenerateNetworkScanInitCode(IExpression driverInitInst)
        {
            System.Diagnostics.Debug.Assert(driverInitInst != null, "driverInitInst != null");

            ISequenceStatement2 seqStmt = LMHelp.CreateSequenceStatement();

            IExpression useDynResolution = LMHelp.CreateCompoAccess(DUP(driverInitInst), "bUseDynamicAddressResolution");
            seqStmt.AddStatement(LMBuilder.CreateAssignmentStatement(null, useDynResolution, LMHelp.Value_TRUE_Literal));

            IExpression addrResInfo = LMHelp.CreateCompoAccess(DUP(driverInitInst), "addrResolutionInfo");

            IExpression searchedDeviceId = LMHelp.CreateCompoAccess(addrResInfo, "udiSearchedDeviceId");
            seqStmt.AddStatement(LMBuilder.CreateAssignmentStatement(null,
                searchedDeviceId, LMHelp.LIT(_provider._Communication.TargetIdAsNumber)));

            IExpression searchedDeviceType = LMHelp.CreateCompoAccess(DUP(addrResInfo), "udiSearchedDeviceType");
            seqStmt.AddStatement(LMBuilder.CreateAssignmentStatement(null,
                searchedDeviceType, LMHelp.LIT(_provider._Communication.NetworkScanTargetType)));

            IExpression searchedDeviceVersion = LMHelp.CreateCompoAccess(DUP(addrResInfo), "udiSearchedDeviceVersion");
            seqStmt.AddStatement(LMBuilder.CreateAssignmentStatement(null,
                searchedDeviceVersion, LMHelp.LIT(_provider._Communication.TargetVersionAsNumber)));

            IExpression wsDeviceNodeName = LMHelp.CreateCompoAccess(DUP(addrResInfo), "wsDeviceNodeName");
            seqStmt.AddStatement(LMBuilder.CreateAssignmentStatement(null,
                wsDeviceNodeName, LMHelp.LITW(_provider._Communication.NetworkScanNodeName)));

            IExpression searchFlags = LMHelp.CreateCompoAccess(DUP(addrResInfo), "udiSearchFlags");
            // From V3.5.4 on, bit 64 is ORed into the configured flags. For example, configured
            // flags of 3 are written as 67.
            uint dwSearchFlags = (uint)_provider._Communication.NetworkScanFlags;
            if (CompilerVersions.GE_V35_4)
            {
                dwSearchFlags |= 64u;
            }
            seqStmt.AddStatement(LMBuilder.CreateAssignmentStatement(null, searchFlags, LMHelp.LIT(dwSearchFlags)));

            if (_provider._Communication.SearchByNetworkLocation)
            {
                if ((_provider._Communication.NetworkScanFlags & NetworkScanFlags.IgnoreNetwork) != 0)
                {
                    IExpression enCond = LMBuilder.CreatePragmaOperatorExpression(null, Operator.Not,
                        LMHelp.CreateCompilerDefineDefined("CMPROUTER_AVAILABLE"), null);
                    IStatement ifError = LMHelp.CreateMessageStatement(Strings.SearchForChildOfUsNotSupportedByDevice, Severity.Error, true);
                    seqStmt.AddStatement(LMBuilder.CreatePragmaIfStatement(null, enCond, LMHelp.CreateSequenceStatement(ifError), null));
                }

                // The addrResolutionInfo access is built anew here from a copy of driverInitInst,
                // instead of reusing addrResInfo.
                IExpression childOf = LMHelp.CreateCompoAccess(LMHelp.CreateCompoAccess(DUP(driverInitInst), "addrResolutionInfo"), "stParentRelations");
                seqStmt.AddStatement(LMBuilder.CreateAssignmentStatement(null, childOf, 
                    LMHelp.LIT(_provider._Communication.NetworkScanChildOf)));
            }

            // Automatic address derivation requires a node name; if it is null or empty, an error
            // message statement is added to the sequence.
            if (UsingAutoConfiguration())
            {
                if (string.IsNullOrEmpty(_provider._Communication.NetworkScanNodeName))
                {
                    seqStmt.AddStatement(LMHelp.CreateMessageStatement(Strings.AutoCommunicationNotPossible, Severity.Error, true));
                }
            }

            return seqStmt;
        }

        protected IStatement GenerateTCPConnectionInitCode(IExpression driverInst)
        {
            return LMHelp.CreateMessageStatement(Strings.TCPConnectionNotYetImplemented, Severity.Error, true);
        }

        protected bool UsingAutoConfiguration()
        {
            return _provider._Communication.AddressDerivationType == PlcCommAddressDerivation.Automatic;
        }

        /// <summary>
        /// Automatic derivation counts as a network scan only when no TCP address and port is
        /// configured, and as a TCP connection otherwise. So under Automatic, exactly one of these
        /// two predicates is true.
        /// </summary>
        protected bool UsingNetworkScan()
        {
            return _provider._Communication.AddressDerivationType == PlcCommAddressDerivation.NetworkScan
                || (UsingAutoConfiguration() && _provider._Communication.TCPConnectionIPAddressAndPort == null);
        }

        protected bool UsingTCPConnection()
        {
            return _provider._Communication.AddressDerivationType == PlcCommAddressDerivation.TCPConnection
                || (UsingAutoConfiguration() && _provider._Communication.TCPConnectionIPAddressAndPort != null);
        }

        /// <summary>
        /// Builds the per-provider variable name on each access, using the same meta object name as
        /// the other two name properties.
        /// </summary>
        private string DriverInstance
        {
            get { return string.Format("{0}{1}", DriverInstBase, _provider.MetaObject.Name); }
        }

        private string DriverGeneralInit
        {
            get { return string.Format("{0}{1}", DriverGeneralInitBase, _provider.MetaObject.Name); }
        }

        private string DriverInit
        {
            get { return string.Format("{0}{1}", DriverInitBase, _provider.MetaObject.Name); }
        }
    }
}
