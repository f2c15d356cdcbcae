using System;
using System.IO;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManager
{
	/// <summary>
	/// Holds an object for an undo action. The undo manager may swap it out: it is then kept as its
	/// archive only and read back when it is asked for.
	/// </summary>
	class SwappedObject : IDisposable
	{
		private IObject _object;
		private byte[] _archive;

		private SwappedObject(IObject obj)
		{
			_object = obj;
		}

		/// <summary>Replaces what the field holds (disposing it) by the object; null clears the field.</summary>
		public static void Set(ref SwappedObject field, IObject obj)
		{
			if (null != field)
				field.Dispose();
			field = null == obj ? null : new SwappedObject(obj);
		}

		public bool IsSwappedOut
		{
			get { return null == _object && null != _archive; }
		}

		public IObject GetObject()
		{
			if (null == _object && null != _archive)
			{
				using (MemoryStream stream = new MemoryStream(_archive))
				{
					IArchiveReader reader = APEnvironment.CreateBinaryArchiveReader();
					reader.Initialize(stream);
					_object = (IObject)reader.Load();
				}
				_archive = null;
			}
			return _object;
		}

		/// <summary>Keeps only the archive of the object; an object that cannot be archived stays.</summary>
		public void SwapOut()
		{
			if (null == _object)
				return;
			try
			{
				using (MemoryStream stream = new MemoryStream())
				{
					IArchiveWriter writer = APEnvironment.CreateBinaryArchiveWriter();
					writer.Initialize(stream, System.Text.Encoding.UTF8);
					writer.Save(_object);
					_archive = stream.ToArray();
				}
				_object = null;
			}
			catch (Exception)
			{
				_archive = null;
			}
		}

		public void Dispose()
		{
			_object = null;
			_archive = null;
		}
	}
}
