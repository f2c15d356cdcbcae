using System;
using System.IO;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using Xunit;

namespace Tests.P114
{
    [Collection("Projects of the engine")]
    public class FullElementTests : ElementProject
    {
        static T SaveAndReadBack<T>(T obj) where T : class
        {
            var stream = new MemoryStream();
            var writer = (IArchiveWriter)ComponentManager.Singleton.CreateInstance(new Guid("{09f6e846-4a4c-42b7-a18a-fc6b591081d8}"));
            writer.Initialize(stream, Encoding.Unicode);
            writer.Save((IArchivable)obj);
            
            var reader = (IArchiveReader)ComponentManager.Singleton.CreateInstance(new Guid("{fc219efa-ad09-425e-9f61-dd7d291245d0}"));
            reader.Initialize(new MemoryStream(stream.GetBuffer()));
            return Assert.IsAssignableFrom<T>(reader.Load());
        }

        [Fact]
        public void Explore()
        {
            Install(new[] { "VisuFbElemLamp" }, Tests.P115.ElementLibrary.Lamp);
            var elem = (GenericVisualElem)ComponentManager.Singleton.CreateInstance(TypeGuidAttribute.FromType(typeof(GenericVisualElem)).Guid);
            elem.Init(new VisualElemInitDataWithRepository("VisuFbElemLamp", "Lamp1", Guid.Empty, true, null));
            Console.WriteLine("members: " + elem.MemberList.Count + " tree: " + string.Join(",", elem.DescriptionTree.TypeNodes.Select(n => n.Name + "/" + n.CRCIdNumber)));
            var xm = elem.GetVisualElemMember("xState", true, "PLC_PRG.bLamp");
            Console.WriteLine("set: " + xm.Id + " " + xm.Value + " " + elem.MemberList.Count + " " + elem.GetVisualElemMember("xState")?.Value);
            Console.WriteLine("ids before: " + string.Join(",", elem.MemberList.Cast<IVisualElemMember>().Select(m => m.Id + "=" + m.Value)));
            var read = SaveAndReadBack(elem);
            Console.WriteLine("ids after: " + string.Join(",", read.MemberList.Cast<IVisualElemMember>().Select(m => m.Id + "=" + m.Value)));
            Console.WriteLine("read: " + read.TypeName + " " + read.InstanceName + " " + read.MemberList.Count + " " + read.GetVisualElemMember("xState")?.Value);
        }
    }
}
