/*
 * Checks that the host's language model manager is the concrete manager, the same object the
 * component manager registers as a system instance. With nothing compiled, it must return null for
 * unknown guids and list no pre-compile contexts.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using Xunit;

namespace Tests.P070
{
    public class LanguageModelManagerTests
    {
        [Fact]
        public void TheHostHandsTheLanguageModelManagerOnToItsPartWhichKnowsNoApplicationUncompiled()
        {
            ILanguageModelManager manager = SystemInstances.LanguageModelMgr;
            Assert.IsType<PELTELOR.ElreVia.LanguageModelManager.LanguageModelManager>(manager);
            Assert.Same(manager, ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>());
            Assert.Null(manager.GetCompileContext(Guid.NewGuid()));
            IPreCompileContext context = null;
            Assert.Null(manager.FindSignature(Guid.NewGuid(), out context));
            Assert.Empty(manager.AllPreCompileContexts(true, true));
        }
    }
}
