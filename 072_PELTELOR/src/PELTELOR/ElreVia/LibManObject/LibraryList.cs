/*
 * Persistable ArrayList of library objects, tagged with a type GUID and storage version, adding
 * typed access, a deep copy and a way to hand one project converter to every library it holds. The
 * typed Add and Insert only narrow the parameter type, while inherited object-typed members still
 * accept any item. Library, Libraries, Clone and ProjectConverter all assume every element is a
 * library object.
 */
using System;
using System.Collections;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.LibManObject
{
	[TypeGuid("{072E50AF-DEB7-4f75-8459-531A685203C1}")]
	[StorageVersion("3.3.0.0")]
	public class LibraryList : ArrayList, ICloneable
    {
        
        #region Overrides
        public int Add(ILibraryObject library)
        {
            return base.Add(library);
        }

        public void Insert(int nIndex, ILibraryObject library)
        {
            base.Insert(nIndex, library);
        }

        public override void RemoveAt(int iIndex)
        {
            base.RemoveAt(iIndex);
        }

        public ILibraryObject Library(int nIndex)
        {
            return (ILibraryObject)this[nIndex];
        }

        public ILibraryObject[] Libraries
        {
            get
            {
                // Each read builds a new array snapshot, so changing the returned array does not
                // change the list.
                ILibraryObject[] libraries = new ILibraryObject[this.Count];
                this.CopyTo(libraries, 0);
                return libraries;
            }
        }
        #endregion

        #region ICloneable Members

        /// <summary>
        /// Deep copy: each element is cloned through GenericObject.Clone, which returns object, so
        /// the copy is filled through ArrayList.Add rather than the typed Add.
        /// </summary>
        public override object Clone()
        {
            LibraryList copy = new LibraryList();
            for (int i = 0; i < this.Count; i++)
            {
                ((ArrayList)copy).Add(((GenericObject)this[i]).Clone());
            }
            return copy;
        }

        #endregion

        #region Project converter

        /// <summary>
        /// Write-only. It assigns the same converter to each library present at the time of the
        /// call; libraries added later are not updated.
        /// </summary>
        public IProjectConverter ProjectConverter
        {
            set
            {
                for (int i = 0; i < this.Count; i++)
                {
                    (this[i] as ILibraryObject).ProjectConverter = value;
                }
            }
        }
        #endregion
    }	
}
