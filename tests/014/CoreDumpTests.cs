/*
 * Tests the core dump archive category and the dump reader. The category lists the .core files
 * beside the project whose names carry a guid and whose header matches the compiled application.
 * It archives them and extracts them beside another project file. The reader tests build dumps by
 * hand and check how areas and pointers read back, including from a truncated dump.
 */
using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.CoreDump;
using PELTELOR.ElreVia.ProjectArchive;
using Xunit;

namespace Tests.P014
{
    /// <summary>The core dumps beside the project as a category of the project archive, and the dump's data areas read back.</summary>
    public class CoreDumpTests : IDisposable
    {
        readonly string _folder = Path.Combine(Path.GetTempPath(), "014-" + Guid.NewGuid().ToString("N"));
        IProject _project;

        public CoreDumpTests()
        {
            SystemInstances.Engine.Initialize();
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            if (_project != null)
                _project.Close();
            Directory.Delete(_folder, true);
        }

        /// <summary>A dump header: version, flags, code and data ids (the language model stand-in compiles to empty ids).</summary>
        static byte[] Header(Guid codeId)
        {
            // Only the code id varies between these headers, and the data id is always empty.
            return new byte[] { 1, 0, 0 }.Concat(codeId.ToByteArray()).Concat(Guid.Empty.ToByteArray()).ToArray();
        }

        [Fact]
        public void TheArchiveCategoryListsSavesAndExtractsTheDumpsOfTheCompiledApplication()
        {
            _project = SystemInstances.Engine.Projects.CreateProject(_folder, "Plant.project", new Guid[0]);
            var category = (IProjectArchiveCategory)ComponentManager.Singleton.CreateInstance(new Guid("{91C10AF9-EB33-4D7D-8AA1-3803FAA43E75}"));
            string stDump = "Plant.Dev.App." + Guid.NewGuid() + ".core";
            // There are three cases: a matching header, a header with another code id, and a
            // two-byte file too short for a header. Only the first is listed.
            File.WriteAllBytes(Path.Combine(_folder, stDump), Header(Guid.Empty));
            File.WriteAllBytes(Path.Combine(_folder, "Plant.Dev.Old." + Guid.NewGuid() + ".core"), Header(Guid.NewGuid()));
            File.WriteAllBytes(Path.Combine(_folder, "Plant.Dev.Cut." + Guid.NewGuid() + ".core"), new byte[] { 1, 0 });

            Assert.Equal(new[] { stDump }, category.GetArchiveItemIds(_project.Handle).ToArray());
            // The display name drops the project name and the guid with its extension.
            Assert.Equal("Dev.App", category.GetArchiveItemDisplayName(stDump));

            var archived = new MemoryStream();
            category.SaveArchiveItem(_project.Handle, stDump, archived);
            string stOther = Path.Combine(_folder, "other");
            Directory.CreateDirectory(stOther);
            archived.Position = 0;
            Assert.True(category.ExtractArchiveItem(Path.Combine(stOther, "Plant.project"), stDump, archived, null));
            Assert.Equal(Header(Guid.Empty), File.ReadAllBytes(Path.Combine(stOther, stDump)));
            // An item id that climbs out of the target folder is refused with ArgumentException.
            Assert.Throws<ArgumentException>(() => category.ExtractArchiveItem(Path.Combine(stOther, "Plant.project"), "../" + stDump, new MemoryStream(), null));
        }

        [Fact]
        public void ADumpWhoseNameHoldsNoApplicationGuidIsLeftOut()
        {
            _project = SystemInstances.Engine.Projects.CreateProject(_folder, "Plant.project", new Guid[0]);
            var category = (IProjectArchiveCategory)ComponentManager.Singleton.CreateInstance(new Guid("{91C10AF9-EB33-4D7D-8AA1-3803FAA43E75}"));
            string stDump = "Plant.Dev.App." + Guid.NewGuid() + ".core";
            File.WriteAllBytes(Path.Combine(_folder, stDump), Header(Guid.Empty));
            // The header matches, but "copy" stands where the guid belongs, so the file is left
            // out.
            File.WriteAllBytes(Path.Combine(_folder, "Plant.Dev.App.copy.core"), Header(Guid.Empty));

            Assert.Equal(new[] { stDump }, category.GetArchiveItemIds(_project.Handle).ToArray());
        }

