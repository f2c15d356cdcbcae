/*
 * Tests parts of the trace component without a project; the constructor only initializes the
 * engine. One test walks every concrete class that carries a TypeGuidAttribute in the assembly
 * holding TraceFactory, and checks that the component manager builds an instance of exactly that
 * type. Another checks the arithmetic of the buffer sizing utilities. The last round-trips a trace
 * variable, as clipboard data, through an archive writer and reader.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Trace;
using PELTELOR.ElreVia.Trace.Configuration;
using PELTELOR.ElreVia.Trace.Configuration.TableModel;
using PELTELOR.ElreVia.TraceObject;
using Xunit;

namespace Tests.P107
{
    /// <summary>The trace part's classes as the host creates them, its configuration utilities and its clipboard data.</summary>
    [Collection("Projects of the engine")]
    public class TraceServicesTests
    {
        public TraceServicesTests()
        {
            SystemInstances.Engine.Initialize();
        }

        [Fact]
        public void EachClassWithATypeGuidIsCreatedByTheComponentManager()
        {
            // IsDefined with false looks only at attributes declared on the class itself.
            // Assert.IsType demands the exact type, not a subclass.
            foreach (Type type in typeof(TraceFactory).Assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract && t.IsDefined(typeof(TypeGuidAttribute), false)))
                Assert.IsType(type, ComponentManager.Singleton.CreateInstance(TypeGuidAttribute.FromType(type).Guid));
        }

        [Fact]
        public void TheUtilitiesSizeTheBufferForTheRecordingTime()
        {
            var utilities = (ITraceConfigurationUtilities2)ComponentManager.Singleton.CreateInstance(TypeGuidAttribute.FromType(typeof(TraceConfigurationUtilities)).Guid);
            // 101 samples of every 2nd cycle of 10 ms span 2 s.
            Assert.Equal(2000000.0, utilities.BufferDurationMicros(101, 2, 10000));
            Assert.Equal(0.0, utilities.BufferDurationMicros(0, 2, 10000));
            // At least 4 refresh periods and 2 s; without the trace manager at most 32767 bytes of the largest variable; at least 10 samples.
            Assert.Equal(201u, ((TraceConfigurationUtilities)utilities).RecRTSBufferSize(10000, 1, 100000, 4, true));
            Assert.Equal(401u, ((TraceConfigurationUtilities)utilities).RecRTSBufferSize(10000, 1, 1000000, 4, true));
            // With eight bytes per value, 32767 / 8 rounds down to 4095 samples.
            Assert.Equal(4095u, ((TraceConfigurationUtilities)utilities).RecRTSBufferSize(100, 1, 100000, 8, false));
            Assert.Equal(10u, ((TraceConfigurationUtilities)utilities).RecRTSBufferSize(10000000, 1, 0, 4, true));
        }

        [Fact]
        public void AVariableCopiedToTheClipboardIsReadBack()
        {
            ITraceVariable variable = (ITraceVariable)ComponentManager.Singleton.CreateInstance(new Guid("{B6A18D24-A045-4a81-A2AC-7044C6F553C0}"));
            variable.stVariableName = "PLC_PRG.nCount";
            var stream = new MemoryStream();
            IArchiveWriter writer = (IArchiveWriter)ComponentManager.Singleton.CreateInstance(new Guid("{09f6e846-4a4c-42b7-a18a-fc6b591081d8}"));
            // The writer uses Unicode encoding.
            writer.Initialize(stream, Encoding.Unicode);
            writer.Save(new TraceClipboardData(new VariableNode(variable, null, null)));

            IArchiveReader reader = (IArchiveReader)ComponentManager.Singleton.CreateInstance(new Guid("{fc219efa-ad09-425e-9f61-dd7d291245d0}"));
            // GetBuffer hands over the writer's whole internal array, and the reader reads it from
            // position 0 of a new stream.
            reader.Initialize(new MemoryStream(stream.GetBuffer()));
            var read = Assert.IsType<TraceClipboardData>(reader.Load());
            // The data read back must again hold a VariableNode whose variable has the same name.
            Assert.Equal("PLC_PRG.nCount", Assert.IsType<VariableNode>(read.TraceNode).Variable.stVariableName);
        }
    }
}
