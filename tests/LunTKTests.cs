/*
 * Checks the LunTK plug-in, which has only GPRS, FTP and additional pages, through those page view
 * models and its LunTKConfiguration. Edited changes the master password, CID code, time source,
 * SNTP address, DST end month, APN and FTP port. The round trips expect one memory block, or the
 * saved XML, to rebuild a device with identical serialized output. Further tests cover the
 * time-source radios, the DST start fields, the CID reset command and port text outside the 16-bit
 * range.
 */
using System;
using System.IO;
using System.Linq;
using NorbeRex.LunTK.Model;
using NorbeRex.LunTK.ViewModel;
using NorbeRex.SharedResources;
using NorbeRex.SharedResources.Enums;
using NorbeRex.SharedResources.Interfaces;
using Xunit;

namespace Configurator.Tests
{
    public class LunTKTests : PluginRules
    {
        static LunTKDeviceViewModel Edited()
        {
            var device = new LunTKDeviceViewModel();
            var additional = Page<AdditionalViewModel>(device);
            additional.MasterPassword = "4321";
            additional.InternalCodeCid = 456;
            additional.BtSntp = true;
            additional.SntpIp = "time.example.org";
            // The end month is picked from its list by index.
            additional.MonthEndSelect = additional.MonthEndList[11];
            Page<GprsViewModel>(device).APN = "internet";
            Page<FtpSettingsViewModel>(device).Port = 2121;
            return device;
        }

        [Fact]
        public void MemoryImage_ReadIntoAFreshPlugIn_GivesTheSameConfiguration()
        {
            var device = Edited();
            // The whole image is one block; its buffer is copied into a new ConfigurationDto
            // before loading.
            var block = Assert.Single(device.Configurations());

            var read = new LunTKDeviceViewModel();
            read.LoadFromConfigurationDto(new IConfigurationDto[] { new ConfigurationDto(block.Buffer.ToArray(), block.BaseAddress, block.TypeConfig) });

            Assert.Equal(Xml(device), Xml(read));
        }

        [Fact]
        public void File_OpenedThroughTheFileConstructor_KeepsEveryValueAndEachPageHasItsSection()
        {
            var device = Edited();
            var xml = Xml(device);

            var opened = (LunTKDeviceViewModel)Activator.CreateInstance(typeof(LunTKDeviceViewModel), Serializer(device).Deserialize(new StringReader(xml)), null);

            Assert.Equal(xml, Xml(opened));
            Assert.Equal(DeviceType.LunTK_A, opened.Id);
            Assert.Equal(new[] { "GprsViewModel", "FtpSettingsViewModel", "AdditionalViewModel" },
                opened.Categories.Select(c => c.CategoryViewModel.GetType().Name));
        }

        [Fact]
        public void Additional_TimeSourceDaylightSavingAndCidReset()
        {
            var device = new LunTKDeviceViewModel();
            var config = (LunTKConfiguration)device.Configuration;
            var additional = Page<AdditionalViewModel>(device);
            Assert.True(additional.BtNotUse);

            additional.BtPcn = true;
            additional.BtNotUse = false;
            Assert.Equal((false, true, false), (additional.BtNotUse, additional.BtPcn, additional.BtSntp));

            // The default start month is the third list entry.
            Assert.Equal(additional.MonthStartList[2], additional.MonthStartSelect);
            additional.WeekStartSelect = "1";
            additional.MonthStartSelect = additional.MonthStartList[0];
            additional.DayStartSelect = additional.DayStartList[6];
            // Week "1" stores 1, month entry 0 stores 1 and day entry 6 stores 6. Months are
            // therefore stored as one past their list index, while days keep their index.
            Assert.Equal((1, 1, 6), (config.DstStartWeek, config.DstStartMonth, config.DstStartDay));

            additional.InternalCodeCid = 999;
            additional.ExternalCodeCid = 100;
            // The reset command sets both CID codes to 120, whatever values they held.
            additional.ResetCidCommand.Execute(null);
            Assert.Equal((120, 120), (config.InternalCodeCid, config.ExternalCodeCid));
        }

        [Fact]
        public void Gprs_TextThatIsNoPortKeepsTheStoredPort()
        {
            var device = new LunTKDeviceViewModel();
            var config = (LunTKConfiguration)device.Configuration;
            var gprs = Page<GprsViewModel>(device);
            gprs.FirstPort = "5000";
            gprs.SecondPort = "6000";

            // Both texts exceed 65535, so the ports 5000 and 6000 set before remain.
            gprs.FirstPort = "65536";
            gprs.SecondPort = "99999";

            Assert.Equal((5000, 6000), (config.FirstPort, config.SecondPort));
        }
    }
}
