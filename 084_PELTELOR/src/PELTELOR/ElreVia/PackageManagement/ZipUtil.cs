/*
 * Packs a folder tree into a zip archive and unpacks an archive into a folder, using the library's
 * ZipOutputStream and ZipFile types. The public ZipDirectory opens the output stream, adds the
 * top-level files itself and hands each subfolder to the private recursive overload. Every file
 * entry is written by ZipFile, which reads the whole file into memory and sets size, timestamp and
 * CRC before writing. Entry names are made by cutting the static basePath off each full path, so
 * that field must be set before the recursion starts. Unzip reverses the process and refuses
 * entries that resolve outside the target folder.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections;
using PELTELOR.ElreVia.Compression.Zip;
using PELTELOR.ElreVia.Compression.Checksums;
using PELTELOR.ElreVia.Utilities;
using System.IO;

namespace PELTELOR.ElreVia.PackageManagement
{
	public static class ZipUtil
	{

		/// <summary>
		/// Compresses the2 files.
		/// </summary>
		/// <param name="SourcePath">Compressing the source file to the destination file.</param>
		/// <param name="targetFile">The AIM.</param>
		/// <returns>true if succeed to compress,otherwise false.	</returns>
		public static bool ZipDirectory(string SourcePath, string targetFile, bool overwriteexisting)
		{
            // Stored before the trailing backslash is added below, and the recursive overload
            // strips exactly this text from every nested path. For example, C:\src\ and the file
            // C:\src\a\b.txt give the entry a\b.txt.
            basePath = SourcePath;
			bool bResult = false;
            ZipOutputStream s = null;
			try
			{
				SourcePath = SourcePath.EndsWith(@"\") ? SourcePath : SourcePath + @"\"; 
				// If the source folder is missing, the call returns false without creating the
				// archive.
				bResult = Directory.Exists(SourcePath);
				if (bResult)
				{
                    // An existing target is deleted only when overwriting is allowed; otherwise
                    // the exception thrown below is caught and the call returns false.
                    if (overwriteexisting && AuthFile.Exists(targetFile))
                    {
                        DirectoryOperation.DeleteFileSync(targetFile);
                    }
                    else if (!overwriteexisting && AuthFile.Exists(targetFile))
                    {
                        throw new Exception("File exists.");
                    }


                    int compressionLevel = 6;
                    Crc32 oCRC = new Crc32();
					s = new ZipOutputStream(AuthFile.Create(targetFile));

                    s.SetLevel(compressionLevel);

                    string[] appFiles = Directory.GetFiles(SourcePath); 
					foreach(string file in appFiles)
					{
						FileInfo fileInfo = new FileInfo(file);  
						// Top-level files are stored under their bare name at the root of the
						// archive.
						ZipFile(s,SourcePath + fileInfo.Name,fileInfo.Name); 
					}

                    string[] directories = Directory.GetDirectories(SourcePath);
                    foreach (string dir in directories)
                    {
                        DirectoryInfo dirInfo = new DirectoryInfo(dir);
                        string name = dir.Substring(basePath.Length);
                        
                        // A failing subfolder sets the result to false, but the loop goes on with
                        // the remaining folders.
                        if(!ZipDirectory(s, dir, name))
                            bResult = false;
                    }
				}
			}
			catch
			{
				// Every exception, including the 'File exists.' one, becomes a false result.
				bResult = false;
			}
			finally
			{
				if (s != null)
				{
					// The stream is finished and closed in every case, including after a failure
					// partway through.
					s.Finish();
					s.Close();
				}
			}
			return bResult;
		}

        /// <summary>
        /// Adds one folder's files and subfolders to an open stream, naming each entry relative to
        /// basePath. Returns true when the folder does not exist, and false only when an exception
        /// occurs here or in a nested folder.
        /// </summary>
        private static bool ZipDirectory(ZipOutputStream stream, string SourcePath, string entryName)
        {
            bool bResult = false;
            try
            {
                SourcePath = SourcePath.EndsWith(@"\") ? SourcePath : SourcePath + @"\"; 
                bResult = true;
                // Files and subfolders are counted together so that an empty folder can be
                // detected.
                int count = 0;
                if (Directory.Exists(SourcePath))
                {
                    string[] files = Directory.GetFiles(SourcePath);
                    foreach (string file in files)
                    {
                        count++;
                        FileInfo fileInfo = new FileInfo(file);
                        string name = file.Substring(basePath.Length);
                        ZipFile(stream, file, name);
                    }

                    string[] directories = Directory.GetDirectories(SourcePath);
                    foreach (string dir in directories)
                    {
                        count++;
                        DirectoryInfo dirInfo = new DirectoryInfo(dir);
                        string name = dir.Substring(basePath.Length);
                        
                        if(!ZipDirectory(stream, dir, name))
                            bResult = false;
                    }
                    // An empty folder gets its own entry named with a trailing slash, such as
                    // a\empty/, so it still appears in the archive.
                    if (count ==0)
                    {
                        ZipEntry entry = new ZipEntry(entryName + "/");
                        // setup correct encoding
                        if (NeedsUnicode(entry.Name))
                        {
                            // set bit 11 (selects Language encoding form to UTF-8)
                            // specification: see APPNOTE.TXT Appendix D (version 5.2)
                            entry.BitFlags |= GeneralBitFlags.UnicodeText;
                        }
                        stream.PutNextEntry(entry);
                    }
                        

                }
            }
            catch
            {
                bResult = false;
            }
            return bResult;
        
        }

        /// <summary>
        /// Writes one file as an entry named entryName. The whole file is read into a single buffer
        /// so that its CRC and size can be set on the entry before PutNextEntry. The file is closed
        /// even when writing fails, and exceptions pass on to the caller.
        /// </summary>
        private static void ZipFile(ZipOutputStream stream, string fileName, string entryName)
        {
            Crc32 oCRC = new Crc32();
            AuthFileStream fs = null;
            try
            {
                fs = AuthFile.OpenRead(fileName);

                byte[] buffer = new byte[fs.Length];
                fs.Read(buffer, 0, buffer.Length);

                ZipEntry oZipEntry = new ZipEntry(entryName);

                // setup correct encoding
                if (NeedsUnicode(oZipEntry.Name))
                {
                    // set bit 11 (selects Language encoding form to UTF-8)
                    // specification: see APPNOTE.TXT Appendix D (version 5.2)
                    oZipEntry.BitFlags |= GeneralBitFlags.UnicodeText;
                }

                oZipEntry.DateTime = File.GetLastWriteTime(fileName);// Get the last changeTime of the fileSystemInfo

                oZipEntry.Size = fs.Length;


                oCRC.Reset();
                oCRC.Update(buffer);
                oZipEntry.Crc = oCRC.Value;

                stream.PutNextEntry(oZipEntry);

                stream.Write(buffer, 0, buffer.Length);
            }
            finally
            {
                if (fs != null)
                    fs.Close();
            }
        }

		/// <summary>
		/// extract a file format as zip.
		/// </summary>
		/// <param name="sourceFile">the file to be extracted</param>
		/// <param name="targetDir">the directory which the zip file will be extracted to </param>
		internal static void Unzip(string sourceFile, string targetDir)
		{
            // Entries are copied through a 64 KiB buffer that is reused for every file.
            byte[] buffer = new byte[65536];
			if (!Directory.Exists(targetDir))
			{
				Directory.CreateDirectory(targetDir);
			}
			AuthFileStream fs = null;
			try
			{
				fs = AuthFile.Open(sourceFile, FileMode.Open);
                // The full target path, with a trailing separator, is the prefix that every
                // extracted path must start with.
                string fullTargetDir = Path.GetFullPath(targetDir);
                if (!fullTargetDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    fullTargetDir += Path.DirectorySeparatorChar;
                PELTELOR.ElreVia.Compression.Zip.ZipFile file = new PELTELOR.ElreVia.Compression.Zip.ZipFile(fs);
                foreach (ZipEntry zipEntryItem in file)
				{
					Stream stream = file.GetInputStream(zipEntryItem);

					string filePath = targetDir + @"\" + zipEntryItem.Name;
					// Removes a space that follows a backslash in the joined path.
					filePath = filePath.Replace(@"\ ", @"\");
					string fullFilePath = Path.GetFullPath(filePath);
					// Rejects any entry whose resolved path falls outside the target folder. The
					// second test lets through an entry that resolves to the target folder itself,
					// such as one named '.'.
					if (!fullFilePath.StartsWith(fullTargetDir, StringComparison.OrdinalIgnoreCase) &&
						!string.Equals(fullFilePath + Path.DirectorySeparatorChar, fullTargetDir, StringComparison.OrdinalIgnoreCase))
					{
						throw new InvalidDataException("Zip entry '" + zipEntryItem.Name + "' lies outside the target directory.");
					}
					string fileDir = Path.GetDirectoryName(filePath);
					// Create the file's directory if it does not exist already
					if (!Directory.Exists(fileDir))
					{
						Directory.CreateDirectory(fileDir); 
					}   
					// Directory entries only get the folder created above; file entries are
					// written to a file made with AuthFile.Create.
					if (zipEntryItem.IsDirectory == false) 
					{
						AuthFileStream writer = null;								
						writer = AuthFile.Create(filePath);
						if (writer != null)
						{   
                            int bufferSize;
							while ((bufferSize = stream.Read(buffer, 0, buffer.Length)) > 0)
							{
								writer.Write(buffer, 0, bufferSize);
							}
							writer.Close();
						}							
					}
				}
			} 
			finally
			{
				if (fs != null)
				{
					fs.Close();
				}
			}

		}

        #region Private Methods

        /// <summary>
        /// Collects every file and subfolder path below b, depth first through an explicit stack,
        /// so folders appear in the result as well as files. A folder that cannot be read is
        /// skipped without notice, together with everything beneath it.
        /// </summary>
        public static List<string> GetFilesRecursive(string b)
        {
            // Store results in the file results list.
            List<string> result = new List<string>();

            // Store a stack of our directories.
            Stack<string> stack = new Stack<string>();

            // Add initial directory.
            stack.Push(b);

            // Continue while there are directories to process
            while (stack.Count > 0)
            {
                // Get top directory
                string dir = stack.Pop();

                try
                {
                    // Add all files at this directory to the result List.
                    result.AddRange(Directory.GetFileSystemEntries(dir, "*.*"));

                    // Add all directories at this directory.
                    foreach (string dn in Directory.GetDirectories(dir))
                    {
                        stack.Push(dn);
                    }
                }
                catch
                {
                    // Could not open the directory
                }
            }

            return result;
        }

        /// <summary>
        /// Any character above 127, meaning outside ASCII, requires the UTF-8 flag on the entry
        /// name; 'a.txt' needs none, while a name with an umlaut does.
        /// </summary>
        private static bool NeedsUnicode(string text)
        {
            string t = text;
            for (int i = 0; i < t.Length; i++)
            {
                if (t[i] > 127)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Root path of the archive currently being built. It is set by the public ZipDirectory and
        /// read by both overloads to derive entry names.
        /// </summary>
        private static string basePath = "";
        #endregion
	}
}
