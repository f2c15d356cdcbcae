using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
	/// <summary>Image pool helper</summary>
	internal static class IPH
	{
		/// <summary>
		/// Creates a new image pool
		/// </summary>
		/// <param name="nProj">Handle to project</param>
		/// <param name="gdApp">Application containing the image pool</param>
		/// <param name="gdFolder">Parent of the new image pool</param>
		/// <param name="stName">Name of the new image pool</param>
		/// <param name="images">Initial pictures</param>
		/// <param name="bEditable">true, if image pool should be edtiable</param>
		/// <returns></returns>
		public static Guid Create(int nProj, Guid gdApp, Guid gdFolder, string stName, IEnumerable<Pair<string, Image>> images, bool bEditable)
		{
			//create an uninitialized instance of the image pool object type
			IImagePoolObject3 ipo = ObjHelper.CreateInstance<IImagePoolObject3>(GUID_IP_OBJ);

			// The pool is added to the folder first and then resolved again for writing, because
			// the images are added to the stored object rather than to the detached instance.
			Guid gdAdded = ObjHelper.AddObjToFolder(nProj, stName, gdFolder, ipo, (gdApp == Guid.Empty), bEditable);

			// add images
			IImagePoolObject3 ipoAdded = OH.ResolveW<IImagePoolObject3>(nProj, gdAdded);
			if (ipoAdded == null)
				throw new Exception("Cannot modify newly created image pool object");

			using (new CommitWrapper(ipoAdded))
			{
				foreach (Pair<string, Image> pImage in images)
				{
					//"save the image as a .bmp file on the disk before adding it to the image pool.
					//There seems to be a bug (untested): if the item id contains a '.',
					//no image is added although this is not documented.";
					//Well, this workaround works:
					string stTempFile = Path.GetTempFileName();
					// The ".bmp" name is a second path next to the empty file that GetTempFileName
					// creates, so both files are deleted afterwards.
					string stFile = stTempFile + ".bmp";
					// Image.Save with only a path writes in the image's raw format, or PNG when it
					// has none, whatever the extension.
					pImage.second.Save(stFile);

					//add a new item to the image pool object by using the file path.
					ipoAdded.AddNewItem(pImage.first, stFile, true, false,AutoUpdateMode.AUTO_UPDATE_MODE_SOURCE);

					//once added, delete the files
					File.Delete(stFile);
					// If AddNewItem throws, the loop stops and both temporary files are left on
					// disk.
					File.Delete(stTempFile);
				}
			}
			
			//return the id (GUID) under which the new object was added.
			return gdAdded;
		}

		#region Imagepool related helpers

		/// <summary>
		/// Loads an image by id and pool name from the project. Converts the image into an icon.
		/// </summary>
		/// <param name="nProjHandle">Handle to the project for which we want to look up the setting</param>
		/// <param name="stImagePool">Image pool name</param>
		/// <param name="stId">Image Id</param>
		/// <param name="stErrorMsg">[out] Contains error message if appropriate (i.e. if icon is null)</param>
		/// <returns>Icon or null on error. See also stErrorMsg.</returns>
		public static Icon LoadIcon(int nProjHandle, string stImagePool, string stId, out string stErrorMsg)
		{
			stErrorMsg = "";
			IMetaObjectStub imagepool = FindByName(nProjHandle, stImagePool);
			if (imagepool == null)
			{
				stErrorMsg = String.Format(Strings.Err_Read_ImagePoolNotFound_1, stImagePool);
				return null;
			}

			//get the image pool from the meta object
			IImagePoolObject ipo = OH.Resolve<IImagePoolObject>(imagepool);
			// The error message from LoadImage passes straight through, so on failure it describes
			// either a missing id or a missing image.
			Image img = LoadImage(ipo, stImagePool, stId, out stErrorMsg);
			if (img != null)
				return GraphicsHelper.IconFromBitmap(BitmapFromImg(img));
			return null;
		}

		/// <summary>
		/// Loads an image from an image pool object by id. Returns an error message in stErrorMsg on
		/// failure.
		/// Prevalent failures are: Image pool object is empty, no matching id in object, no documents for the id.
		/// </summary>
		/// <param name="ipo">Image pool object</param>
		/// <param name="stImagePool">To be used only for error messages</param>
		/// <param name="stId">Id for desired graphics</param>
		/// <param name="stErrorMsg">[out] Error message</param>
		/// <returns>Graphic or null on failure</returns>
		public static Image LoadImage(IImagePoolObject ipo, string stImagePool, string stId, out string stErrorMsg)
		{
			stErrorMsg = "";
			int i;
			// An id without image data is reported as a different error from an id that is absent.
			if (!ipo.ContainsID(stId, out i))
			{
				stErrorMsg = String.Format(Strings.Err_Read_ImageNotFound_2, stId, stImagePool);
				return null;
			}
			
			Image img = ipo.GetImageFromID(stId);
			if (img == null)
			{
				stErrorMsg = String.Format(Strings.Err_Read_ImageMissing_2, stImagePool, stId);
				return null;
			}
			return img;
		}

		/// <summary>
		/// Finds an image pool by its display name w/o path.
		/// </summary>
		/// <param name="nProj">Project handle</param>
		/// <param name="stObjName">Display name w/o path</param>
		/// <returns>Reference or null if not found</returns>
		public static IMetaObjectStub FindByName(int nProj, string stObjName)
		{
			return Fun.Find(Fun.Bind2nd<IMetaObjectStub, string, bool>(NameEq, stObjName), OH.EnumAllTS<IImagePoolObject>(nProj));
		}

		/// <summary>
		/// Like FindByName, but more restrictive: Object must also have the given parent
		/// </summary>
		/// <param name="nProj">Project handle</param>
		/// <param name="gdParent">Required parent of object (can be context for example)</param>
		/// <param name="stObjName">Display name w/o path</param>
		/// <returns>Reference or null if not found</returns>
		public static IMetaObjectStub FindBelowParent(int nProj, Guid gdParent, string stObjName)
		{
			IEnumerable<IMetaObjectStub> eEnum = (gdParent == Guid.Empty) ?
				OH.EnumRoots<IImagePoolObject>(nProj) : OH.EnumChildrenTS<IImagePoolObject>(nProj, gdParent);
			// The first pool in enumeration order with a matching name, ignoring case, is
			// returned.
			return Fun.Find(Fun.Bind2nd<IMetaObjectStub, string, bool>(NameEq, stObjName), eEnum);
		}

		private static Bitmap BitmapFromImg(Image img)
		{
			//already has correct type? then pass through
			if (img is Bitmap)
				return img as Bitmap;

			//convert otherwise
			return new Bitmap(img);
		}

		private static bool NameEq(IMetaObjectStub mos, string stName)
		{
			return GenH.StrEqCI(mos.Name, stName);
		}
		#endregion

		#region Icon scaling

		/// <summary>
		/// Scales a given icon to the new size. Returns original icon if no scaling needed.
		/// ElreVia is a bit funny about icons of size almost right in the visu elem repository
		/// causing them to be resized making them jerky and ugly. This function will take care
		/// to prevent such unnecessary scaling.
		/// </summary>
		/// <param name="ico">Icon to scale</param>
		/// <param name="size">New size</param>
		/// <returns>Scaled icon</returns>
		public static Icon ScaleIcon(Icon ico, int size)
		{
			//no need to scale? then pass
			if (ico.Width == size && ico.Height == size) return ico;
			//get bitmap from icon
			Bitmap bmp = new Bitmap(size,size);
			// The whole icon is stretched into the square, so a non-square icon is distorted.
			using (Graphics gfx = Graphics.FromImage(bmp))
				//draw the bitmap onto the image, at the upper left corner, in the desired size
				gfx.DrawImage(ico.ToBitmap(), new System.Drawing.Rectangle(0, 0, size, size));
			//replace bitmap in icon with new bitmap (requires new icon)
			return GraphicsHelper.IconFromBitmap(bmp);
		}
		#endregion

		/// <summary>
		/// Opens the image pool for editing.
		/// </summary>
		/// <param name="nProj">Project handle</param>
		/// <param name="gdObj">Guid of the object we are referring to (through an external name)</param>
		/// <param name="pId">Pair on pool name and ip id</param>
		/// <returns>true if successful, false otherwise</returns>
		public static bool OpenAt(int nProj, Guid gdObj, Pair<string, string> pId)
		{
			Guid gdApp = Guid.Empty;
			IMetaObjectStub mosDecl = OH.GetStub(nProj, gdObj);
			//find object below the parent of the decl object
			if (OH.HasParent(mosDecl))
				gdApp = OH.GetParent(mosDecl).ObjectGuid;
			IMetaObjectStub moIP = FindBelowParent(nProj, gdApp, pId.first);
			if (moIP == null) return false;
			// A new item with only an id is appended when the id is missing, and then the position
			// is built again.
			long lPos = CreatePos(moIP, pId.second);
			if (lPos == -1)
			{
				//"add the text now"
				AppendRow(moIP, pId.second);
				lPos = CreatePos(moIP, pId.second);
			}

			CmdH.EditObject(moIP, lPos, 0);
			// True is returned after the editor is opened, even if the retry still produced -1.
			return true;
		}

		/// <summary>
		/// Appends a new row to the image pool object.
		/// </summary>
		/// <param name="mosIP">Reference to image pool object</param>
		/// <param name="stId">Id of new entry</param>
		private static void AppendRow(IMetaObjectStub mosIP, string stId)
		{
			IImagePoolObject2 ip = OH.ResolveW<IImagePoolObject2>(mosIP);
			if (ip == null)
				throw new Exception("Cannot modify image pool");
			
			using (new CommitWrapper(ip))
			{
				AppendRowI(ip, stId);
			}
		}

		/// <summary>
		/// Creates and appends a new item
		/// </summary>
		/// <param name="ip">image pool</param>
		/// <param name="stId">Id of new item</param>
		private static void AppendRowI(IImagePoolObject2 ip, string stId)
		{
			// The item gets an id but no image, so LoadImage later reports it as missing image
			// data.
			IImagePoolItem ipi = ip.CreateItem();
			ipi.ID = stId;
			ip.Add(ipi);
		}

		/// <summary>
		/// Creates a position to id <paramref name="stId"/> within object <paramref name="mosIP"/>.
		/// </summary>
		/// <param name="mosIP">Image pool object</param>
		/// <param name="stId">Image id</param>
		/// <returns>Position if found; -1 if image id doesn't exist</returns>
		public static long CreatePos(IMetaObjectStub mosIP, string stId)
		{
			//fetch the imagepool itself
			IImagePoolObject ip = OH.Resolve<IImagePoolObject>(mosIP);

			//First, we need to find the image entry to get its i_position.
			//To do this, we iterate over all image entries, searching it for the needed one.
			int iPositionImageId = -1;
			//go through all rows of the imagepool
			for (int i = 0; iPositionImageId == -1 && i != ip.Count; ++i)
			{
				//fetch the entry at index i
				IImagePoolItem2 ipi = (IImagePoolItem2)ip.GetImagePoolItem(i);

				//check if the id of the entry equals the one we are looking for
				if (GenH.StrEqCI(stId, ipi.ID))
				{
					//save the item id as the 'result'
					iPositionImageId = ipi.ItemId;
				}
			}


			// Unlike the text list, the upper word holds the item's ItemId rather than its index.
			// ItemId 7 gives 7 << 16 | 1 = 0x70001, and the result is only right while ItemId fits
			// in 16 bits.
			int _nellImageId = 1; //id - cell is constant 1
			// As in the text list, the check comes after the scan, so a missing id returns -1
			// before any position is built.
			if (iPositionImageId == -1) return -1; //we found nothing

			//Now, begin the construction of the position itself
			//first, set the higher 16-bit of the 32-bit word to the id of the image entry
			int nHigher16 = iPositionImageId << 16;

			//Next, set the least significant byte of the 16-bit word denoting the _in_ position to the
			//id of the id (or if you will, the cell - the docu isn't quite clear on that...)
			//Thus, we are left with the following:
			// _nellImageId
			int nHigher16Lower8 = _nellImageId;

			//combine the lower 8 bits and the higher 16 bits to form the complete
			//(and hopefully valid) i_position
			long iPosition = nHigher16 | nHigher16Lower8;

			//because we did not specify a text within that entry, the lower 16-bit are zero
			short iPositionLower16 = 0;

			//combine the constructed i_position with the 16 zero bits to get
			//the 48-bit bitmask that tells ElreVia what we exactly want to edit.
			return PositionHelper.CombinePosition(iPosition, iPositionLower16);
		}

		private static readonly Guid GUID_IP_OBJ = new Guid("{BB0B9044-714E-4614-AD3E-33CBDF34D16B}");
	}
}
