/*
 * Checks that the POU factory's batch Create rejects a null array, too few arguments and an
 * argument of the wrong type. The two factory guids are internal so other tests can use them.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using Xunit;

namespace Tests.P089
{
    [Collection("Projects of the engine")]
    public class POUObjectFactoryTests
    {
        internal static readonly Guid POUFactory = new Guid("{39C4ED2B-903C-464c-9041-7DF4ECEE9609}");
        internal static readonly Guid STFactory = new Guid("{cc393387-a21c-4f68-a3e3-84c36951965d}");

        [Fact]
        public void BatchCreationChecksItsArguments()
        {
            var factory = (IObjectFactory2)ComponentManager.Singleton.CreateInstance(POUFactory);
            Assert.Throws<ArgumentNullException>(() => factory.Create((string[])null));
            // Four arguments are too few; the next case passes five arguments.
            Assert.Throws<BatchTooFewArgumentsException>(() => factory.Create(new string[4]));
            Assert.Throws<BatchWrongArgumentTypeException>(() => factory.Create(new[] { "", STFactory.ToString(), "", "", "program" }));
        }
    }
}
