using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.SymbolConfigObject;
using PELTELOR.ElreVia.Utilities;
using Tests.P034;
using Xunit;

namespace Tests.P101
{
    /// <summary>The symbol configuration: its messages, the rules its generation and watcher rest on.</summary>
    [Collection("Projects of the engine")]
    public class SymbolConfigObjectTests
    {
        [Fact]
        public void AGenerationMessageIsSavedWithItsPositionAndReadBackUnderItsCategory()
        {
            var category = (IMessageCategory)ComponentManager.Singleton.CreateInstance(new Guid("{87900B29-3BF1-4e32-B06A-0299EFA990A6}"));
            Assert.False(string.IsNullOrEmpty(category.Text));

            Guid objectGuid = Guid.NewGuid();
            var read = ApplicationObjectTests.SaveAndReadBack(new SymbolConfigurationMessageWithPosition("bad type", objectGuid, 3, 120, 4, 7, Severity.Warning));

            Assert.Equal("bad type", read.Text);
            Assert.Equal(Severity.Warning, read.Severity);
            Assert.Equal(objectGuid, read.ObjectGuid);
            Assert.Equal(3, read.ProjectHandle);
            Assert.Equal(120, read.Position);
            Assert.Equal(4, read.PositionOffset);
            Assert.Equal(7, read.Length);
        }

        [Fact]
        public void TheVariableAccessLibraryIsFoundInAnyVersionAndExactlyOnlyInItsOwn()
        {
            bool found;
            Assert.Null(SymbolConfigObject.FindCorrelatingLibIf(SymbolConfigObject.IECVARACCESS_LIB, null, out found));
            Assert.Null(SymbolConfigObject.FindCorrelatingLibIf(SymbolConfigObject.IECVARACCESS_LIB, new[] { "Standard, 3.5.9.0 (System)" }, out found));

            string older = "IecVarAccess, 3.3.1.10 (System)";
            Assert.Equal(older, SymbolConfigObject.FindCorrelatingLibIf(SymbolConfigObject.IECVARACCESS_LIB, new[] { "Standard, 3.5.9.0 (System)", older }, out found));
            Assert.False(found);

            SymbolConfigObject.FindCorrelatingLibIf(SymbolConfigObject.IECVARACCESS_LIB, new[] { SymbolConfigObject.IECVARACCESS_LIB }, out found);
            Assert.True(found);
        }

        [Fact]
        public void TheAttributeFilterLetsAllTheListedOrNoNamesPass()
        {
            var config = new SymbolConfigObject();
            Assert.True(config.GetMatcherForFilterType(0, "")("anything"));
            Predicate<string> listed = config.GetMatcherForFilterType(1, "OPC; unit ,range");
            Assert.True(listed("unit"));
            Assert.True(listed("OPC"));
            Assert.False(listed("other"));
            Assert.False(config.GetMatcherForFilterType(2, "unit")("unit"));

            // Without OPC UA no attributes go into the symbols.
            config.SymbolAttributeFilterType = 0;
            Assert.Equal(2, config.EffectiveSymbolAttributeFilterType);
            config.SupportOPCUA = true;
            Assert.Equal(0, config.EffectiveSymbolAttributeFilterType);
        }

        [Fact]
        public void TheUsedConfigurationIsStoredBackIntoTheObject()
        {
            var config = new SymbolConfigObject();
            var used = new SymbolConfigSignatureTable(new List<ISymbolConfigSignature> { null, null });
            config.SelectedSignatures.Add(null);

            used.UpdateCollection(config.SelectedSignatures);
            Assert.Equal(2, config.SelectedSignatures.Count);

            new SymbolConfigSignatureTable(config.SelectedSignatures).UpdateCollection(config.SelectedSignatures);
            Assert.Equal(2, config.SelectedSignatures.Count);
        }

        [Fact]
        public void WithoutACompiledApplicationNoSymbolCodeIsGenerated()
        {
            SystemInstances.Engine.Initialize();
            var config = new SymbolConfigObject();
            bool bRunStart;
            SymbolConfigSignatureTable usedSignatures, usedTypes;

            Assert.Null(config.GenerateLanguageModelAndXmlExportFile(out bRunStart, out usedSignatures, out usedTypes));
            Assert.False(bRunStart);
            Assert.NotNull(usedSignatures);
        }
    }
}
