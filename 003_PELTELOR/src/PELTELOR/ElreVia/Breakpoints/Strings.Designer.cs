namespace PELTELOR.ElreVia.Breakpoints
{
    /// <summary>The texts of the breakpoints part, read from its Strings resources.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Strings
    {
        private static System.Resources.ResourceManager resourceMan;

        private static System.Globalization.CultureInfo resourceCulture;

        internal Strings()
        {
        }

        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new System.Resources.ResourceManager("PELTELOR.ElreVia.Breakpoints.Strings", typeof(Strings).Assembly);
                return resourceMan;
            }
        }

        internal static System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string ActiveInstCnt
        {
            get { return ResourceManager.GetString("ActiveInstCnt", resourceCulture); }
        }

        internal static string BPCond_VarUnknown
        {
            get { return ResourceManager.GetString("BPCond_VarUnknown", resourceCulture); }
        }

        internal static string ConditionNotBoolean
        {
            get { return ResourceManager.GetString("ConditionNotBoolean", resourceCulture); }
        }

        internal static string DataBreakpointHit
        {
            get { return ResourceManager.GetString("DataBreakpointHit", resourceCulture); }
        }

        internal static string DisableBreakpointCommandDescription
        {
            get { return ResourceManager.GetString("DisableBreakpointCommandDescription", resourceCulture); }
        }

        internal static string DisableBreakpointCommandName
        {
            get { return ResourceManager.GetString("DisableBreakpointCommandName", resourceCulture); }
        }

        internal static string EnableBreakpointCommandDescription
        {
            get { return ResourceManager.GetString("EnableBreakpointCommandDescription", resourceCulture); }
        }

        internal static string EnableBreakpointCommandName
        {
            get { return ResourceManager.GetString("EnableBreakpointCommandName", resourceCulture); }
        }

        internal static string ErrorClearBreakpoint
        {
            get { return ResourceManager.GetString("ErrorClearBreakpoint", resourceCulture); }
        }

        internal static string ErrorClearDataBreakpoint
        {
            get { return ResourceManager.GetString("ErrorClearDataBreakpoint", resourceCulture); }
        }

        internal static string ErrorSetDataBreakpoint
        {
            get { return ResourceManager.GetString("ErrorSetDataBreakpoint", resourceCulture); }
        }

        internal static string LOBPLoggingTaskText
        {
            get { return ResourceManager.GetString("LOBPLoggingTaskText", resourceCulture); }
        }

        internal static string LOBPLoggingUnitText
        {
            get { return ResourceManager.GetString("LOBPLoggingUnitText", resourceCulture); }
        }

        internal static string LOBreakpointsTaskText
        {
            get { return ResourceManager.GetString("LOBreakpointsTaskText", resourceCulture); }
        }

        internal static string LOBreakpointsUnitText
        {
            get { return ResourceManager.GetString("LOBreakpointsUnitText", resourceCulture); }
        }

        internal static string LeaveExecutionpointsActive
        {
            get { return ResourceManager.GetString("LeaveExecutionpointsActive", resourceCulture); }
        }

        internal static string NoSourceCodeAvailable
        {
            get { return ResourceManager.GetString("NoSourceCodeAvailable", resourceCulture); }
        }

        internal static string SwitchOffFlowControlPrompt
        {
            get { return ResourceManager.GetString("SwitchOffFlowControlPrompt", resourceCulture); }
        }

        internal static string VariableNotDefined
        {
            get { return ResourceManager.GetString("VariableNotDefined", resourceCulture); }
        }

        internal static string VariableSizeGreaterMaxDataBPSize
        {
            get { return ResourceManager.GetString("VariableSizeGreaterMaxDataBPSize", resourceCulture); }
        }
    }
}