        [Fact]
        public void AnAreaIsReadBackAsWrittenWithItsCodeAsZeros()
        {
            // Bytes 0 to 99 hold their index, 100 to 199 hold 7, and 200 to 299 hold their index
            // again.
            byte[] data = Enumerable.Range(0, 300).Select(i => (byte)(i < 100 ? i : i < 200 ? 7 : i)).ToArray();
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            writer.Write(1);                                    // one entry in the table of contents
            writer.Write((byte)TocEntryFlags.None);
            writer.Write((uint)TOC_TAGS.AREA_DATA);
            // 17 is the size of the table itself: 4 for the count plus 1, 4, 4 and 4 for its
            // single entry. The section therefore follows directly.
            writer.Write(17u);                                  // offset of the section
            writer.Write(0u);
            writer.Write(3);                                    // area index, size, start address
            writer.Write(340u);
            writer.Write(0x1000u);
            var rle = new RLECompression();
            // The 250 encoded bytes, 40 zeros and last 50 bytes add up to the declared size of
            // 340.
            rle.Encode(writer, data, 250);
            rle.WriteZero(writer, 40);
            rle.Encode(writer, data.Skip(250).ToArray(), 50);
            writer.Flush();
            stream.Position = 0;

            var toc = new TableOfContents(Guid.Empty, new SwappingBinaryReader(new BinaryReader(stream), false, false), 4);
            toc.Load();
            var area = (GlobalDataSection)toc.GetSectionForArea(3);
            Assert.Equal(data.Take(250).Concat(new byte[40]).Concat(data.Skip(250)).ToArray(), area.GetRawData(0, 340));
            // Pointer 0x1000 is the area's start, so offset 150 reads from the run of 7s.
            Assert.Equal(new byte[] { 7, 7, 7 }, area.DeRefPointer(0x1000u, 150, 3));
            // 300 plus 41 reaches past 340, so the read returns nothing.
            Assert.Empty(area.GetRawData(300, 41));
            Assert.Null(toc.GetSectionForArea(4));
        }

        [Fact]
        public void TheAreasAfterOneCutShortAreReadAndAPointerPastAnAreaFallsInTheNext()
        {
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            writer.Write(3);                                    // three entries in the table of contents
            // The table takes 4 + 3 * 13 = 43 bytes, so area 3 starts at 43. Each section then
            // takes 33 bytes, putting area 4 at 76 and area 5 at 109, and area 5's entry is listed
            // first.
            foreach (uint offset in new uint[] { 109, 43, 76 })  // area 5 at the end, areas 3 and 4 after the table
            {
                writer.Write((byte)TocEntryFlags.None);
                writer.Write((uint)TOC_TAGS.AREA_DATA);
                writer.Write(offset);
                writer.Write(0u);
            }
            var rle = new RLECompression();
            foreach (int index in new[] { 3, 4, 5 })            // 16 bytes each, areas 3 and 4 one after the other
            {
                writer.Write(index);
                writer.Write(16u);
                // The starts are 0x1000, 0x1010 and 0x1020, so each area begins where the one
                // before ends. Area 3 holds bytes 48 to 63 and area 4 holds 64 to 79.
                writer.Write(0x1000u + (uint)(index - 3) * 16);
                rle.Encode(writer, Enumerable.Range(index * 16, 16).Select(i => (byte)i).ToArray(), 16);
            }
            writer.Flush();
            stream.SetLength(stream.Length - 8);                // the dump ends within area 5
            stream.Position = 0;

            var toc = new TableOfContents(Guid.Empty, new SwappingBinaryReader(new BinaryReader(stream), false, false), 4);
            toc.Load();
            // Area 5 lost its last 8 bytes and is not returned, but the complete areas before it
            // still are.
            Assert.Null(toc.GetSectionForArea(5));
            Assert.Equal(new byte[] { 48, 49 }, ((GlobalDataSection)toc.GetSectionForArea(3)).GetRawData(0, 2));
            // 0x1010 is one past the last byte of area 3, so the pointer resolves to area 4, and
            // offset 0 reads its first two bytes.
            Assert.Equal(new byte[] { 64, 65 }, toc.GetSectionFromIECPointer(0x1010u).DeRefPointer(0x1010u, 0, 2));
        }
    }
}
