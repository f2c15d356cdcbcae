using System;
using System.Diagnostics;

namespace PELTELOR.ElreVia.IPMCLI
{
	/// <summary>
	/// Shows on the console what the component manager traces while a plug-in is installed.
	/// </summary>
	internal class CMTraceListener : TraceListener
	{
		public static readonly CMTraceListener SINGLETON = new CMTraceListener();

		public override void Write(string message)
		{
			Console.Write(message);
		}

		public override void WriteLine(string message)
		{
			Console.WriteLine(message);
		}
	}
}
