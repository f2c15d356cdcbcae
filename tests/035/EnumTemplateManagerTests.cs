using System;
using System.Collections.Specialized;
using PELTELOR.ElreVia.CommonUtility.GenericValue;
using Xunit;

namespace Tests.P035
{
    public class EnumTemplateManagerTests
    {
        class Template : IEnumValueTemplate
        {
            public Guid TemplateGuid { get; set; }
            public StringDictionary LocalizationTable { get; set; }
        }

        [Fact]
        public void AddStoresOnceAndARepeatOnlyReplacesTheLocalization()
        {
            var guid = Guid.NewGuid();
            var first = new Template { TemplateGuid = guid };
            Assert.True(EnumTemplateManager.Singleton.Add(first));
            Assert.Same(first, EnumTemplateManager.Singleton.Get(guid));

            var table = new StringDictionary();
            Assert.False(EnumTemplateManager.Singleton.Add(new Template { TemplateGuid = guid, LocalizationTable = table }));
            Assert.Same(first, EnumTemplateManager.Singleton.Get(guid));
            Assert.Same(table, first.LocalizationTable);

            Assert.False(EnumTemplateManager.Singleton.Add(new Template { TemplateGuid = guid }));
            Assert.Same(table, first.LocalizationTable);
            Assert.Null(EnumTemplateManager.Singleton.Get(Guid.NewGuid()));
        }
    }
}
