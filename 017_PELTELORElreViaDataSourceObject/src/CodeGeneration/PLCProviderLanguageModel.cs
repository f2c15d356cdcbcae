/*
 * Supplies the PLC-specific parts of a provider's initialization function block. It declares two
 * constant Guid variables from the provider's code and data Guids. It reports an error message
 * when both Guids are empty. Its init code writes those Guids and the application name into the
 * driver init instance's appIdentification, then adds network-scan or TCP connection setup. The
 * names __codeGuid and __dataGuid are declared in AdditionalInitFbDeclarations and read back by
 * name in AdditionalInitMethodCode, so renaming one requires renaming the other.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.DataSourceObject.CodeGeneration
{
    class PLCProviderLanguageModel : ProviderLanguageModel
    {
        internal PLCProviderLanguageModel (StandardPLCDataSourceProvider provider, LanguageModelContainer lmContainer) : base (provider, lmContainer)
        {
        }

        /// <summary>
        /// Each constant is a structure initialiser built by CreateInitializedGuidVar, one for each
        /// provider Guid.
        /// </summary>
        protected override IEnumerable<Variable> AdditionalInitFbDeclarations
        {
            get
            {
                return new[] {CreateInitializedGuidVar ("__codeGuid", Provider.CodeGuid),
                              CreateInitializedGuidVar ("__dataGuid", Provider.DataGuid)};
            }
        }

        protected override IEnumerable<string> InitFbMessages
        {
            get
            {
                // Both Guids empty is reported as an application that has not been compiled, and
                // this message replaces the base messages instead of adding to them; if only one
                // Guid is empty, the base messages are returned unchanged.
                if (Provider.CodeGuid == Guid.Empty && Provider.DataGuid == Guid.Empty)
                {
                    // These asserts run only in debug builds; in a release build a null primary
                    // project fails when its Handle is read below.
                    Debug.Assert (APEnvironment.Engine.Projects.PrimaryProject != null,
                        "APEnvironment.Engine.Projects.PrimaryProject != null");
                    Debug.Assert (
                        APEnvironment.ObjectMgr.ExistsObject (APEnvironment.Engine.Projects.PrimaryProject.Handle,
                            _provider.ApplicationGuid),
                        "APEnvironment.ObjectMgr.ExistsObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, ApplicationGuid)");
                    String applicationFullName = _provider.GetApplicationPath (APEnvironment.Engine.Projects.PrimaryProject.Handle,
                        _provider.ApplicationGuid);
                    return new[] {String.Format (Strings.AppNotCompiled_Error, applicationFullName) + " " + Strings.AppNotCompiled_SuffixCompileError};
                }
                else
                    return base.InitFbMessages;
            }
        }

        protected override IStatement AdditionalInitMethodCode (IExpression driverInitInst)
        {
            Debug.Assert (driverInitInst != null, "driverInitInst != null");
            var driverInitCode = LMHelp.CreateSequenceStatement ();

            // All three assignments below target fields of this one component; the first access
            // uses it directly and the later two pass it through DUP, as driverInitInst is passed
            // through DUP here.
            var appIdentification = LMHelp.CreateCompoAccess (DUP (driverInitInst), "appIdentification");

            {
                IExpression gdCode = LMHelp.CreateCompoAccess (appIdentification, "gdCode");
                driverInitCode.AddStatement (LMBuilder.CreateAssignmentStatement (null, gdCode, LMHelp.CreateVarExpr ("__codeGuid")));
            }
            {
                IExpression gdData = LMHelp.CreateCompoAccess (DUP (appIdentification), "gdData");
                driverInitCode.AddStatement (LMBuilder.CreateAssignmentStatement (null, gdData, LMHelp.CreateVarExpr ("__dataGuid")));
            }
            {
                IExpression stAppName = LMHelp.CreateCompoAccess (DUP (appIdentification), "stAppName");
                driverInitCode.AddStatement (LMBuilder.CreateAssignmentStatement (null, stAppName, LMHelp.LIT (Provider.ApplicationName)));
            }

            // Network scan wins when both checks hold; when neither holds, only the three
            // identification assignments are emitted.
            if (UsingNetworkScan ())
                driverInitCode.AddStatement (GenerateNetworkScanInitCode (driverInitInst));
            else if (UsingTCPConnection ())
                driverInitCode.AddStatement (GenerateTCPConnectionInitCode (driverInitInst));

            return driverInitCode;
        }

        #region private stuff

        /// <summary>
        /// Splits the Guid's 16 bytes into the structure fields: data1 from bytes 0 to 3, data2
        /// from 4 to 5 and data3 from 6 to 7, read with BitConverter in the machine's byte order,
        /// and data4 as an eight-element array of bytes 8 to 15. The result is a constant of the
        /// driver library's Guid structure type.
        /// </summary>
        private Variable CreateInitializedGuidVar (string varName, Guid value)
        {
            Debug.Assert (varName != null, "varName != null");

            var bytes = value.ToByteArray ();

            UInt32 data1 = BitConverter.ToUInt32 (bytes, 0);
            UInt16 data2 = BitConverter.ToUInt16 (bytes, 4);
            UInt16 data3 = BitConverter.ToUInt16 (bytes, 6);
            var assignments = new List<IAssignmentExpression> ();

            assignments.Add (LMBuilder.CreateAssignmentExpression (null, LMHelp.CreateVarExpr ("data1"), LMHelp.LIT (data1)));
            assignments.Add (LMBuilder.CreateAssignmentExpression (null, LMHelp.CreateVarExpr ("data2"), LMHelp.LIT (data2)));
            assignments.Add (LMBuilder.CreateAssignmentExpression (null, LMHelp.CreateVarExpr ("data3"), LMHelp.LIT (data3)));

            var arrayData = new List<IExpression> ();
            // i runs from 0 to 7, so bytes[8] through bytes[15] are taken in order.
            for (int i = 0; i < 8; ++i)
                arrayData.Add (LMHelp.LIT (bytes[i + 8]));

            assignments.Add (LMBuilder.CreateAssignmentExpression (null, LMHelp.CreateVarExpr ("data4"), LMBuilder.CreateArrayInitialisation (null, arrayData)));

            var exp = LMBuilder.CreateStructureInitialisation (null, assignments);
            return new Variable (varName, "Standard_Monitoring_Data_Server_Driver.Plc_Services.Guid", VarFlag.Constant, exp);
        }

        /// <summary>
        /// Narrows the inherited _provider to the PLC provider type; the constructor only accepts a
        /// StandardPLCDataSourceProvider.
        /// </summary>
        private StandardPLCDataSourceProvider Provider
        {
            get { return (StandardPLCDataSourceProvider) _provider; }
        }

        #endregion
    }
}
