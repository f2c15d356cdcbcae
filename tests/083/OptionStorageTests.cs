/*
 * Tests for the option storage. They check that typed values survive a save and a load into a
 * fresh storage, that change notices are raised per change or batched until the outermost
 * EndUpdate, that a load of an invalid stream fails and leaves the root unchanged, and that Merge
 * copies values and subkeys only into a key of the same name and skips values that a handler
 * cancels. Each test that must not touch shared state gets its own storage from the component
 * manager. The test that uses the system storage deletes its subkey afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.OptionStorage;
using Xunit;

namespace Tests.P083
{
    public class OptionStorageTests
    {
        /// <summary>
        /// Component GUID used to create a separate storage instance, independent of the
        /// system-wide storage.
        /// </summary>
        static readonly Guid StorageGuid = new Guid("{E34814C3-777F-43da-9828-BD1014776EB8}");

        /// <summary>A storage of its own, as the host would have after starting again.</summary>
        static IOptionStorage3 NewStorage()
        {
            // Each call returns a new, empty storage, so notices and loads in one test do not
            // reach another.
            return (IOptionStorage3)ComponentManager.Singleton.CreateInstance(StorageGuid);
        }

        [Fact]
        public void OptionsSavedToAFileAreReadBackByTheNextStorage()
        {
            IOptionStorage storage = SystemInstances.OptionStorage;
            // The system storage is the concrete OptionStorage and the same object as the
            // IOptionStorage2 system instance.
            Assert.IsType<OptionStorage>(storage);
            Assert.Same(storage, ComponentManager.Singleton.GetSystemInstance<IOptionStorage2>());
            IOptionKey user = storage.GetRootKey(OptionRoot.User);
            string file = Path.GetTempFileName();
            try
            {
                IOptionKey key = user.CreateSubKey("Tests083").CreateSubKey("Editor");
                // The line break and the trailing space check that the string is saved exactly,
                // not trimmed or normalised.
                key["Font"] = "Courier New\r\n ";
                key["Size"] = 12;
                key["Zoom"] = 1.1;
                key["Recent"] = new[] { "a.project", "b.project" };
                key["Colors"] = new Hashtable { { "Keyword", new ArrayList { 0, 0, 255 } } };
                key["Root"] = OptionRoot.Machine;
                // A null value is stored too; HasValue below treats it as a string.
                key["Nothing"] = null;
                using (Stream stream = File.Create(file))
                    storage.Save(OptionRoot.User, stream);

                // A fresh storage has none of these values in memory, so everything read below
                // must come from the file.
                IOptionStorage3 next = NewStorage();
                using (Stream stream = File.OpenRead(file))
                    next.Load(OptionRoot.User, stream);
                IOptionKey read = next.GetRootKey(OptionRoot.User).OpenSubKey("Tests083").OpenSubKey("Editor");
                Assert.Equal("Courier New\r\n ", read["Font"]);
                Assert.Equal(12, read["Size"]);
                Assert.Equal(1.1, read["Zoom"]);
                Assert.Equal(new[] { "a.project", "b.project" }, read["Recent"]);
                // The nested Hashtable and ArrayList come back with the same types and the same
                // order of elements.
                Assert.Equal(new object[] { 0, 0, 255 }, ((ArrayList)((Hashtable)read["Colors"])["Keyword"]).ToArray());
                Assert.Equal(OptionRoot.Machine, read["Root"]);
                // The null value is reported as a string, while the int value does not match
                // typeof(string).
                Assert.True(read.HasValue("Nothing", typeof(string)));
                Assert.False(read.HasValue("Size", typeof(string)));
                // Two levels up from Editor is the user root, whose name is "<UserRoot>".
                Assert.Equal("<UserRoot>", read.ParentKey.ParentKey.Name);
                Assert.Throws<ArgumentException>(() => read["Missing"]);
            }
            finally
            {
                // The subkey lives in the shared system storage, so it is deleted whatever the
                // outcome of the test.
                user.DeleteSubKey("Tests083");
                File.Delete(file);
            }
        }

        [Fact]
        public void NoticesTellEachChangeAndABatchTellsEachKeyOnceAtItsEnd()
        {
            IOptionStorage3 storage = NewStorage();
            var notices = new List<string>();
            OptionEventHandler created = (s, e) => notices.Add("created " + e.OptionKey.Name + "/" + e.Value);
            storage.OptionCreated += created;
            // The same handler is subscribed twice, yet the expected notices below hold one
            // creation, so the second subscription adds no second notice.
            storage.OptionCreated += created;
            storage.OptionChanged += (s, e) => notices.Add("changed " + e.OptionKey.Name + "/" + e.Value);
            storage.OptionDeleted += (s, e) => notices.Add("deleted " + e.OptionKey.Name + "/" + e.Value);
            IOptionKey key = storage.GetRootKey(OptionRoot.Machine).CreateSubKey("K");

            key["A"] = 1;
            key["A"] = 2;
            key.DeleteValue("A");
            // Deleting a value that is already gone raises no further notice: the expected list
            // has a single deletion.
            key.DeleteValue("A");
            Assert.Equal(new[] { "created K/A", "changed K/A", "changed K/A", "deleted K/A" }, notices);

            notices.Clear();
            storage.BeginUpdate();
            // Updates nest: the notices are held back until the EndUpdate that matches the first
            // BeginUpdate.
            storage.BeginUpdate();
            key["B"] = 1;
            key["C"] = 2;
            storage.EndUpdate();
            Assert.Empty(notices);
            storage.EndUpdate();
            // At the end of the batch each key is reported once, with an empty value name, instead
            // of one notice per value.
            Assert.Equal(new[] { "created K/", "changed K/" }, notices);
            // A third EndUpdate has no matching BeginUpdate and throws.
            Assert.Throws<InvalidOperationException>(() => storage.EndUpdate());

            IOptionKey sub = key.CreateSubKey("S");
            sub.CreateSubKey("T")["x"] = 1;
            sub["y"] = 2;
            notices.Clear();
            // Deleting a subkey reports the deeper key T before S, and its values x and y give no
            // notices of their own.
            key.DeleteSubKey("S");
            Assert.Equal(new[] { "deleted T/", "deleted S/" }, notices);
            Assert.False(key.HasSubKey("S"));
        }

        [Fact]
        public void AStreamWithoutOptionsFailsToLoadAndLeavesTheRootAsItWas()
        {
            IOptionStorage3 storage = NewStorage();
            storage.GetRootKey(OptionRoot.Project)["Kept"] = "yes";

            // The exception names the root that failed to load.
            var error = Assert.Throws<OptionStorageLoadException>(() => storage.Load(OptionRoot.Project, new MemoryStream(Encoding.UTF8.GetBytes("no options"))));
            Assert.Equal(OptionRoot.Project, error.Root);
            // The value set before the failed load is still there, so the root is left as it was.
            Assert.Equal("yes", storage.GetRootKey(OptionRoot.Project)["Kept"]);
            // The failed load leaves no update batch open, so a lone EndUpdate still throws.
            Assert.Throws<InvalidOperationException>(() => storage.EndUpdate());
            Assert.Throws<OptionStorageLoadException>(() => storage.Load(new MemoryStream()));
            // Saving a root with no options set fails with a save exception instead of writing an
            // empty stream.
            Assert.Throws<OptionStorageSaveException>(() => storage.Save(OptionRoot.Workspace, new MemoryStream()));
        }

        [Fact]
        public void MergeTakesTheValuesAndSubkeysOfAKeyOfTheSameNameUnlessAHandlerCancels()
        {
            IOptionStorage3 other = NewStorage();
            IOptionKey source = other.GetRootKey(OptionRoot.User);
            source["A"] = "new";
            source["B"] = "skipped";
            source.CreateSubKey("Sub")["C"] = 3;
            var saved = new MemoryStream();
            // Saves the user root key of the other storage, so the stream holds A, B and the
            // subkey Sub.
            other.Save(source, saved);

            IOptionStorage3 storage = NewStorage();
            IOptionKey dest = storage.GetRootKey(OptionRoot.User);
            dest["A"] = "old";
            dest["D"] = "kept";
            var merged = new List<string>();
            var steps = new List<string>();
            // Cancelling is decided per value name; only B is skipped.
            storage.OptionMerging += (s, e) => e.Cancel = e.Value == "B";
            storage.OptionMerged += (s, e) => merged.Add(e.Value);
            storage.OptionStorageMerging += (s, e) => steps.Add("merging");
            storage.OptionStorageMerged += (s, e) => steps.Add("merged");

            storage.Merge(dest, new MemoryStream(saved.ToArray()));
            Assert.Equal(new[] { "merging", "merged" }, steps);
            // Sorted before comparing because the order of merge notices is not part of the check;
            // the subkey's value C is reported as well.
            Assert.Equal(new[] { "A", "C" }, merged.OrderBy(n => n));
            Assert.Equal("new", dest["A"]);
            Assert.False(dest.HasValue("B", null));
            // D is not in the stream and is left alone: merge adds and overwrites but does not
            // remove.
            Assert.Equal("kept", dest["D"]);
            Assert.Equal(3, dest.OpenSubKey("Sub")["C"]);

            IOptionKey otherName = dest.CreateSubKey("Other");
            // The stream holds a key of another name, so merging into Other takes nothing.
            storage.Merge(otherName, new MemoryStream(saved.ToArray()));
            Assert.Empty(otherName.ValueNames);
            Assert.Empty(otherName.SubKeyNames);
        }
    }
}
