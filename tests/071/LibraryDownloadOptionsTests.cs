/*
 * Checks the option editor for library download servers and the model behind it. The constructor
 * keeps the user's current server list, and Dispose writes it back, or deletes the value if there
 * was none, so the user's options are left as they were. The model always ends its rows with a
 * blank node. A URL that is already listed is not taken a second time. Saving writes the preset
 * server followed by the one added, and saving again through the editor adds no duplicate.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.LibManEditor;
using Xunit;

namespace Tests.P071
{
    /// <summary>The option editor of the library download servers (kept in the user's options, restored afterwards).</summary>
    public class LibraryDownloadOptionsTests : IDisposable
    {
        const string SUB_KEY = "{816F0281-00D5-4d94-AF82-41F3F6A77C51}";
        readonly IOptionKey _key;
        readonly object _saved;

        public LibraryDownloadOptionsTests()
        {
            SystemInstances.Engine.Initialize();
            _key = SystemInstances.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(SUB_KEY);
            // HasValue with typeof(ArrayList) only counts a value of that type. A value of any
            // other type leaves _saved null and is therefore deleted in Dispose.
            _saved = _key.HasValue("LibraryDownloadServers", typeof(ArrayList)) ? _key["LibraryDownloadServers"] : null;
        }

        public void Dispose()
        {
            if (_saved != null)
                _key["LibraryDownloadServers"] = _saved;
            else if (_key.HasValue("LibraryDownloadServers", null))
                _key.DeleteValue("LibraryDownloadServers");
        }

        [Fact]
        public void TheEditorsServersAreSavedOnceEachWithoutBlanks()
        {
            var editor = (IOptionEditor2)ComponentManager.Singleton.CreateInstance(new Guid("{7B86A377-FDF1-4DF2-B534-41A2888BEA13}"));
            Assert.True(editor.IsVisible());
            var model = new DownloadUrlsModel();
            // The sentinel's last child is the blank row for a new entry, so its URL starts empty.
            var blank = (DownloadUrlNode)model.Sentinel.GetChild(model.Sentinel.ChildCount - 1);
            Assert.Equal(string.Empty, blank.Url);
            // Filling the blank row adds a new blank row at the end, which is read next.
            model.SetUrl(blank, "http://localhost/libraries/");
            var next = (DownloadUrlNode)model.Sentinel.GetChild(model.Sentinel.ChildCount - 1);
            // The same URL given to the new blank row is not taken, so that row stays empty.
            model.SetUrl(next, "http://localhost/libraries/");
            Assert.Equal(string.Empty, next.Url);
            model.SaveUrls();
            Assert.Equal(new object[] { "https://store.library-host.example/Libs/", "http://localhost/libraries/" }, ((ArrayList)_key["LibraryDownloadServers"]).ToArray());

            using (Control control = editor.CreateControl())
            {
                string stMessage = null;
                Control failed = null;
                // Saving through the editor's control must report success and leave exactly two
                // servers, the same two SaveUrls wrote.
                Assert.True(editor.Save(control, ref stMessage, ref failed));
            }
            Assert.Equal(2, ((ArrayList)_key["LibraryDownloadServers"]).Count);
        }
    }
}
