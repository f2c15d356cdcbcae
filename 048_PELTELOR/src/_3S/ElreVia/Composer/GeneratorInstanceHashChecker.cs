using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{	
	/// <summary>
	/// Compares the hashes of the relevant composer objects to the ones saved in the generator data.
	/// </summary>
	class GeneratorInstanceHashChecker : IDisposable
	{
		/// <summary>
		/// Subscribes for the lifetime of this instance; Dispose must run to detach, or the handler
		/// keeps firing on every compile.
		/// </summary>
		public GeneratorInstanceHashChecker()
		{
			SystemInstances.LanguageModelMgr.BeforeCompile += new CompileEventHandler(OnBeforeCompile);
		}

		public void Dispose()
		{
			// Removing a new delegate instance works because delegate equality compares target and
			// method, so this detaches the one added in the constructor.
			SystemInstances.LanguageModelMgr.BeforeCompile -= new CompileEventHandler(OnBeforeCompile);
		}

		/// <summary>
		/// Compares two byte hashes.
		/// </summary>
		/// <param name="a">Hash to compare.</param>
		/// <param name="b">Other hash to compare.</param>
		static bool CompareByteHashes(byte[] a, byte[] b)
		{
			// Two missing hashes count as equal, so an object with no stored and no current hash
			// is not reported as changed.
			if (a == null && b == null)
				return true;
			if (a == null || b == null)
				return false;
			if (a.Length != b.Length)
				return false;

			for (int i = 0; i < a.Length; i++)
			{
				if (a[i] != b[i])
					return false;
			}

			return true;
		}

		/// <summary>
		/// EventHandler that implements a hash check before compiling in order to detect changes in the application
		/// which could cause generator actions. Compares the hash values from the current objects with the stored hash values.
		/// </summary>
		/// <param name="sender">System.Object</param>
		/// <param name="e">CompileEventArgs</param>
		void OnBeforeCompile(object sender, CompileEventArgs e)
		{
			// Only runs the check when the compile targets a specific application.
			if (e.ApplicationGuid != Guid.Empty) // typically empty for publish
			{
				// The cast yields null for other argument types; the dialog is then skipped, but a
				// changed state still reaches the switch below with res left as Abort.
				IsGeneratorRunNecessary(e as BeforeCompileEventArgs);
			}
		}

		/// <summary>
		/// Determines if for the current constellation of Composer objects the special generator actions
		/// may be called. This is the case if there are still generator IDs for objects existing, or the
		/// set of available generator factories differ from the set of available generator IDs in the
		/// specified application.
		/// </summary>
		public static bool IsGeneratorRunNecessary(BeforeCompileEventArgs e)
		{
			int handle = Common.PrimaryProject().Handle;
			// Without module instances, a change can only matter if stored generator hashes exist;
			// otherwise no generator data could be lost.
			if (!CmdH.HasProjectModuleInstances(handle))
			{
				if (!GenerateCommand.GeneratorDataExists(handle))
				{
					// d.h. nichts geändert => keine Gefahr Daten zu verlieren
					return false;
				}
				else
				{
					// Daten in Project für App
					IGeneratorData tempData = GenerateCommand.GetGeneratorData(handle);
					// GeneratorData exists but there are no GeneratorHashes... 
					// So there are no generator objects... => keine Gefahr Daten zu verlieren
					if (tempData.GeneratorHashes.Count == 0)
						return false;
				}
			}

			IGeneratorData data = GenerateCommand.GetGeneratorData(handle);
			// Works on a clone so the hashes accepted below are computed from the same pipeline
			// snapshot that was compared.
			IGeneratorPipeline currentPipeline = (IGeneratorPipeline)data.GeneratorPipeline.Clone();
			IList<string> changedObjectNameList = new List<string>();
			IList<string> removedObjectNameList = new List<string>();
			IList<string> changedGeneratorNameList = new List<string>();
			IList<Guid> existingGuids = new List<Guid>();

			// compare hash codes of all composer objects in this project with the hash codes in the generator data
			foreach (IObject o in GeneratorData.GetAllComposerRelevantObjects(handle))
			{
				IGenericObject genObj = o as IGenericObject;
				
				// A null result here (never stored) differs from any non-null current hash, so new
				// objects show up as changed.
				byte[] storedHashCode = data.GetGeneratorHash(o.MetaObject.ObjectGuid); // hier werden die Hashwerte des compilierten ermittelt
				byte[] currentHashCode;

				if (genObj is IGeneratorInstHashProvider)
				{
					// own hashing implementation and not composer default			
					currentHashCode = ((IGeneratorInstHashProvider)genObj).GetGeneratorHashCode();
				}
				else
				{
					currentHashCode = GeneratorData.GetGenericInstanceDataHashCode(genObj);
				}

				if (!CompareByteHashes(currentHashCode, storedHashCode))
					changedObjectNameList.Add(o.MetaObject.Name);

				// Recorded even when unchanged, so only stored keys absent from both loops count
				// as removed.
				existingGuids.Add(o.MetaObject.ObjectGuid);
			}
			foreach (IGeneratorInst gi in currentPipeline.Generators)
			{
				IGeneratorFactory factory = GeneratorData.FindFactory(gi.GeneratorGuid);
				// Generators whose factory is not installed are skipped and their stored hash is
				// then listed as removed.
				if (factory != null)
				{
					// Must precede reading Settings, which may depend on settings types the
					// created generator loads.
					factory.Create(); // create generator, so generic settings objects can load

					IGeneratorSettings2 settings = gi.Settings as IGeneratorSettings2;
					byte[] storedHashCode = data.GetGeneratorHash(factory.Guid);
					byte[] currentHashCode = null;
					if (settings != null)
					{
						// Combines the generator's own settings hash with the generic one, so a
						// change in either marks the generator changed.
						currentHashCode = GeneratorData.CombinedMD5Hash(settings.GetGeneratorSettingsHashCode(), GeneratorData.GetGenericGeneratorSettingsHash(gi));
					}
					else
					{
						currentHashCode = GeneratorData.GetGenericGeneratorSettingsHash(gi);
					}
					if (!CompareByteHashes(currentHashCode, storedHashCode))
						changedGeneratorNameList.Add(factory.DisplayName);

					existingGuids.Add(factory.Guid);
				}
			}

			// get GUIDs of removed objects
			removedObjectNameList = new List<string>(Fun.Map<Guid, string>(delegate(Guid gd) { return gd.ToString(); }, 
				Fun.Filter<Guid>(delegate(Guid gdGenMio) { return !existingGuids.Contains(gdGenMio); }, data.GeneratorHashes.Keys)));

            Boolean bSomethingChanged = false;
			// if something changed, ask user what to do with parameters set by the generators - move them or delete them
			DialogResult res = DialogResult.Abort;
			if (changedObjectNameList.Count > 0 || removedObjectNameList.Count > 0 || changedGeneratorNameList.Count > 0)
			{
				if (e != null)
				{
					StringWriter text = new StringWriter();
					text.WriteLine();
					if (changedObjectNameList.Count > 0)
					{
						for (int i = 0; i < changedObjectNameList.Count; i++)
						{
							text.WriteLine();
							text.WriteLine(Strings.Dialog_ObjChanged_2, "-", changedObjectNameList[i]);
						}
					}
					if (removedObjectNameList.Count > 0)
					{
						text.WriteLine();
						// Deleted objects are reported as one count line rather than by name.
						text.WriteLine(Strings.Dialog_ObjDeleted_2, "-", removedObjectNameList.Count);
					}
					if (changedGeneratorNameList.Count > 0)
					{
						for (int i = 0; i < changedGeneratorNameList.Count; i++)
						{
							text.WriteLine();
							text.WriteLine(Strings.Dialog_ObjChanged_2, "-", changedGeneratorNameList[i]);
						}
					}
					text.WriteLine();
					using (GenReminderDialog dlg = new GenReminderDialog(string.Format(Strings.Dialog_RunCheckedGens_1, text.ToString()),
						Strings.Dlg_TreeMod_CanComp, Strings.Dlg_TreeMod_OKComp, Strings.Dlg_TreeMod_Title))
					{
						res = dlg.ShowDialog(SystemInstances.FrameForm);
					}
				}
				bSomethingChanged = true;
			}
			switch (res)
			{
				// No cancels the compile by adding an error message to the compile event.
				case DialogResult.No:
					e.AddMessage(new LogMessage(Strings.Msg_CompileCancel, Guid.Empty, handle, -1, 0, Severity.Error));
					break;
				// Ignore accepts the current state: all stored hashes are replaced from the
				// snapshot, through the project's undo manager.
				case DialogResult.Ignore:
					GenerateCommand.UpdateAllGeneratorHashes(handle, data, currentPipeline, 
						SystemInstances.ObjectMgr.GetUndoManager(handle));
					break;
			}
			// True whenever a difference was found, regardless of the user's choice.
			return bSomethingChanged;
		}
	}
}
