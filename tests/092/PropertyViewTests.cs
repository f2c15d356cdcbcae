/*
 * Builds the property view and its node item factory through the component manager and checks them
 * as a host would. One test gives the view a provider whose single root holds a child row. It
 * selects that row, edits its value through the tree table interface and catches the change event.
 * Another test reads access rights for a property that has nothing stored. The last one paints a
 * gradient in both looks and checks that painting resolves a named colour.
 */
using System;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.PropertyView;
using Xunit;
using View = PELTELOR.ElreVia.PropertyView.PropertyView;

namespace Tests.P092
{
    /// <summary>The property view, its node item factory and the gradient control, created as the host creates them.</summary>
    public class PropertyViewTests
    {
        /// <summary>
        /// Minimal model provider: the view reads its roots from PropertyRootNodes, which the test
        /// sets before handing the provider over.
        /// </summary>
        class Provider : IPropertyViewModelProvider
        {
            public IPropertyViewNode[] PropertyRootNodes { get; set; }

            public string ProviderName { get { return "Test"; } }
        }

        /// <summary>
        /// Builds a node with a fresh item from the factory, then renames the item after attaching
        /// it, so a caller can check that the node's item still carries stName.
        /// </summary>
        static IPropertyViewNode Node(string stName, object value)
        {
            var factory = (IPropertyViewNodeItemFactory)ComponentManager.Singleton.CreateInstance(new Guid("{2464F36C-FAA7-4680-AB6D-44DA67CA9035}"));
            IPropertyViewNode node = factory.CreatePropertyViewNode();
            IPropertyViewItem item = factory.CreatePropertyViewItem();
            item.Name = stName;
            item.DataObject = value;
            node.Item = item;
            // The node keeps a copy of the item.
            item.Name = "changed";
            return node;
        }

        [Fact]
        public void TheFactorysViewShowsTheProvidersNodesAndHandsAnEditedValueToItsSubscribers()
        {
            SystemInstances.Engine.Initialize();
            var factory = (IViewFactory)ComponentManager.Singleton.CreateInstance(new Guid("{458169A4-3ABD-4340-AB70-8B75496D76AA}"));
            using (var view = (View)factory.Create())
            {
                IPropertyViewNode parent = Node("Size", null);
                IPropertyViewNode width = Node("Width", 10);
                parent.AppendChild(width);
                view.SetPropertyModelProvider(new Provider { PropertyRootNodes = new[] { parent } });
                view.UpdateModel();

                Assert.Same(parent, view.PropertyRootNodes.Single());
                // Passes only because of the rename inside Node, which changed the caller's item
                // to "changed" after it was attached.
                Assert.Equal("Size", parent.Item.Name);
                Assert.Same(width, parent.GetChild("Width"));
                view.ChangeSelection(new[] { width }); // the root is the provider's sentinel: its children are the rows
                Assert.Same(width, view.GetSelectedNodes().Single());

                PropertyViewModelEventArgs args = null;
                view.ChangedViewProperties += (sender, e) => args = e;
                ((ITreeTableNode)width).SetValue(1, 20);
                Assert.Same(width, args.Nodes.Single());
                Assert.Equal(20, args.Values[0]);
            }
        }

        [Fact]
        public void TheAccessRightsOfAPropertyWithoutStoredRightsAndWithoutUserManagementAreEmpty()
        {
            SystemInstances.Engine.Initialize();
            // A fresh random Guid has no stored rights, and with no user management configured the
            // dialog input yields no entries.
            var rights = new InputForAccessRightsDialog(null, Guid.NewGuid(), true);
            Assert.Empty(rights.GetEntriesForPropertyDialog());
            Assert.True(rights.NoUserMgmtConfigured);
        }

        [Fact]
        public void TheGradientControlPaintsEachLookResolvingANamedColour()
        {
            var control = (GradientControl)ComponentManager.Singleton.CreateInstance(new Guid("{2760E4CB-FB2D-4487-924C-A24B641EE412}"));
            using (control)
            using (var background = new Bitmap(100, 50))
            {
                // Background and size are both 100 by 50, and the centre point passed below, (50,
                // 25), lies at their middle.
                control.BackgroundImage = background;
                control.SetSize(new Size(100, 50));
                foreach (GradientLookType look in new[] { GradientLookType.Linear, GradientLookType.Round })
                {
                    // A new ColorOrNamedColor on each pass, so each look proves its own
                    // resolution: Color starts as Black and painting must replace it with the Red
                    // held in NamedColor.
                    var named = new ColorOrNamedColor(Color.Black) { NamedColor = new object[] { Color.Red, "Alarm", null } };
                    control.Initialize(new GradientView(named, new ColorOrNamedColor(Color.Blue), 0, new Point(50, 25),
                        look, 0, 0, new ColorOrNamedColor(Color.Black), null));
                    control.PaintGradient();
                    Assert.Equal(Color.Red, named.Color);
                }
            }
        }
    }
}
