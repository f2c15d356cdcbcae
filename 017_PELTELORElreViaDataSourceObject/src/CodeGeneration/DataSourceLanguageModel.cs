/*
 * Builds one error program for a data source object and adds it to the container's language model.
 * The program is named from the object's name and identified by its guid. Its body gets one
 * always-shown compiler message of Error severity for each failure flag that is set in
 * FatalErrors, followed by one for each extra message text passed in.
 */
using System.Diagnostics;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.DataSourceObject.CodeGeneration
{
    class DataSourceLanguageModel
    {
        private readonly DataSourceObject _dso;
        private readonly LanguageModelContainer _lmContainer;

        internal DataSourceLanguageModel(DataSourceObject dso, LanguageModelContainer lmContainer)
        {
            Debug.Assert(dso != null);
            Debug.Assert(lmContainer != null);

            _dso = dso;
            _lmContainer = lmContainer;
        }

        internal void WriteErrorPou(FatalErrors errors, List<string> lstErrors)
        {
            // For an object named "Src1" the program is named "__DATASOURCE__ERROR_Src1". It
            // reuses the object's guid rather than deriving a new one.
            Program pou = new Program("__DATASOURCE__ERROR_" + _dso.MetaObject.Name, _dso.MetaObject.ObjectGuid);
            pou.SignatureFlags = SignatureFlag.NoOnlineChange;

            // AssureImplementation hands back the body sequence that the message statements are
            // appended to.
            ISequenceStatement body = pou.AssureImplementation(_lmContainer.LMHelp.Builder);

            // Display compiler message dependent on the reason why no communication is possible
            if (errors.AnyError || (lstErrors != null && lstErrors.Count > 0))
            {
                // apDataSource = not found or invalid (error code 1)
                if (errors.ObjectNotFound)
                {
                    // The flags are tested independently, so one call can emit several messages,
                    // one per flag that is set.
                    body.AddStatement(_lmContainer.LMHelp.CreateMessageStatement(Strings.ConnectedApplicationNotExisting, Severity.Error, false));
                }

                // apDataSource = no compile information (error code 2)
                if (errors.CompileInfoNotFound)
                {
                    body.AddStatement(_lmContainer.LMHelp.CreateMessageStatement(Strings.ConnectedApplicationNotCompiled, Severity.Error, false));
                }

                // PLC does not support dataserver
                if (errors.DataserverNotSupported)
                {
                    body.AddStatement(_lmContainer.LMHelp.CreateMessageStatement(Strings.DataserverNotSupportedByPlc_Error, Severity.Error, false));
                }

                // show compiler messages from online test
                if (lstErrors != null)
                {
                    // The outer test already treats a null list as having no messages, but null
                    // has to be checked again before iterating.
                    foreach (string message in lstErrors)
                    {
                        body.AddStatement(_lmContainer.LMHelp.CreateMessageStatement(message, Severity.Error, false));
                    }
                }
            }

            // This call sits outside the if, so the program is added even when no error applies,
            // and then it carries no message statements.
            _lmContainer.AddContent(pou);
        }
    }
}
