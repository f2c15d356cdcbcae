/*
 * Checks the embedded diff viewer factory that the project compare uses for devices. It accepts
 * the device object and explicit connector types and refuses the application object type. A viewer
 * it creates keeps the two labels given for the compared projects, and with no objects named it
 * counts no differences and offers no next one.
 */
using System;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProjectCompare;
using Tests.P034;
using Xunit;

namespace Tests.P027
{
    public class DeviceObjectCompareTests
    {
        [Fact]
        public void TheCompareServesDeviceObjectsAndConnectorsWithItsOwnViewer()
        {
            var factory = ApplicationObjectTests.Create<IEmbeddedDiffViewerFactory>("{83132DD3-7AE4-43df-A185-69E1AA5ADEE3}");
            Assert.True(factory.AcceptsObjectType(typeof(IDeviceObject5), new Type[0]));
            Assert.True(factory.AcceptsObjectType(typeof(IExplicitConnector), null));
            Assert.False(factory.AcceptsObjectType(typeof(ApplicationObject), null));

            IEmbeddedDiffViewer viewer = factory.Create(1, Guid.Empty, 2, Guid.Empty, false, false, false, "Project", "Other");
            // The using block disposes the viewer's control whatever the assertions do.
            using (viewer.EmbeddedControl)
            {
                Assert.Equal("Project", viewer.LeftLabel);
                Assert.Equal("Other", viewer.RightLabel);
                Assert.Equal(0, viewer.AdditionsCount + viewer.DeletionsCount + viewer.ChangesCount);
                Assert.False(viewer.CanNextDiff);
            }
        }
    }
}
