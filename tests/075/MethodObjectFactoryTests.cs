/*
 * Checks the argument rules of batch creation for the two method factories, which ComponentManager
 * creates from their guids. The guids are kept internal so that MethodObjectTests creates the same
 * factories.
 */
using System;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using Xunit;

namespace Tests.P075
{
    [Collection("Projects of the engine")]
    public class MethodObjectFactoryTests
    {
        internal static readonly Guid POUMethodFactory = new Guid("{6D2D77C4-2B7E-4A58-9D1C-3F2E0B5C7A11}");
        internal static readonly Guid InterfaceMethodFactory = new Guid("{0C5E8F3A-7B41-4E29-A6D8-52F1C9B3E760}");

        [Fact]
        public void BatchCreationNeedsTheDeclarationAndForAPOUMethodItsLanguage()
        {
            var pouMethods = (IObjectFactory)ComponentManager.Singleton.CreateInstance(POUMethodFactory);
            var interfaceMethods = (IObjectFactory)ComponentManager.Singleton.CreateInstance(InterfaceMethodFactory);
            // A null array is refused with ArgumentNullException, not with a count error.
            Assert.Throws<ArgumentNullException>(() => pouMethods.Create((string[])null));
            // For a POU method the declaration alone is too few arguments; MethodObjectTests
            // passes the implementation factory guid as the second one.
            Assert.Throws<BatchTooFewArgumentsException>(() => pouMethods.Create(new[] { "METHOD M" }));
            // An interface method needs at least its declaration.
            Assert.Throws<BatchTooFewArgumentsException>(() => interfaceMethods.Create(new string[0]));
        }
    }
}
