/*
 * Checks the shared view-model layer with small subclasses and counters instead of a running app.
 * The workspace tests check that operators are copied and how often Updated fires. The
 * hierarchical command tests check that a category's events are relayed. The device test loads an
 * all-0xFF image into a Lun 11 mod8 device model and serializes the resulting configuration.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Configurator.CommonViewModel;
using NorbeRex.Lun11Mod8.Model;
using NorbeRex.SharedResources;
using NorbeRex.SharedResources.Interfaces;
using NorbeRex.Lun25Mod2_4G.ViewModel;
using Xunit;

namespace Configurator.Tests
{
    public class CommonViewModelTests
    {
        /// <summary>
        /// Gives the workspace view model a parameterless constructor with a fixed name for the
        /// tests.
        /// </summary>
        class Workspace : WorkspaceViewModel
        {
            public Workspace() : base("workspace") { }
        }

        /// <summary>
        /// Counts the Update calls that reach it and raises Updated or Refreshed on demand.
        /// </summary>
        class Category : ViewModelBase
        {
            public Category() : base("category") { }
            public int Updates;
            public override void Update() => Updates++;
            public void Change() => RaiseUpdated();
            public void Reload() => RaiseRefreshed();
        }

        [Fact]
        public void CreateOperatorViewModelList_CopiesOperatorsAndRaisesUpdatedOnce()
        {
            var workspace = new Workspace();
            int updated = 0;
            workspace.Updated += (s, e) => updated++;
            var source = new OperatorViewModel { Name = "First", FirstIP = "192.0.2.1", DHCP = true, UpdatePassword = "pw" };

            workspace.CreateOperatorViewModelList(new[] { source });
            // Changing the source after the call shows the list holds a copy: the asserts still
            // see "First".
            source.Name = "Changed";

            var copy = Assert.Single(workspace.Operators);
            Assert.NotSame(source, copy);
            Assert.Equal(("First", "192.0.2.1", true, "pw"), (copy.Name, copy.FirstIP, copy.DHCP, copy.UpdatePassword));
            Assert.Equal(1, updated);

            // A null list empties Operators without raising Updated again, so the count stays 1.
            workspace.CreateOperatorViewModelList(null);
            Assert.Empty(workspace.Operators);
            Assert.Equal(1, updated);
        }

        [Fact]
        public void HierarchicalCommand_RelaysItsCategoryEvents()
        {
            var category = new Category();
            var child = new HierarchicalCommandViewModel("child", null);
            var node = new HierarchicalCommandViewModel("node", category, new List<HierarchicalCommandViewModel> { child });
            int updated = 0;
            var changed = new List<string>();
            node.Updated += (s, e) => updated++;
            ((INotifyPropertyChanged)node).PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            // Together these three calls give one Updated on the node, one PropertyChanged with a
            // null name (all properties) and one Update on the category.
            category.Change();
            category.Reload();
            node.Update();

            Assert.Equal(1, updated);
            Assert.Equal(new string[] { null }, changed);
            Assert.Equal(1, category.Updates);
            Assert.Same(child, Assert.Single(node.ChildCategories));
            // A node built with a child list starts expanded; a child built without one keeps
            // ChildCategories null, not empty.
            Assert.True(node.IsExpanded);
            Assert.Null(child.ChildCategories);
        }

        [Fact]
        public void RelayCommand_AsksItsPredicate()
        {
            int runs = 0;
            bool allowed = false;
            var command = new RelayCommand(p => runs++, p => allowed);
            Assert.False(command.CanExecute(null));
            allowed = true;
            Assert.True(command.CanExecute(null));
            command.Execute(null);
            Assert.Equal(1, runs);
        }

        [Fact]
        public void Image_ErasedMemoryReadsAsEmptyStrings_AndTheConfigurationSavesAsAFile()
        {
            var device = new NorbeRex.Lun11Mod8.ViewModel.Lun11M8DeviceViewModel();
            // Each buffer is replaced by 0xFF bytes of the same length, keeping its base address
            // and type, so the device loads erased memory.
            var erased = device.Configurations()
                .Select(c => (IConfigurationDto)new ConfigurationDto(Enumerable.Repeat((byte)0xFF, c.Buffer.Length).ToArray(), c.BaseAddress, c.TypeConfig))
                .ToList();

            device.LoadFromConfigurationDto(erased);

            var configuration = (Lun11M8Configuration)device.Configuration;
            // Erased bytes read back as empty strings, and the empty MasterPassword serializes as
            // a self-closing element.
            Assert.Equal(("", ""), (configuration.MasterPassword, configuration.LanCom.WifiApn));
            var file = new StringWriter();
            PluginRules.Serializer(device).Serialize(file, configuration);
            Assert.Contains("<MasterPassword />", file.ToString());
        }
    }
}
