/*
 * Checks the shared enum template manager. The first Add for a template guid stores that very
 * instance and returns true. A later Add with the same guid returns false and keeps the first
 * instance, only copying over the new localization table when it has one. A null table does not
 * clear the earlier one, and an unknown guid gives null.
 */
using System;
using System.Collections.Specialized;
using PELTELOR.ElreVia.CommonUtility.GenericValue;
using Xunit;

namespace Tests.P035
{
    public class EnumTemplateManagerTests
    {
        [Fact]
        public void AddStoresOnceAndARepeatOnlyReplacesTheLocalization()
        {
            // A random guid keeps this test's entries apart from anything else stored in the
            // shared singleton.
            var guid = Guid.NewGuid();
            var first = new EnumValueTemplate { TemplateGuid = guid };
            Assert.True(EnumTemplateManager.Singleton.Add(first));
            Assert.Same(first, EnumTemplateManager.Singleton.Get(guid));

            var table = new StringDictionary();
            Assert.False(EnumTemplateManager.Singleton.Add(new EnumValueTemplate { TemplateGuid = guid, LocalizationTable = table }));
            Assert.Same(first, EnumTemplateManager.Singleton.Get(guid));
            Assert.Same(table, first.LocalizationTable);

            Assert.False(EnumTemplateManager.Singleton.Add(new EnumValueTemplate { TemplateGuid = guid }));
            Assert.Same(table, first.LocalizationTable);
            Assert.Null(EnumTemplateManager.Singleton.Get(Guid.NewGuid()));
        }
    }
}
