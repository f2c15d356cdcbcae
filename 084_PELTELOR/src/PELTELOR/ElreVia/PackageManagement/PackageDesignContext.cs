/*
 * Supplies the package designer with helpers for ids, element factories, new packages, file
 * placement and constraint checks. Most calls go through the static Manager: ids come from its
 * current package, and item folders come from its designer view presenter. CheckDirectory is the
 * central routine. It works out where a file chosen for a design item belongs inside the package
 * working tree, then moves it, copies it or only names it, depending on the option.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.DeviceObject;
using System.Globalization;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PackageManagement
{
    class PackageDesignContext : IPackageDesignContext
    {
        public PackageDesignContext()
        {

        }

        #region IPackageDesignContext Members

        /// <summary>
        /// Component ids and target directory definition ids share one numbering, so the next id is
        /// one past the largest value in both lists. For example, components 3 and 7 plus directory
        /// 5 give 8, and two empty lists give 0.
        /// </summary>
        public int GetUniqueId()
        {
            List<int> list =  Manager.Package.GetComponentIdList();
            list.AddRange(Manager.Package.GetTargetDirectoryDefinitionIds());
            if (list.Count == 0)
                return 0;
            return list.Max() + 1;
        }


        /// <summary>
        /// Scans the executing assembly and creates an instance, through Activator.CreateInstance,
        /// of every type whose interfaces include IElementFactory. Each such type therefore needs a
        /// public parameterless constructor.
        /// </summary>
        public List<IElementFactory> CreateFactories()
        {
            List<IElementFactory> listResult = new List<IElementFactory>();
            Assembly assembly = Assembly.GetExecutingAssembly();
            var types = (from p in assembly.GetTypes()
                         where p.GetInterfaces().Contains(typeof(IElementFactory))
                         select p);
            foreach (Type t in types)
                listResult.Add((IElementFactory)Activator.CreateInstance(t));
            return listResult;
        }

        /// <summary>
        /// The package id and the working directory are keyed by two separate new GUIDs.
        /// </summary>
        public IPackage3 CreateNewPackage()
        {
            Package package = new Package();
            package.Id = Guid.NewGuid();
            package.BaseDirectory = APEnvironment.PackageEngine.CreatePackageWizardWorkingDir(Guid.NewGuid());
            return package;
        }

        /// <summary>
        /// Computes where the file belongs under the item's folder and returns that path. For
        /// example, item folder D:\Pkg\Help, an online help item with culture de-DE and file
        /// C:\x\a.chm give D:\Pkg\Help\de-DE\a.chm. A null or empty filename is returned as it is,
        /// and nothing is moved when source and target already match.
        /// </summary>
        public string CheckDirectory(object instance, string filename, PackageDesignerFileOptions option)
        {
            string filenameTarget = null; //file name is null at first implementation, it will not change this varible now 
            if (string.IsNullOrEmpty(filename)) 
                return filename;
            DirectoryInfo dirInfo = null;
            string fullPath = Manager.PackageDesignerViewPresenter.GetItemPath(instance); ;
            dirInfo = System.IO.Directory.CreateDirectory(fullPath);
            CultureInfo culture = null;
            if (instance is IOnlineHelpFileItem)
            {
                culture = ((IOnlineHelpFileItem)instance).Culture;
                if (culture != null)
                {
                    fullPath = Path.Combine(dirInfo.FullName, culture.Name);
                    if (!Directory.Exists(fullPath))
                    {
                        dirInfo = Directory.CreateDirectory(fullPath);
                    }
                }
            }
            // Visualization style sources that are not .zip archives keep their parent folder name
            // as an extra level, so C:\s\Blue\style.xml goes to the item folder plus
            // Blue\style.xml. That folder is not created here; the CopyFile branch creates it
            // before copying.
            if (instance is IVisualizationStyleItem && !filename.EndsWith(".zip"))
            {
                fullPath = Path.Combine(fullPath, new FileInfo(filename).Directory.Name);

            }
            if (string.IsNullOrEmpty(filenameTarget))
                filenameTarget = Path.Combine(fullPath, Path.GetFileName(filename));
            if (filenameTarget != filename)
            {
                // A folder source is copied as a whole, whatever the option.
                if(DirectoryOperation.IsDirectory(filename))
                {
                    DirectoryOperation.CopyFolder(filename, filenameTarget);
                }
                else
                {
                    // NoMove leaves both files untouched and only reports the target path.
                    if (option == PackageDesignerFileOptions.NoMove)
                        return filenameTarget;
                    // Any existing target is removed first, so the moved or copied file replaces
                    // it.
                    DirectoryOperation.DeleteFileSync(filenameTarget);
                    if (option == PackageDesignerFileOptions.MoveFile)
                    {
                        PELTELOR.ElreVia.Utilities.AuthFile.Move(filename, filenameTarget);
                        // After a move, the folder the source file came from is deleted if nothing
                        // is left in it.
                        this.DeleteDirectoryIfEmpty(filename); 
                    }
                    else if (option == PackageDesignerFileOptions.CopyFile)
                    {
                        FileInfo file = new FileInfo(filenameTarget);
                        if (DirectoryOperation.CheckDirectoryExistsAndCreate(file.Directory))
                            DirectoryOperation.FileCopy(filename, filenameTarget);
                    }
                }
            }
            return filenameTarget;
        }
        /// <summary>
        ///  delete the empty directory which parent all the containing files have been moved
        /// </summary>
        private void DeleteDirectoryIfEmpty(string filename)
        {
            DirectoryInfo dir = new DirectoryInfo(filename);
            if (dir.Parent.GetFiles().Count() == 0 && dir.Parent.GetDirectories().Count() == 0)
            {
                DirectoryOperation.DeleteDirectorySync(dir.Parent.FullName);
            }
        }
        /// <summary>
        /// Like the MoveFile branch of CheckDirectory, clears the target first so the moved file
        /// replaces it.
        /// </summary>
        public void MoveFile(string source, string target)
        {
            DirectoryOperation.DeleteFileSync(target);
             PELTELOR.ElreVia.Utilities.AuthFile.Move(source, target);
            
        }
        /// <summary>
        /// Validation is handed to a Constraints object built over the designer tree;
        /// bShowValidMessage is passed through unchanged.
        /// </summary>
        public bool CheckContraints(bool bShowValidMessage, TreeView packageTree)
        {
            Constraints constraints = new Constraints(packageTree);
            return constraints.CheckContraints(bShowValidMessage);
        }
        #endregion

    }
}
