using BriviDor.Commands;
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace BriviDor
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            // Recurses through InnerException so the whole chain is printed, outermost exception
            // first.
            void PrintException(Exception df)
            {
                Console.Error.WriteLine(df.Message);
                Console.Error.WriteLine(df.GetType().FullName);
                Console.Error.WriteLine(df.StackTrace);
                Console.Error.WriteLine();

                if (df.InnerException != null)
                {
                    PrintException(df.InnerException);
                }
            }

            PrintHead();

            int exitCode = 0x00000000;

            try
            {
                var commandLine = CommandLine.Parse(args);
                var command = CommandFactory.Create(commandLine.Name);
                exitCode = command.Execute(commandLine);
            }
            catch (WrongCommandLineArgumentsException ex)
            {
                Console.Error.WriteLine("COMMAND LINE ERROR:");
                Console.Error.WriteLine(ex.Message);
                Console.WriteLine();
                Console.WriteLine("Arguments:");

                foreach (var t_arg in args)
                {
                    Console.WriteLine("    {0}", t_arg);
                }

                exitCode = 0x00000001;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("UNEXPECTED ERROR:");
                PrintException(ex);
                exitCode = 0x00000002;
            }

            Console.WriteLine();
            // Environment.Exit hands the code to the calling process or script, which can use it
            // to tell success from failure.
            Environment.Exit(exitCode);
        }

        private static void PrintHead()
        {
            var assy = Assembly.GetExecutingAssembly();
            Console.WriteLine(assy.GetAttribute<AssemblyTitleAttribute>().Title);
            Console.WriteLine(assy.GetAttribute<AssemblyDescriptionAttribute>().Description);
            Console.WriteLine(assy.GetAttribute<AssemblyCopyrightAttribute>().Copyright);
            Console.WriteLine();
        }
    }
}
