using Configurator.CommonViewModel;
using NorbeRex.Lun11Mod3.Model;

namespace NorbeRex.Lun11Mod3.ViewModel
{
	/// <summary>
	/// Base of the view models built on the configuration proxy: the proxy, the status image and
	/// the refresh of every binding.
	/// </summary>
	public abstract class SimBaseViewModel : ViewModelBase
	{
		protected readonly BaseLun11M3ConfigurationProxy _model;

		protected SimBaseViewModel(BaseLun11M3ConfigurationProxy model)
		{
			_model = model;
		}

		/// <summary>
		/// Name of the status image that ChangeImagePath picks.
		/// </summary>
		public string ImagePath { get; protected set; }

		protected virtual void ChangeImagePath()
		{
		}

		/// <summary>
		/// Picks the status image and tells the bindings of the view model (the callers pass this)
		/// that every property changed.
		/// </summary>
		protected void UpdateBinding(object viewModel)
		{
			ChangeImagePath();
			OnPropertyChanged(null);
		}
	}
}
