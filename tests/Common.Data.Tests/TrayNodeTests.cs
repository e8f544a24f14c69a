/*
 * Builds a tray that holds one assembly, which holds one model, and checks deep cloning with an
 * old-to-new id map, the tray's resin list and default resin, disposal, and the rules for which
 * nodes each node type accepts.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Data.Helpers.Resins;
using Common.Data.Nodes;
using Xunit;

namespace Common.Data.Tests
{
    public class TrayNodeTests
    {
        /// <summary>
        /// Both nodes are added through the tray, and ParentId sets where each one hangs, so the
        /// model ends up under the assembly.
        /// </summary>
        private static TrayNode BuildTray(out AssemblyNode assembly, out ModelNode model)
        {
            var tray = new TrayNode("tray-1") { Name = "tray" };
            assembly = new AssemblyNode { Name = "assembly", TrayId = tray.Id, ParentId = tray.Id };
            Assert.True(tray.TryAddChild(assembly));
            model = new ModelNode { Name = "model", TrayId = tray.Id, ParentId = assembly.Id };
            Assert.True(tray.TryAddChild(model));
            return tray;
        }

        [Fact]
        public void TrayTreeClonesDeeplyAndListsItsResins()
        {
            var tray = BuildTray(out var assembly, out var model);
            var white = new MaterialResin(1) { Name = "VeroWhite", ResinPrimary = 1 };
            var black = new MaterialResin(2) { Name = "VeroBlack", ResinPrimary = 5 };
            var dmOnly = new MaterialResin(3) { Name = "Agilus", ResinPrimary = 9, UseInDmOnly = true };
            tray.ResinList.AddRange(new[] { white, black, dmOnly });
            model.Resin = white;

            Assert.Equal(new[] { "VeroWhite", "VeroBlack", "Agilus" }, tray.Resins.Select(r => r.Name));
            // The default resin here is the second resin listed, not the first.
            Assert.Same(black, tray.DefaultResin);
            Assert.Equal(new[] { "VeroWhite" }, tray.GetBaseResinsFromMaterialNames(new List<string> { "VeroWhite" }));
            Assert.True(tray.FlatChildren.ContainsKey(assembly.Id) && tray.FlatChildren.ContainsKey(model.Id));

            IReadOnlyDictionary<string, string> ids;
            // The returned map goes from each clone's id back to the id of the node it was copied
            // from.
            var clone = tray.Clone(out ids, true) as TrayNode;

            Assert.NotNull(clone);
            Assert.NotEqual(tray.Id, clone.Id);
            var clonedAssembly = Assert.IsType<AssemblyNode>(Assert.Single(clone.Children));
            var clonedModel = Assert.IsType<ModelNode>(Assert.Single(clonedAssembly.Children));
            Assert.Equal(clone.Id, clonedAssembly.ParentId);
            Assert.Equal(clonedAssembly.Id, clonedModel.ParentId);
            Assert.Equal("model", clonedModel.Name);
            // Resins are shared by reference, while the nodes themselves are copied.
            Assert.Same(white, clonedModel.Resin);
            Assert.Equal(tray.Id, ids[clone.Id]);
            Assert.Equal(assembly.Id, ids[clonedAssembly.Id]);
            Assert.Equal(model.Id, ids[clonedModel.Id]);

            // A change to the clone's name leaves the original unchanged.
            clonedModel.Name = "changed";
            Assert.Equal("model", model.Name);
        }

        [Fact]
        public void ClearingTheResinsOnDisposeRaisesResinsChanged()
        {
            var tray = BuildTray(out _, out var model);
            tray.ResinList.Add(new MaterialResin(1) { Name = "VeroWhite" });
            var raised = 0;
            tray.ResinsChanged += () => raised++;

            // Dispose raises ResinsChanged once, leaves Resins null and empties the children.
            tray.Dispose();

            Assert.Equal(1, raised);
            Assert.Null(tray.Resins);
            Assert.Empty(tray.Children);
        }

        [Fact]
        public void AssemblyTakesOnlyModelsAndModelTakesNoChildren()
        {
            BuildTray(out var assembly, out var model);

            // An assembly refuses another assembly by returning false, while a model throws
            // NotSupportedException for any child.
            Assert.False(assembly.TryAddChild(new AssemblyNode()));
            Assert.Single(assembly.Children);
            Assert.Throws<System.NotSupportedException>(() => model.TryAddChild(new ModelNode()));
        }
    }
}
