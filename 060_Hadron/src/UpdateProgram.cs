/*
 * Regenerates two Structured Text programs, AlarmPrg and EngineeringPrg, from the device bindings
 * of a project. The constructor waits for all system instances, then hooks the transaction event
 * of each project that becomes primary, and also hooks the before-compile event. A transaction
 * that touches a non-removed node whose device identification id is "074B HX3040" triggers
 * regeneration, and so does any compile while the primary project has an active application.
 * UpdateAlarms and UpdateEngineering each load bindings, build a declaration text and a body text,
 * and write both into a POU found or created by GetPouGuid, with modification prevention suspended
 * around the write.
 */
namespace Hadron
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using CodeBase;
    using CodeBase.CommonInterfaces;
    using CodeBase.DeviceBinding;
    using CodeBase.Extensions;
    using CodeBase.Messages;
    using Protocols.PreventModification;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.POUObject;
    using PELTELOR.ElreVia.STObject;
    using PELTELOR.ElreVia.UserManagement;
    using PELTELOR.ElreVia.VarDeclObject;
    using CodeBase.Helper;
    using Hadron.Bindings;

    /// <summary>
    /// The only instance state is the event manager; all generation work is static and needs
    /// nothing but a project handle.
    /// </summary>
    [TypeGuid("{c72b91e3-de2a-4f3e-8d5f-5db2b5c6d5bf}")]
    [SystemInterface("Hadron.UpdateProgram")]
    [SuppressMessage("StyleCop.CSharp.OrderingRules", "SA1204:StaticElementsMustAppearBeforeInstanceElements", Justification = "TODO: Fix and remove thiw when possible")]
    public class UpdateProgram
    {
        /// <summary>
        /// Reference to event manager
        /// </summary>
        private IEventManager _eventManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateProgram"/> class.
        /// </summary>
        public UpdateProgram()
        {
            // Hooking is deferred until AllSystemInstancesCreated fires, so the engine, object
            // manager and event manager lookups below run only after that event.
            ComponentManager.Singleton.AllSystemInstancesCreated += delegate
            {
                // Each project that becomes primary has its project structure's
                // TransactionCompleted hooked; oldProject is not used.
                SystemInstances.Engine.Projects.PrimaryProjectSwitched += delegate(IProject oldProject, IProject newProject)
                {

                    // A null newProject subscribes nothing.
                    if (newProject != null)
                    {
                        (SystemInstances.ObjectMgr.GetProjectStructure(newProject.Handle) as IProjectStructure6).TransactionCompleted += this.OnTransactionCompleted;
                    }
                    return;
                };
                // The event manager is kept in a field, and OnBeforeCompile is attached so each
                // compile request reruns both generators.
                this._eventManager = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IEventManager>();
                this._eventManager.OnBeforeCompile += OnBeforeCompile;
            };
        }

        /// <summary>
        /// Finds the first change in the transaction that is not a removal and whose affected node
        /// carries a device property with id "074B HX3040"; if one exists, both programs are
        /// regenerated for that node's project.
        /// </summary>
        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", Justification = "TODO: Fix and remove this when possible.")]
        private void OnTransactionCompleted(object sender, PSChangedEventArgs e)
        {
            // Each non-removed change becomes a meta object stub, only the stub's first
            // IDeviceProperty is checked, and the anonymous wrappers just carry the stub to the
            // final FirstOrDefault, which yields null when no change matches.
            var metaObjectStub = e.Changes.Where(change => change.Action != PSChangeAction.Removed)
                .Select(change => new { change, stub = change.AffectedNode.ToMetaObjectStub()})
                .Select(a => new {a, devProperty = a.stub.Properties.OfType<IDeviceProperty>().FirstOrDefault()})
                .Where(a => a.devProperty != null && a.devProperty.DeviceIdentification.Id == "074B HX3040")
                .Select(a => a.a.stub)
                .FirstOrDefault();

            // A null stub means no matching device was touched, so nothing is regenerated.
            if (metaObjectStub != null)
            {
                // Alarms are written before engineering; if UpdateAlarms throws a permission
                // exception, UpdateEngineering does not run for this transaction.
                try
                {
                    UpdateAlarms(metaObjectStub.ProjectHandle);
                    UpdateEngineering(metaObjectStub.ProjectHandle);
                }
                catch (PermissionNotGrantedException)
                {
                    // A denied permission becomes an error message tied to the matched object
                    // instead of propagating, so the handler returns normally; exceptions of other
                    // types are not caught here.
                    CompilationMessageStore.AddMessage(new Message(metaObjectStub.ProjectHandle, metaObjectStub.ObjectGuid, string.Format(Strings.MetaObjectExtension_PermissionNotGrantedException, metaObjectStub.Name) , PELTELOR.ElreVia.Core.Messages.Severity.Error, true, -1, 0, 0));
                }
            }
        }

        /// <summary>
        /// Builds AlarmPrg: each unverified CpuAlarmsBinding adds either one assignment or nested
        /// FOR loops for 1 to 3 input dimensions, comparing input against setpoint with the chosen
        /// operator; loop counters I, J and K are declared only as deep as the largest dimension
        /// count seen.
        /// </summary>
        private static void UpdateAlarms(int projectHandle)
        {
            // Highest input dimension count among bindings that pass the Verifier check; it
            // decides how many counter variables the VAR block gets.
            var maxArrayDimensions = 0;
            // The adapter is registered for CpuAlarmsBinding, and the type test inside the loop
            // keeps only alarm bindings from what LoadDevices returns.
            var da = new DeviceAdapter();
            da.AddDeviceBindType(typeof (CpuAlarmsBinding));
            // pattern collects the declaration part and prog the body; they go to the POU's
            // interface and implementation documents separately.
            var pattern = new StringBuilder();
            var prog = new StringBuilder();
            const string PrgStr = "AlarmPrg";
            // The header is the OEM-supplied comment text, then PROGRAM AlarmPrg, then an open VAR
            // section that the counter declarations and END_VAR complete later.
            pattern.AppendFormat(
                CultureInfo.InvariantCulture,
                "{0}\nPROGRAM {1}\r\nVAR",
                CodeBase.Customization.Oem.GetString("AlarmPrgComment"),
                PrgStr);
            foreach (var deviceBinding in da.LoadDevices(projectHandle, false, true))
            {
                var binding = deviceBinding as CpuAlarmsBinding;
                if (binding != null)
                {
                    // Only bindings for which Verifier returns false produce code; any other
                    // binding is skipped and does not affect maxArrayDimensions.
                    if (!da.Verifier(binding, false))
                    {
                        // bufferedOutput holds the format string of the fragment being written and
                        // is reassigned for each piece of loop text.
                        var bufferedOutput = string.Empty;
                        var upperLower = string.Empty;

                        // Any alarm type other than GreaterThan or LessThan leaves the operator
                        // empty, and the generated line has no comparison.
                        if (binding.AlarmType == AlarmTypeEnum.GreaterThan)
                        {
                            upperLower += ">";
                        }
                        else if (binding.AlarmType == AlarmTypeEnum.LessThan)
                        {
                            upperLower += "<";
                        }

                        // Loop bounds are read from AlarmArrayDimensions at the same indices as
                        // the input's dimensions, so the alarm must have at least this many
                        // dimensions.
                        var numberOfDimensions = binding.InputArrayDimensions.Count;

                        if (numberOfDimensions > maxArrayDimensions)
                        {
                            maxArrayDimensions = numberOfDimensions;
                        }

                        // A count above 3 matches no case, so such a binding adds only a blank
                        // line to the body while still raising maxArrayDimensions.
                        switch (numberOfDimensions)
                        {
                            // Scalar case: Alarm A, Input X, Setpoint 100 with GreaterThan gives
                            // "A := X > 100;".
                            case 0:
                                prog.AppendFormat(
                                    CultureInfo.InvariantCulture,
                                    "{0} := {1} {2} {3};\r\n",
                                    binding.Alarm,
                                    binding.Input,
                                    upperLower,
                                    binding.Setpoint);
                                break;

                            case 1:
                                // The input index is shifted by the input lower border minus the
                                // alarm lower border, so elements line up by position: alarm
                                // [1..10] with input [0..9] gives offset 0 - 1 = -1 and "FOR I :=
                                // 1 TO 10 DO A[I] := X[I + -1] > ". The lower borders are read
                                // through ILiteralExpression, so they must be literals. The
                                // statement is left open after the operator for the setpoint
                                // fragment.
                                bufferedOutput = "FOR I := {0} TO {1} DO\r\n\t{2}[I] := {3}[I + {4}] {5} ";
                                prog.AppendFormat(
                                    CultureInfo.InvariantCulture,
                                    bufferedOutput,
                                    binding.AlarmArrayDimensions[0].LowerBorder,
                                    binding.AlarmArrayDimensions[0].UpperBorder,
                                    binding.Alarm,
                                    binding.Input,
                                    ((binding.InputArrayDimensions[0].LowerBorder as ILiteralExpression).LongValue
                                     - (binding.AlarmArrayDimensions[0].LowerBorder as ILiteralExpression).LongValue),
                                    upperLower);
                                // An array setpoint of the same rank is indexed with its own
                                // offset against the alarm's lower border; a scalar setpoint is
                                // appended whole. Either branch then closes the statement and the
                                // loop.
                                if (binding.SetpointArrayDimensions.Count == 1)
                                {
                                    bufferedOutput = "{0}[I + {1}];\r\nEND_FOR;\r\n";
                                    prog.AppendFormat(
                                        CultureInfo.InvariantCulture,
                                        bufferedOutput,
                                        binding.Setpoint,
                                        ((binding.SetpointArrayDimensions[0].LowerBorder as ILiteralExpression).LongValue
                                         - (binding.AlarmArrayDimensions[0].LowerBorder as ILiteralExpression).LongValue));
                                }
                                else if (binding.SetpointArrayDimensions.Count == 0)
                                {
                                    bufferedOutput = "{0};\r\nEND_FOR;\r\n";
                                    prog.AppendFormat(CultureInfo.InvariantCulture, bufferedOutput, binding.Setpoint);
                                }
                                break;

                            case 2:
                                bufferedOutput =
                                    "FOR I := {0} TO {1} DO\r\n\tFOR J :={2} TO {3} DO\r\n\t\t{4}[I, J] := {5}[I + {6}, J + {7}] {8} ";
                                prog.AppendFormat(
                                    CultureInfo.InvariantCulture,
                                    bufferedOutput,
                                    binding.AlarmArrayDimensions[0].LowerBorder,
                                    binding.AlarmArrayDimensions[0].UpperBorder,
                                    binding.AlarmArrayDimensions[1].LowerBorder,
                                    binding.AlarmArrayDimensions[1].UpperBorder,
                                    binding.Alarm,
                                    binding.Input,
                                    ((binding.InputArrayDimensions[0].LowerBorder as ILiteralExpression).LongValue
                                     - (binding.AlarmArrayDimensions[0].LowerBorder as ILiteralExpression).LongValue),
                                    ((binding.InputArrayDimensions[1].LowerBorder as ILiteralExpression).LongValue
                                     - (binding.AlarmArrayDimensions[1].LowerBorder as ILiteralExpression).LongValue),
                                    upperLower);
                                // A 2D setpoint gets per-dimension offsets before both loops are
                                // closed; a scalar setpoint closes them with just its name.
                                if (binding.SetpointArrayDimensions.Count == 2)
                                {
                                    bufferedOutput = "{0}[I + {1}, J + {2}];\r\n\tEND_FOR;\r\nEND_FOR;\r\n";
                                    prog.AppendFormat(
                                        CultureInfo.InvariantCulture,
                                        bufferedOutput,
                                        binding.Setpoint,
                                        ((binding.SetpointArrayDimensions[0].LowerBorder as ILiteralExpression).LongValue
                                         - (binding.AlarmArrayDimensions[0].LowerBorder as ILiteralExpression).LongValue),
                                        ((binding.SetpointArrayDimensions[1].LowerBorder as ILiteralExpression).LongValue
                                         - (binding.AlarmArrayDimensions[1].LowerBorder as ILiteralExpression).LongValue));
                                }
                                else if (binding.SetpointArrayDimensions.Count == 0)
                                {
                                    bufferedOutput = "{0};\r\n\tEND_FOR;\r\nEND_FOR;\r\n";
                                    prog.AppendFormat(CultureInfo.InvariantCulture, bufferedOutput, binding.Setpoint);
                                }
                                break;

                            // Three nested loops with offsets for I, J and K; the comparison
                            // operator is the last format argument, {11}.
                            case 3:
                                bufferedOutput =
                                    "FOR I := {0} TO {1} DO\r\n\tFOR J := {2} TO {3} DO\r\n\t\tFOR K := {4} TO {5} DO\r\n\t\t\t{6}[I, J, K] := {7}[I + {8}, J + {9}, K + {10}] {11} ";
                                prog.AppendFormat(
                                    CultureInfo.InvariantCulture,
                                    bufferedOutput,
                                    binding.AlarmArrayDimensions[0].LowerBorder,
                                    binding.AlarmArrayDimensions[0].UpperBorder,
                                    binding.AlarmArrayDimensions[1].LowerBorder,
                                    binding.AlarmArrayDimensions[1].UpperBorder,
                                    binding.AlarmArrayDimensions[2].LowerBorder,
                                    binding.AlarmArrayDimensions[2].UpperBorder,
                                    binding.Alarm,
                                    binding.Input,
                                    ((binding.InputArrayDimensions[0].LowerBorder as ILiteralExpression).LongValue
                                     - (binding.AlarmArrayDimensions[0].LowerBorder as ILiteralExpression).LongValue),
                                    ((binding.InputArrayDimensions[1].LowerBorder as ILiteralExpression).LongValue
                                     - (binding.AlarmArrayDimensions[1].LowerBorder as ILiteralExpression).LongValue),
                                    ((binding.InputArrayDimensions[2].LowerBorder as ILiteralExpression).LongValue
                                     - (binding.AlarmArrayDimensions[2].LowerBorder as ILiteralExpression).LongValue),
                                    upperLower);
                                // As in the smaller cases, a setpoint of matching rank is offset
                                // per dimension and a scalar one is used whole, then all three
                                // loops are closed.
                                if (binding.SetpointArrayDimensions.Count == 3)
                                {
                                    bufferedOutput =
                                        "{0}[I + {1}, J + {2}, K + {3}];\r\n\t\tEND_FOR;\r\n\tEND_FOR;\r\nEND_FOR;\r\n";
                                    prog.AppendFormat(
                                        CultureInfo.InvariantCulture,
                                        bufferedOutput,
                                        binding.Setpoint,
                                        ((binding.SetpointArrayDimensions[0].LowerBorder as ILiteralExpression).LongValue
                                         - (binding.AlarmArrayDimensions[0].LowerBorder as ILiteralExpression).LongValue),
                                        ((binding.SetpointArrayDimensions[1].LowerBorder as ILiteralExpression).LongValue
                                         - (binding.AlarmArrayDimensions[1].LowerBorder as ILiteralExpression).LongValue),
                                        ((binding.SetpointArrayDimensions[2].LowerBorder as ILiteralExpression).LongValue
                                         - (binding.AlarmArrayDimensions[2].LowerBorder as ILiteralExpression).LongValue));
                                }
                                else if (binding.SetpointArrayDimensions.Count == 0)
                                {
                                    bufferedOutput = "{0};\r\n\t\tEND_FOR;\r\n\tEND_FOR;\r\nEND_FOR;\r\n";
                                    prog.AppendFormat(CultureInfo.InvariantCulture, bufferedOutput, binding.Setpoint);
                                }

                                break;
                        }

                        // A blank line separates each binding's generated code in the body.
                        prog.Append("\r\n");
                    }
                }
            }

            switch (maxArrayDimensions)
            {
                case 1:
                    pattern.Append("\r\n\tI : INT;");
                    break;
                case 2:
                    pattern.Append("\r\n\tI : INT;\r\n\tJ : INT;");
                    break;
                case 3:
                    pattern.Append("\r\n\tI : INT;\r\n\tJ : INT;\r\n\tK : INT;");
                    break;
            }

            pattern.AppendFormat(CultureInfo.InvariantCulture, "\r\nEND_VAR", PrgStr);

            // The POU's GUID is needed before modification prevention can be suspended for it.
            var pouGuid = GetPouGuid(projectHandle, PrgStr);

            // Modification prevention is suspended for this POU only while its texts are replaced
            // and saved, then resumed.
            var preventer = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IPreventObjectModification>();
            preventer.Suspend(pouGuid);
            // Both text documents are replaced whole, so any hand edits in AlarmPrg are lost on
            // each regeneration.
            var pou = SystemInstances.ObjectMgr.GetObjectToModify(projectHandle, pouGuid).Object as IPOUObject2;
            (pou.Interface as ITextVarDeclObject).TextDocument.Text = pattern.ToString();
            (pou.Implementation as ISTImplementationObject).TextDocument.Text = prog.ToString();
            // SetObject commits the modified object to the object manager before prevention is
            // resumed.
            SystemInstances.ObjectMgr.SetObject(pou.MetaObject, true, null);
            preventer.Resume(pouGuid);
        }

        /// <summary>
        /// Builds EngineeringPrg, which scales each input linearly into engineering units: each
        /// unverified CpuEngineeringBinding declares a REAL slope LINE&lt;n&gt;_MF and offset
        /// LINE&lt;n&gt;_AF, and the body computes Engineering := Input * MF + AF, looping over
        /// arrays of 1 to 3 dimensions.
        /// </summary>
        private static void UpdateEngineering(int projectHandle)
        {
            var da = new DeviceAdapter();
            da.AddDeviceBindType(typeof(CpuEngineeringBinding));
            var prog = new StringBuilder();
            var pattern = new StringBuilder();
            const string PrgStr = "EngineeringPrg";
            pattern.AppendFormat(
                CultureInfo.InvariantCulture,
                "{0}\nPROGRAM {1}\r\nVAR",
                CodeBase.Customization.Oem.GetString("EngineeringPrgComment"),
                PrgStr);
            var bindings = da.LoadDevices(projectHandle, false, true);
            int maxArrayDimensions = 0;
            foreach (var deviceBinding in bindings)
            {
                var binding = deviceBinding as CpuEngineeringBinding;
                if (binding != null)
                {
                    if (!da.Verifier(binding, false))
                    {
                        // Slope is (EngMax - EngMin) / (InputMax - InputMin); for input 4..20
                        // scaled to 0..100 this gives "LINE1_MF : REAL := (REAL#100 - REAL#0) /
                        // REAL#16;". The span is computed here and written as a number. Index
                        // names the constants, so two bindings with the same Index declare the
                        // same names.
                        pattern.AppendFormat(
                            CultureInfo.InvariantCulture,
                            "\r\n\tLINE{0}_MF : REAL := (REAL#{1} - REAL#{2}) / REAL#{3};",
                            binding.Index,
                            binding.EngMax,
                            binding.EngMin,
                            (binding.InputMax - binding.InputMin));
                        // Offset is -(InputMin * (EngMax - EngMin)) / span + EngMin, so InputMin
                        // maps to EngMin: with the same example AF = -(4 * 100) / 16 + 0 = -25,
                        // and input 20 gives 20 * 6.25 - 25 = 100.
                        pattern.AppendFormat(
                            CultureInfo.InvariantCulture,
                            "\r\n\tLINE{0}_AF : REAL := - (REAL#{1} * (REAL#{2} - REAL#{3})) / REAL#{4} + REAL#{3};",
                            binding.Index,
                            binding.InputMin,
                            binding.EngMax,
                            binding.EngMin,
                            (binding.InputMax - binding.InputMin));
                        // Here both the dimension count and the loop bounds come from the
                        // engineering array, and the input is offset from it per dimension.
                        int numberOfDimensions = binding.EngArrayDimensions.Count;
                        if (numberOfDimensions > maxArrayDimensions)
                        {
                            maxArrayDimensions = numberOfDimensions;
                        }

                        switch (numberOfDimensions)
                        {
                            case 0:
                                // Scalar case: Index 1, Engineering E, Input X gives "E := X *
                                // LINE1_MF + LINE1_AF;".
                                prog.AppendFormat(
                                    CultureInfo.InvariantCulture,
                                    "{0} := {1} * LINE{2}_MF + LINE{2}_AF;\r\n",
                                    binding.Engineering,
                                    binding.Input,
                                    binding.Index);
                                break;
                            case 1:
                                // Offsets come from parsing each lower border's ToString() as
                                // Int64, so a border that does not print as a plain integer makes
                                // Int64.Parse throw a FormatException; engineering [1..8] with
                                // input [0..7] gives "E[I] := X[I + -1] * LINE1_MF + LINE1_AF;".
                                prog.AppendFormat(
                                    CultureInfo.InvariantCulture,
                                    "FOR I := {0} TO {1} DO\r\n\t{2}[I] := {3}[I + {4}] * LINE{5}_MF + LINE{5}_AF;\r\nEND_FOR;\r\n",
                                    binding.EngArrayDimensions[0].LowerBorder,
                                    binding.EngArrayDimensions[0].UpperBorder,
                                    binding.Engineering,
                                    binding.Input,
                                    (Int64.Parse(((PELTELOR.ElreVia.Core.LanguageModel.IExprement)binding.InputArrayDimensions[0].LowerBorder).ToString(), CultureInfo.InvariantCulture)
                                     - Int64.Parse(((PELTELOR.ElreVia.Core.LanguageModel.IExprement)binding.EngArrayDimensions[0].LowerBorder).ToString(), CultureInfo.InvariantCulture)),
                                    binding.Index);
                                break;
                            case 2:
                                // Two nested loops with offsets per dimension, closed inside the
                                // same format string, so the text is complete even without a
                                // setpoint step.
                                prog.AppendFormat(
                                    CultureInfo.InvariantCulture,
                                    "FOR I := {0} TO {1} DO\r\n"
                                    + "\tFOR J := {2} TO {3} DO\r\n"
                                    + "\t\t{4}[I, J] := {5}[I + {6}, J + {7}] * LINE{8}_MF + LINE{8}_AF;\r\n"
                                    + "\tEND_FOR;\r\n"
                                    + "END_FOR;\r\n",
                                    binding.EngArrayDimensions[0].LowerBorder,
                                    binding.EngArrayDimensions[0].UpperBorder,
                                    binding.EngArrayDimensions[1].LowerBorder,
                                    binding.EngArrayDimensions[1].UpperBorder,
                                    binding.Engineering,
                                    binding.Input,
                                    (Int64.Parse(((PELTELOR.ElreVia.Core.LanguageModel.IExprement)binding.InputArrayDimensions[0].LowerBorder).ToString(), CultureInfo.InvariantCulture)
                                     - Int64.Parse(((PELTELOR.ElreVia.Core.LanguageModel.IExprement)binding.EngArrayDimensions[0].LowerBorder).ToString(), CultureInfo.InvariantCulture)),
                                    (Int64.Parse(((PELTELOR.ElreVia.Core.LanguageModel.IExprement)binding.InputArrayDimensions[1].LowerBorder).ToString(), CultureInfo.InvariantCulture)
                                     - Int64.Parse(((PELTELOR.ElreVia.Core.LanguageModel.IExprement)binding.EngArrayDimensions[1].LowerBorder).ToString(), CultureInfo.InvariantCulture)),
                                     binding.Index);
                                break;
                            case 3:
                                // Three nested loops with offsets for I, J and K; the binding
                                // Index fills both constant names through {11}.
                                prog.AppendFormat(
                                    CultureInfo.InvariantCulture,
                                    "FOR I := {0} TO {1} DO\r\n"
                                    + "\tFOR J := {2} TO {3} DO\r\n"
                                    + "\t\tFOR K := {4} TO {5} DO\r\n"
                                    + "\t\t\t{6}[I, J, K] := {7}[I + {8}, J + {9}, K + {10}] * LINE{11}_MF + LINE{11}_AF;\r\n"
                                    + "\t\tEND_FOR;\r\n"
                                    + "\tEND_FOR;\r\nEND_FOR;\r\n",
                                    binding.EngArrayDimensions[0].LowerBorder,
                                    binding.EngArrayDimensions[0].UpperBorder,
                                    binding.EngArrayDimensions[1].LowerBorder,
                                    binding.EngArrayDimensions[1].UpperBorder,
                                    binding.EngArrayDimensions[2].LowerBorder,
                                    binding.EngArrayDimensions[2].UpperBorder,
                                    binding.Engineering,
                                    binding.Input,
                                    (Int64.Parse(((PELTELOR.ElreVia.Core.LanguageModel.IExprement)binding.InputArrayDimensions[0].LowerBorder).ToString(), CultureInfo.InvariantCulture)
                                     - Int64.Parse(((PELTELOR.ElreVia.Core.LanguageModel.IExprement)binding.EngArrayDimensions[0].LowerBorder).ToString(), CultureInfo.InvariantCulture)),
                                    (Int64.Parse(((PELTELOR.ElreVia.Core.LanguageModel.IExprement)binding.InputArrayDimensions[1].LowerBorder).ToString(), CultureInfo.InvariantCulture)
                                     - Int64.Parse(((PELTELOR.ElreVia.Core.LanguageModel.IExprement)binding.EngArrayDimensions[1].LowerBorder).ToString(), CultureInfo.InvariantCulture)),
                                    (Int64.Parse(((PELTELOR.ElreVia.Core.LanguageModel.IExprement)binding.InputArrayDimensions[2].LowerBorder).ToString(), CultureInfo.InvariantCulture)
                                     - Int64.Parse(((PELTELOR.ElreVia.Core.LanguageModel.IExprement)binding.EngArrayDimensions[2].LowerBorder).ToString(), CultureInfo.InvariantCulture)),
                                    binding.Index);
                                break;
                        }
                    }
                }
            }

            // The counters follow the LINE constants, so the VAR block lists every binding's MF
            // and AF first and then I, J and K up to the deepest engineering array.
            switch (maxArrayDimensions)
            {
                case 1:
                    pattern.Append("\r\n\tI : INT;");
                    break;
                case 2:
                    pattern.Append("\r\n\tI : INT;\r\n\tJ : INT;");
                    break;
                case 3:
                    pattern.Append("\r\n\tI : INT;\r\n\tJ : INT;\r\n\tK : INT;");
                    break;
            }

            pattern.Append("\r\nEND_VAR");

            // The same find-or-create, suspend, overwrite, save and resume sequence as for
            // AlarmPrg, applied to EngineeringPrg.
            var pouGuid = GetPouGuid(projectHandle, PrgStr);
            var preventer = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IPreventObjectModification>();
            preventer.Suspend(pouGuid);
            var pou = SystemInstances.ObjectMgr.GetObjectToModify(projectHandle, pouGuid).Object as IPOUObject2;
            (pou.Interface as ITextVarDeclObject).TextDocument.Text = pattern.ToString();
            (pou.Implementation as ISTImplementationObject).TextDocument.Text = prog.ToString();
            SystemInstances.ObjectMgr.SetObject(pou.MetaObject, true, null);
            preventer.Resume(pouGuid);
        }

        /// <summary>
        /// FirstOrDefault yields Guid.Empty when no object has this name, which leads to creating a
        /// new POU under a fresh GUID with empty extra arguments and returning that GUID.
        /// </summary>
        private static Guid GetPouGuid(int projectHandle, string name)
        {
            var guid = SystemInstances.ObjectMgr.GetAllObjects(projectHandle, name).FirstOrDefault();
            if (guid != System.Guid.Empty)
            {
                return guid;
            }

            guid = System.Guid.NewGuid();
            PouHelper.CreatePou(guid, name, string.Empty, string.Empty);
            return guid;
        }

        /// <summary>
        /// Regenerates both programs in the primary project before each compile, but only when that
        /// project has an active application; the compile arguments are not inspected.
        /// </summary>
        private void OnBeforeCompile(object sender, CompileEventArgs e)
        {
            var projectHandle = SystemInstances.Engine.Projects.PrimaryProject.Handle;
            if (SystemInstances.Engine.Projects.PrimaryProject.ActiveApplication != System.Guid.Empty)
            {
                UpdateAlarms(projectHandle);
                UpdateEngineering(projectHandle);
            }
        }
    }
}
