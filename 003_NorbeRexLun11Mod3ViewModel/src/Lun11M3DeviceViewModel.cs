/*
 * Builds the Lun 11 mod3 device page. It wraps the configuration in a proxy with a new key list,
 * registers the configuration as the one memory block at BaseAddress, and creates one category
 * view model per page. Most pages get the configuration itself, and the wireless system and
 * wireless zones pages get the proxy. The GPRS, Voice, LAN and TK-17 pages also get the base
 * class's Operators collection. Update and UpdateCategory pass refresh requests down to those
 * category view models.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Configurator.CommonViewModel;
using Languages;
using NorbeRex.Lun11Mod3.Model;
using NorbeRex.SharedResources.Enums;
using NorbeRex.SharedResources.Interfaces;

namespace NorbeRex.Lun11Mod3.ViewModel
{
	/// <summary>
	/// The Lun 11 mod3 plug-in: its configuration, one category per page and the configuration as
	/// the panel's memory holds it (one block at BaseAddress, keys included).
	/// </summary>
	public class Lun11M3DeviceViewModel : DeviceViewModelBase
	{
		public const int BaseAddress = 0;

		private readonly Lun11M3ConfigurationProxy _proxy;

		/// <summary>
		/// The plug-in scan's instance, with the default configuration.
		/// </summary>
		public Lun11M3DeviceViewModel()
			: this(new Lun11M3Configuration(), null)
		{
		}

		/// <summary>
		/// configuration: a Lun11M3Configuration read from a file.
		/// </summary>
		public Lun11M3DeviceViewModel(object configuration, IConnectedDevice device)
			: base("Lun 11 mod3", DeviceType.Lun11M3, configuration)
		{
			// The cast needs a Lun11M3Configuration: any other object type throws
			// InvalidCastException, while null passes through into the proxy.
			_proxy = new Lun11M3ConfigurationProxy((Lun11M3Configuration)configuration, new Lun11M3AdditionalConfiguration());
			ConfigurationProxy = _proxy;
			ConfigurationAdditional = _proxy.AdditionalConfiguration;
			// The key list comes from the new Lun11M3AdditionalConfiguration, so it starts from
			// GroupCount (16) default entries rather than from the loaded file.
			ConfigurationGroupPasswords = _proxy.AdditionalConfiguration.GroupPasswords;
			// Registers the configuration object at address 0. The pages built below edit this
			// same object.
			AddBlock(BaseAddress, _proxy.Configuration);
			Lun11M3Configuration config = _proxy.Configuration;
			// Categories keep this order. Operators is the base class's collection and is handed
			// to the four channel pages.
			Categories = new ReadOnlyCollection<HierarchicalCommandViewModel>(new List<HierarchicalCommandViewModel>
			{
				new HierarchicalCommandViewModel("Groups", new GroupsViewModel(config)),
				new HierarchicalCommandViewModel(Language.AutoArming, new StageGroupsViewModel(config)),
				new HierarchicalCommandViewModel(Language.Zones, new ZonesViewModel(config)),
				new HierarchicalCommandViewModel("Extenders", new ExtendersViewModel(config)),
				new HierarchicalCommandViewModel("Keyboards", new KeyboardsViewModel(config)),
				new HierarchicalCommandViewModel("Linds", new LindsViewModel(config)),
				new HierarchicalCommandViewModel(Language.ControlPanelOutputs, new OutsViewModel(config)),
				new HierarchicalCommandViewModel("MRV-8", new MRV8ViewModel(config)),
				new HierarchicalCommandViewModel(Language.FireDetection, new FireViewModel(config)),
				new HierarchicalCommandViewModel("Wireless system", new WirelessSystemViewModel(_proxy)),
				new HierarchicalCommandViewModel("Wireless zones", new WirelesZonesViewModel(_proxy)),
				new HierarchicalCommandViewModel("Wireless sirens", new WirelesSirensViewModel(config)),
				new HierarchicalCommandViewModel("Wireless outputs", new WirelessOutputsViewModel(config)),
				new HierarchicalCommandViewModel("GPRS", new GprsViewModel(config, Operators)),
				new HierarchicalCommandViewModel("Voice", new VoiceViewModel(config, Operators)),
				new HierarchicalCommandViewModel("LAN", new LanComViewModel(config, Operators)),
				new HierarchicalCommandViewModel("TK-17", new TK17ViewModel(config, Operators)),
				new HierarchicalCommandViewModel("Dozor", new DozorViewModel(config)),
				new HierarchicalCommandViewModel("Dozor camera", new DozorCameraViewModel(config)),
				new HierarchicalCommandViewModel(Language.RemoteUpdate, new FtpSettingsViewModel(config)),
				new HierarchicalCommandViewModel(Language.Additional, new AdditionalViewModel(config))
			});
		}

		public ReadOnlyCollection<HierarchicalCommandViewModel> Categories { get; }

		/// <summary>
		/// param: the category view model to read the configuration again.
		/// </summary>
		public override void UpdateCategory(object param)
		{
			(param as ViewModelBase)?.Update();
		}

		/// <summary>
		/// Refreshes each category in list order. UpdateCategory refreshes just one, and does
		/// nothing when its param is not a ViewModelBase.
		/// </summary>
		public override void Update()
		{
			foreach (var category in Categories)
				category.Update();
		}
	}
}
