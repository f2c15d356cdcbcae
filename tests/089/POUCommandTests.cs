using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.POUObject;
using Xunit;

namespace Tests.P089
{
    [Collection("Projects of the engine")]
    public class POUCommandTests
    {
        [Fact]
        public void ImplementInterfacesTakesOneBooleanArgument()
        {
            var command = (ImplementInterfacesCommand)ComponentManager.Singleton.CreateInstance(new Guid("{33A0DD76-F43A-4e2c-BBC6-113810643A0A}"));
            Assert.Equal(new[] { "object", "implementinterfaces" }, command.BatchCommand);
            Assert.Equal(new[] { "True" }, command.CreateBatchArguments(true));

            Assert.Throws<ArgumentNullException>(() => command.ExecuteBatch(null));
            Assert.Throws<BatchTooFewArgumentsException>(() => command.ExecuteBatch(new string[0]));
            Assert.Throws<BatchTooManyArgumentsException>(() => command.ExecuteBatch(new[] { "true", "true" }));
            Assert.Throws<BatchWrongArgumentTypeException>(() => command.ExecuteBatch(new[] { "yes" }));
        }
    }
}
