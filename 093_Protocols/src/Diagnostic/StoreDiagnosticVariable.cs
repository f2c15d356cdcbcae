/*
 * Collects diagnostic variable providers and regenerates the primary project's diagnostic global
 * variable lists from their declarations. A project option, or an OEM customization value when
 * that option is absent, chooses between one combined "Diagnostics" list and separate
 * "System_Diagnostics" and optional "Module_Diagnostics" lists. On each application idle tick the
 * idle handler runs Update when NeedUpdate was called or an expected list does not exist yet.
 * Update creates any missing list and rewrites its whole VAR_GLOBAL text with aligned columns.
 * While the text is written, per-object modification protection is suspended through callbacks. A
 * flag keeps Update from running again while it is already running.
 */
namespace Protocols.Diagnostic
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Device;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.GVLObject;
    using PELTELOR.ElreVia.UserManagement;
    using PELTELOR.ElreVia.VarDeclObject;
    using CodeBase;
    using CodeBase.Helper;
    using CodeBase.Messages;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;
    using Message = CodeBase.Messages.Message;

    /// <summary>
    /// This Singleton component stores diagnostic variable
    /// that is going to be added in the project diagnostic variables gvl.
    /// </summary>
    [TypeGuid(StoreDiagnosticVariableGuidValue)]
    [SystemInterface("Protocols.Diagnostic.IStoreDiagnosticVariable")]
    [SuppressMessage("StyleCop.CSharp.OrderingRules", "SA1201:ElementsMustAppearInTheCorrectOrder", Justification = "TODO: Fix and remove this when possible.")]
    public class StoreDiagnosticVariable : IStoreDiagnosticVariable
    {
        /// <summary>
        /// Serves both as the component's type GUID and as the option sub-key name under which the
        /// separate-lists flag is stored.
        /// </summary>
        private const string StoreDiagnosticVariableGuidValue = "{05d1bc0e-eafc-4b2c-9c59-f13f888478a8}";
        private const string SeparateDiagnosticVariablesValueName = "IsSeparateDiagnosticVariables";
        /// <summary>
        /// Unanchored, so it finds the first "word.word" anywhere in a name; e.g.
        /// "System_Diagnostics.ErrCount" yields Variable "ErrCount", which becomes the declared
        /// name.
        /// </summary>
        private readonly Regex _expectedVariableName = new Regex(@"(?<GVL>[\w]+)\.(?<Variable>[\w]+)", RegexOptions.IgnoreCase);
        private List<IDiagnosticVariable> _diagnosticVariableList;
        /// <summary>
        /// Set by NeedUpdate and cleared by the idle handler after it has called Update.
        /// </summary>
        private bool _isNeedUpdate;
        /// <summary>
        /// Set during Update so that a nested call returns immediately.
        /// </summary>
        private bool _isUpdating;

        public StoreDiagnosticVariable()
        {
            _diagnosticVariableList = new List<IDiagnosticVariable>();
            Application.Idle += OnApplicationIdle;
        }

        public string[] GetDiagnosticVariablesGvlNames()
        {
            // Materialized so that repeated Contains checks do not evaluate the option lookups and
            // the device query again.
            var results = EnumerateDiagnosticVariablesGvlNames().ToArray();
            return results;
        }

        /// <inheritdoc/>
        public bool IsSeparateDiagnosticVariables
        {
            get
            {
                // Without a primary project the project option is not consulted, and the OEM value
                // decides.
                var activeProject = SystemInstances.Engine.Projects.PrimaryProject;
                if (activeProject != null)
                {
                    var key = SystemInstances.OptionStorage.GetRootKey(PELTELOR.ElreVia.Core.Options.OptionRoot.Project).OpenSubKey(StoreDiagnosticVariableGuidValue);
                    // A project value is used only when it exists and is stored as bool; otherwise
                    // control falls through to the OEM customization.
                    if (key != null && key.HasValue(SeparateDiagnosticVariablesValueName, typeof(bool)))
                    {
                        var isSeparateDiagnostics = (bool)key[SeparateDiagnosticVariablesValueName];
                        return isSeparateDiagnostics;
                    }
                }

                var separateDiagnostics = (SystemInstances.Engine as IEngine3).OEMCustomization.GetValue("Diagnostic", "OldProjectsSeparatedDiagnosticVariables");
                // When the OEM value is missing the result is true, so separate lists are the
                // default.
                return separateDiagnostics == null || (bool)separateDiagnostics;
            }
        }

        public void Add(IDiagnosticVariable diagnosticVariable)
        {
            // Duplicates are skipped, so one provider added twice contributes its variables once.
            if (!_diagnosticVariableList.Contains(diagnosticVariable))
            {
                _diagnosticVariableList.Add(diagnosticVariable);
            }
        }

        public void NeedUpdate()
        {
            _isNeedUpdate = true;
        }

        public void Update()
        {
            if (_isUpdating)
            {
                return;
            }

            // Reads PrimaryProject without a null check; the idle handler makes this call only
            // when a primary project exists.
            var projectHandle = SystemInstances.Engine.Projects.PrimaryProject.Handle;
            var applicationGuid = SystemInstances.Engine.Projects.PrimaryProject.ActiveApplication;

            try
            {
                // Set inside the try block so that the finally block always clears it, even after
                // an exception.
                _isUpdating = true;

                // True when any settings entry supports diagnostics; no settings gives false, and
                // then no list is created or written.
                var isNeedInstall = Protocols.AP.GetDiagnosticVariableSettingsByProject(projectHandle).Aggregate(false, (a, s) => a || s.IsSupported);
                if (isNeedInstall && applicationGuid != Guid.Empty)
                {
                    var variableNames = GetDiagnosticVariablesGvlNames();
                    // All three candidates are listed, but only the names that the current mode
                    // yields are written. The combined list gets the union of system and module
                    // variables, so a declaration present in both appears once.
                    var gvlVariables = new[]
                    {
                        new { Name = "System_Diagnostics", Variables = GetSystemVariables() },
                        new { Name = "Module_Diagnostics", Variables = GetModuleVariables() },
                        new { Name = "Diagnostics", Variables = GetSystemVariables().Union(GetModuleVariables()) },
                    };

                    foreach (var vs in gvlVariables)
                    {
                        if (variableNames.Contains(vs.Name))
                        {
                            // Finds the list by name or creates it under the active application
                            // before its content is replaced.
                            var objectGuid = GetOrCreateDiagnosticGvlGuid(projectHandle, applicationGuid, vs.Name);
                            SetGvlContent(projectHandle, objectGuid, GetVariablesOrdered(vs.Variables));
                        }
                    }
                }
            }
            catch (PermissionNotGrantedException)
            {
                // A permission failure becomes an error message in the compilation message store
                // instead of propagating; other exceptions still propagate after the finally
                // block.
                var errorMessage = new Message(projectHandle, applicationGuid, string.Format(CultureInfo.InvariantCulture, CodeBase.Strings.MetaObjectExtension_PermissionNotGrantedException, "GVL"), PELTELOR.ElreVia.Core.Messages.Severity.Error, true, -1, 0, 0);
                CompilationMessageStore.AddMessage(errorMessage);
            }
            finally
            {
                _isUpdating = false;
            }
        }

        /// <inheritdoc/>
        public bool IsGvlDiagnosticVariable(IMetaObjectStub mos)
        {
            // Only GVL objects qualify, and the name must equal one of the names the current mode
            // yields; e.g. "Diagnostics" does not match in separate mode.
            if (typeof(IGVLObject).IsAssignableFrom(mos.ObjectType))
            {
                var variableNames = GetDiagnosticVariablesGvlNames();
                var isDiagnosticVar = variableNames.Contains(mos.Name);
                return isDiagnosticVar;
            }

            return false;
        }

        /// <inheritdoc/>
        public void SetIsSeparateDiagnosticVariablesToProject(bool value)
        {
            // CreateSubKey makes sure the key exists; IsSeparateDiagnosticVariables reads this
            // value back before falling back to the OEM setting.
            SystemInstances.OptionStorage.GetRootKey(PELTELOR.ElreVia.Core.Options.OptionRoot.Project)
                .CreateSubKey(StoreDiagnosticVariableGuidValue)[SeparateDiagnosticVariablesValueName] = value;
        }

        private static Guid GetOrCreateDiagnosticGvlGuid(int projectHandle, Guid applicationGuid, string name)
        {
            var guid = GetDiagnosticGvlGuid(projectHandle, name);
            if (guid != Guid.Empty)
            {
                return guid;
            }

            var gvl = GvlHelper.CreateGvl(projectHandle, applicationGuid, name);
            return gvl.MetaObject.ObjectGuid;
        }

        private static Guid GetDiagnosticGvlGuid(int projectHandle, string name)
        {
            var gvl = GvlHelper.GetGvl(projectHandle, name);
            if (gvl != null)
            {
                return gvl.MetaObject.ObjectGuid;
            }

            return Guid.Empty;
        }

        private static IEnumerable<IVarDeclaration> GetVariablesOrdered(IEnumerable<IVarDeclaration> variables)
        {
            // With the default string ordering, null and empty addresses sort first, so
            // unaddressed variables precede addressed ones; ties fall back to name and then type.
            return variables.OrderBy(var => var.Address)
                    .ThenBy(var => var.Name)
                    .ThenBy(var => var.Type);
        }

        /// <summary>
        /// Makes two passes over the variables: the first measures column widths, and the second
        /// formats each declaration so that the colons line up.
        /// </summary>
        private void SetGvlContent(int projectHandle, Guid objectGuid, IEnumerable<IVarDeclaration> variables)
        {
            // Name widths are tracked separately for variables with an address and without one,
            // and the longest address text is tracked as well.
            var maxAddressLength = 0;
            var maxNameLength = 0;
            var maxAddressValueLength = 0;

            var variablesArray = variables.ToArray();
            foreach (var @var in variablesArray)
            {
                var addressName = @var.Name;
                var match = _expectedVariableName.Match(addressName);
                if (match.Success)
                {
                    addressName = match.Groups["Variable"].ToString();
                }

                if (string.IsNullOrEmpty(@var.Address))
                {
                    maxNameLength = Math.Max(maxNameLength, addressName.Length);
                }
                else
                {
                    maxAddressLength = Math.Max(maxAddressLength, addressName.Length);
                    maxAddressValueLength = Math.Max(maxAddressValueLength, @var.Address.Length);
                }
            }

            // Example: addressed name "ErrCount" (8) with "%IW10" (5) gives 8 + 4 + 5 = 17; an
            // unaddressed longest name "Status" (6) gives a first-case padding of 11 and a
            // second-case padding of 0, so both line kinds put the colon 18 characters after the
            // tab.
            var fullAddressLength = maxAddressLength + " AT ".Length + maxAddressValueLength;
            var viewValueLengthFirstCase = Math.Max(0, fullAddressLength - maxNameLength);
            var viewValueLengthSecondCase = Math.Max(0, maxNameLength - fullAddressLength);

            // Argument 3 is always an empty string and exists only so that its field width inserts
            // the padding spaces computed above.
            var varAtFormat = string.Join(string.Empty, "\t{0,-", maxAddressLength, "} AT {1,-", maxAddressValueLength, "} {3,", viewValueLengthSecondCase, "}: {2};\n");
            var varFormat = string.Join(string.Empty, "\t{0,-", maxNameLength, "} {3,", viewValueLengthFirstCase, "}: {2};\n");

            var sb = new StringBuilder();
            sb.AppendLine("VAR_GLOBAL");
            foreach (var @var in variablesArray)
            {
                var format = string.IsNullOrEmpty(@var.Address) ? varFormat : varAtFormat;

                var addressName = @var.Name;
                var match = _expectedVariableName.Match(addressName);
                if (match.Success)
                {
                    addressName = match.Groups["Variable"].ToString();
                }

                // Only a null comment is replaced by the generated text; an empty comment is
                // written as an empty comment line.
                var comment = @var.Comment != null ? @var.Comment : string.Format(CultureInfo.InvariantCulture, "{0} diagnostics variable", addressName);
                sb.AppendFormat(CultureInfo.InvariantCulture, "\t//{0}\n", comment);
                // The address is also passed for unaddressed variables, but varFormat has no {1}
                // placeholder, so it is not printed.
                sb.AppendFormat(CultureInfo.InvariantCulture, format, addressName, @var.Address, @var.Type, string.Empty);
            }

            sb.AppendLine("END_VAR");

            // The two callbacks, when invoked, add and remove this GVL in the suspended list of
            // PreventObjectModification; while it is listed there, GetModificationOption reports
            // Nothing for the object.
            GvlHelper.UpdateGvlContent(
                projectHandle,
                objectGuid,
                sb.ToString(),
                () => { AP.PreventObjectModification.Suspend(objectGuid); },
                () => { AP.PreventObjectModification.Resume(objectGuid); });
        }

        private void OnApplicationIdle(object sender, EventArgs e)
        {
            // Nothing runs while there is no primary project.
            var project = SystemInstances.Engine.Projects.PrimaryProject;
            if (project != null)
            {
                var projectHandle = project.Handle;

                // Gvl with diagnostic variables was not created
                var diagnostics =
                    from diagGvlName in GetDiagnosticVariablesGvlNames()
                    let diagGvlGuid = GetDiagnosticGvlGuid(projectHandle, diagGvlName)
                    select new { diagGvlName, diagGvlGuid };

                // True when at least one expected list is not found, which forces an Update even
                // if NeedUpdate was never called.
                var isNeedUpdate = diagnostics.Select(a => a.diagGvlGuid == Guid.Empty).Aggregate(false, (accumulate, source) => accumulate | source);

                _isNeedUpdate |= isNeedUpdate;
                if (_isNeedUpdate)
                {
                    Update();
                    _isNeedUpdate = false;
                }
            }
        }

        private IEnumerable<IVarDeclaration> GetSystemVariables()
        {
            // Lazy, so each enumeration asks every provider again; Update enumerates the system
            // variables twice in one run.
            return _diagnosticVariableList.SelectMany(list => list.GetSystemVariables());
        }

        private IEnumerable<IVarDeclaration> GetModuleVariables()
        {
            return _diagnosticVariableList.SelectMany(list => list.GetModuleVariables());
        }

        private IEnumerable<string> EnumerateDiagnosticVariablesGvlNames()
        {
            if (IsSeparateDiagnosticVariables)
            {
                yield return "System_Diagnostics";

                // Without a primary project, -1 is passed as the handle.
                int? projectHandle = SystemInstances.Engine.Projects.PrimaryProject?.Handle;
                var hostDevice = DeviceHelper.GetPlcDeviceIdentification(projectHandle ?? -1);
                // The module list is included when no PLC device identification is found, or when
                // the target settings ask for it.
                if (hostDevice == null || LocalTargetSettings.ShouldInstallGvlModuleDiagnostics(hostDevice))
                {
                    yield return "Module_Diagnostics";
                }

                // Ends here so that the combined "Diagnostics" name is not yielded in separate
                // mode.
                yield break;
            }

            yield return "Diagnostics";
        }
    }
}
