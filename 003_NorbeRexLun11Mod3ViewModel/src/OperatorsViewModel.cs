using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Configurator.CommonViewModel;

namespace NorbeRex.Lun11Mod3.ViewModel
{
	/// <summary>
	/// Base of the channel view models whose page fills fields from an operator preset: the
	/// workspace's operator list and the chosen name.
	/// </summary>
	public abstract class OperatorsViewModel : ViewModelBase
	{
		protected OperatorsViewModel(ObservableCollection<OperatorViewModel> operators)
		{
			m_Operators = operators;
		}

		public ObservableCollection<OperatorViewModel> m_Operators { get; }

		public List<string> OperatorName
		{
			get { return m_Operators.Select(o => o.Name).ToList(); }
		}

		public string SelectedOperatorName { get; set; }
	}
}
