namespace BriviDor
{
    /// <summary>
    /// Process exit codes returned by commands.
    /// </summary>
    public static class ExitCode
    {
        // Ok.
        public const int Ok = 0;

        // Error: the arguments given in the command line were not correct.
        public const int WrongCommandLineArgumentsError = 1;

        // Unexpected error.
        public const int UnexpectedError = 2;

        public const int InstallPluginFail = 10;

        /// <summary>
        /// No command shown here returns it.
        /// </summary>
        public const int UpdatePluginFail = 20;
    }
}
