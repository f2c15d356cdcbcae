using System;
using System.Diagnostics;
using System.IO;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CoreInstallerSupport
{
	class Program
	{
		/// <summary>
		/// Exit code is 1 on a wrong argument count, a false result or an exception. Otherwise Main
		/// returns normally, so the exit code is 0.
		/// </summary>
		static void Main(string[] args)
		{
			{
				if (args.Length == 1 && args[0] == "-getAppDomainManagerAssembly")
				{   // Print managed assembly, which contains the CLR host, to standard output and exit. The client application gets the value e.g. through the COR_APPDOMAIN_MANAGER_ASSEMBLY environment variable.
					Console.Out.Write(typeof(InstallerAppDomainManager).Assembly.FullName);
					return;
				}
			
				if (args.Length == 1 && args[0] == "-getAppDomainManagerType")
				{   // Print managed type, which contains the CLR host, to standard output and exit. The client application gets the value e.g. through the COR_APPDOMAIN_MANAGER_TYPE environment variable.
					Console.Out.Write(typeof(InstallerAppDomainManager).FullName);
					return;
				}
			}

			// Four positional arguments are required. At most two options may follow them.
			if (args.Length < 4 || args.Length > 6)
			{
				Console.Error.WriteLine("Wrong number of arguments.");
				Environment.Exit(1);
			}
			
			string assemblyPath = args[0];
			string updateDirectory = args[1];
			string expectedPackageIdAttrValue = args[2];
			string outputFile = args[3];
			string[] gacAssemblyPaths = null;
			bool disableReferenceChecks = false;
			
			for (int i = 4; i < args.Length; i++)
			{
				// Only the first --gacAssemblyPath is used. A repeat, a repeated
				// --disableReferenceChecks or an unknown option is reported but does not stop the
				// run.
				if (gacAssemblyPaths == null && args[i].StartsWith("--gacAssemblyPath="))
				{
					// For example "--gacAssemblyPath=a.dll;b.dll" gives two paths. An empty value
					// gives one empty entry.
					gacAssemblyPaths = args[i].Substring("--gacAssemblyPath=".Length).Split(';');
				}
				else if (!disableReferenceChecks && args[i].Equals("--disableReferenceChecks"))
				{
					disableReferenceChecks = true;
				}
				else
				{
					Console.Error.WriteLine("Invalid option '{0}'", args[i]);
				}
			}

			InstallerAppDomainManager script;
			
			// Run in a separate domain.
			AppDomain domain = AppDomain.CreateDomain("Installer AppDomain");
			script = domain.DomainManager as InstallerAppDomainManager;
			// A runtime that sets up no domain manager (Mono) leaves it to be created in the domain.
			if (script == null)
				script = (InstallerAppDomainManager)domain.CreateInstanceAndUnwrap(typeof(InstallerAppDomainManager).Assembly.FullName, typeof(InstallerAppDomainManager).FullName);
			
			Debug.Assert(script != null);
			
			try
			{
				if (!script.DumpPlugInInfo(assemblyPath, updateDirectory, expectedPackageIdAttrValue, outputFile, gacAssemblyPaths, disableReferenceChecks))
					Environment.Exit(1);
			}
			catch (Exception ex)
			{
				// An existing output file is kept unchanged, so the error text never overwrites
				// partial output.
				if (!File.Exists(outputFile))	// If the output file was created before the exception happened nothing is written.
				{
					using (StreamWriter writer = new StreamWriter(outputFile))
					{
						writer.WriteLine(ex.Message);
					}
				}
				
				Environment.Exit(1);
			}
		}
	}
}
