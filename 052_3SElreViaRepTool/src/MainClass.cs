/*
 * Enables shadow copying for the current domain, then returns the RepTool result as the process
 * exit code.
 */
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.RepTool
{
	public static class MainClass
	{
		[STAThread]
		private static int Main(string[] args)
		{
		    AppDomain.CurrentDomain.SetShadowCopyFiles();
		    return RepTool.RunRepTool();
		}
	}
}
