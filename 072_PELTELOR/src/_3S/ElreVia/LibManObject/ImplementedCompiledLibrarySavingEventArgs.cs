/*
 * Provides the arguments for a compiled-library save that write auxiliary files as entries of a
 * shared zip output stream and collect extra object properties, grouped by object GUID. The first
 * PutAuxiliaryFileEntry call starts a lengthy-operation progress callback, and each later entry is
 * reported on it as a new task. FinishCallbackIfNeeded has to be called once writing is done, to
 * finish that callback and clear it. The AdditionalProperties dictionary is filled during the save
 * and read by the code that owns this object.
 */
using System;
using System.Security.Cryptography;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Compression.Zip;
using PELTELOR.ElreVia.Core.Objects;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.LibManObject
{
	internal class ImplementedCompiledLibrarySavingEventArgs : CompiledLibrarySavingEventArgs
	{
		public ImplementedCompiledLibrarySavingEventArgs(ZipOutputStream zipStream, int nProjectHandle, string stPath, bool legacyFormat, 
			Profile profile = null, IArchiveReporter reporter = null, RSA strongName = null) 
			: base(nProjectHandle, stPath, legacyFormat, profile, reporter, strongName)
		{
			_zipStream = zipStream;
		}

		public override void PutAuxiliaryFileEntry(string stName, System.IO.Stream readableStream)
		{
			if (readableStream == null)
				throw new ArgumentNullException("readableStream");
			if (!readableStream.CanRead)
				throw new ArgumentException("readableStream");

			// start new callback if needed
			if (Callback == null)
				Callback = APEnvironment.Engine.StartLengthyOperation();

			Callback.NextTask(stName, -1, "");

			// The entry name is the given name plus a suffix, so "icons" is stored as
			// "icons.auxiliary".
			ZipEntry entry = new ZipEntry(stName + ".auxiliary");
			_zipStream.PutNextEntry(entry);
			// Copying starts at the stream's current position, so the caller must rewind the
			// stream if the whole content is wanted.
			readableStream.CopyTo(_zipStream);
		}

		public override void PutAdditionalObjectProperty(Guid objectGuid, IObjectProperty property)
		{
			List<IObjectProperty> additionalPropertiesForObject;
			// Properties for the same GUID are appended in call order, and a property added twice
			// is stored twice.
			if (!AdditionalProperties.TryGetValue(objectGuid, out additionalPropertiesForObject))
			{
				additionalPropertiesForObject = new List<IObjectProperty>();
				AdditionalProperties[objectGuid] = additionalPropertiesForObject;
			}
			additionalPropertiesForObject.Add(property);
		}

		internal void FinishCallbackIfNeeded()
		{
			if (Callback != null)
			{
				Callback.Finish();
				Callback = null;
			}
		}

		private readonly ZipOutputStream _zipStream;

		internal IProgressCallback Callback;
		internal readonly Dictionary<Guid, List<IObjectProperty>> AdditionalProperties = new Dictionary<Guid, List<IObjectProperty>>();
	}
}
