/*
 * A command-line tool that deletes two plug-in cache files under a root folder given as its single
 * argument. Main checks the argument, resolves the folder to the real path the system reports for
 * it, and exits with 1 if that folder does not exist. It then calls DeletePluginCache, whose
 * result becomes the process exit code.
 */
using System;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.Core.Components;
using Microsoft.Win32.SafeHandles;

namespace PELTELOR.ElreVia.DeletePlugInCache
{
    class Program
    {
        /// <summary>
        /// Delegate shape for the kernel32 GetFinalPathNameByHandleA export. It is bound at run
        /// time in GetNonVirtualizedFolderName instead of through DllImport.
        /// </summary>
        private delegate int GetFinalPathNameByHandle(SafeFileHandle hFile, StringBuilder lpszFilePath, int cchFilePath, int dwFlags);
        
        [DllImport("kernel32.dll")]
        private static extern IntPtr LoadLibrary(string lpFileName);
        
        [DllImport("kernel32.dll")]
        private static extern bool FreeLibrary(IntPtr hModule);
        
        [DllImport("kernel32.dll")]
        private static extern IntPtr GetProcAddress(IntPtr hModule, string lpProcName);
        
        static int Main(string[] args)
        {
            AppDomain.CurrentDomain.SetShadowCopyFiles();

            Console.WriteLine("DeletePlugInCache");
            Console.WriteLine("Copyright © 1994-2015 by Example Vendor. All rights reserved.");
            Console.WriteLine();
            
            // Anything other than exactly one argument prints usage and exits with 1.
            if (args.Length != 1)
            {
                Console.WriteLine("ERROR:");
                Console.WriteLine("Invalid command line specification.");
                Console.WriteLine();
                Console.WriteLine("USAGE:");
                Console.WriteLine("DeletePlugInCache <root-folder>");
                Console.WriteLine("   <root-folder>   The absolute path to the Automation Platform root folder.");
                Console.WriteLine();
                return 1;
            }

            string stFolder = args[0];
            // Resolving first is harmless for a missing folder, because
            // GetNonVirtualizedFolderName hands back a nonexistent path unchanged, so the
            // existence check below still reports it.
            stFolder = GetNonVirtualizedFolderName(stFolder);
            
            if (!Directory.Exists(stFolder))
            {
                Console.WriteLine("ERROR:");
                Console.WriteLine("The specified root folder does not exist.");
                Console.WriteLine();
                return 1;
            }

            bool bError = false;
            
            return DeletePluginCache(stFolder, ref bError);
        }
        
        /// <summary>
        /// Each file is tried in its own try block, so a failure on the first does not skip the
        /// second. Returns 1 if either attempt threw, otherwise 0, even when neither file existed.
        /// </summary>
        private static int DeletePluginCache(string stRootFolder, ref bool bError)
        {
            try
            {
                string stCacheFileName = ComponentManager.CalculatePlugInCacheFile(stRootFolder, false);
                
                Console.WriteLine("Trying to delete {0}", stCacheFileName);
                if (File.Exists(stCacheFileName))
                {
                    File.Delete(stCacheFileName);
                    Console.WriteLine("Deleted.");
                }
                else
                {
                    Console.WriteLine("Does not exist.");
                }
                Console.WriteLine();
            }
            catch (Exception ex)
            {
                Console.WriteLine("ERROR:");
                Console.WriteLine(ex.Message);
                Console.WriteLine();
                bError = true;
            }

            try
            {
                // For a root of C:\AP this gives C:\AP\PlugIns\plugin.cache.
                string stCacheFileName = Path.Combine(Path.Combine(stRootFolder, "PlugIns"), "plugin.cache");
                
                Console.WriteLine("Trying to delete {0}", stCacheFileName);
                if (File.Exists(stCacheFileName))
                {
                    File.Delete(stCacheFileName);
                    Console.WriteLine("Deleted.");
                }
                else
                {
                    Console.WriteLine("Does not exist.");
                }
                Console.WriteLine();
            }
            catch (Exception ex)
            {
                Console.WriteLine("ERROR:");
                Console.WriteLine(ex.Message);
                Console.WriteLine();
                bError = true;
            }

            return bError ? 1 : 0;
        }

        /// <summary>
        /// Finds where the folder really resolves by creating a probe file in it and asking the
        /// system for that file's final path. If the function is unavailable or the folder cannot
        /// be written, the input is returned as is; other exceptions propagate to the caller.
        /// </summary>
        private static string GetNonVirtualizedFolderName(string stFolder)
        {
            if (!Directory.Exists(stFolder))
                return stFolder;

            IntPtr hDll_kernel32 = LoadLibrary("kernel32.dll");
            if (hDll_kernel32 == IntPtr.Zero)
                return stFolder;

            try
            {
                // A zero address means the export was not found, so the caller keeps its own path.
                IntPtr hProc = GetProcAddress(hDll_kernel32, "GetFinalPathNameByHandleA");
                if (hProc == IntPtr.Zero)
                    return stFolder;

                GetFinalPathNameByHandle GetFinalPathNameByHandle = Marshal.GetDelegateForFunctionPointer(hProc, typeof(GetFinalPathNameByHandle)) as GetFinalPathNameByHandle;
                if (GetFinalPathNameByHandle == null)
                    return stFolder;

                // A fresh GUID name keeps the probe from colliding with an existing file.
                string stFile = Path.Combine(stFolder, Guid.NewGuid().ToString());
                try
                {
                    StringBuilder sbResult = new StringBuilder(1024);
                    using (FileStream file = File.Create(stFile))
                    {
                        // Flags 0 request a normalized path with a drive letter, prefixed with
                        // \\?\ or \\?\UNC\.
                        GetFinalPathNameByHandle(file.SafeFileHandle, sbResult, 1024, 0);
                    }
                    string stResult = Path.GetDirectoryName(sbResult.ToString());
                    // Strips the long-path prefix after taking the directory part:
                    // \\?\C:\AP\<guid> gives C:\AP, and \\?\UNC\srv\share\AP\<guid> gives
                    // \\srv\share\AP.
                    if (stResult.StartsWith(@"\\?\UNC\"))
                        stResult = @"\\" + stResult.Substring(@"\\?\UNC\".Length);
                    else if (stResult.StartsWith(@"\\?\"))
                        stResult = stResult.Substring(@"\\?\".Length);
                    return stResult;
                }
                catch (UnauthorizedAccessException)
                {
                    return stFolder;
                }
                finally
                {
                    // Runs on every exit from the try, including the early returns, so the probe
                    // file is removed.
                    File.Delete(stFile);
                }
            }
            finally
            {
                // Balances the LoadLibrary call on every path past the null-handle check.
                FreeLibrary(hDll_kernel32);
            }
        }
    }
}
