/*
 * Wraps each configured output in an OutViewModel, numbering them from 1 and labelling the device
 * it sits on.
 */
using System.Collections.Generic;
using System.Globalization;
using Configurator.CommonViewModel;
using NorbeRex.Lun11Mod3.Model;

namespace NorbeRex.Lun11Mod3.ViewModel
{
	/// <summary>
	/// The outputs PGM1-PGM28: four of the panel, then three of each extender.
	/// </summary>
	public class OutsViewModel : ViewModelBase
	{
		private const int OwnOutCount = 4;
		private const int ExtenderOutCount = 3;

		public OutsViewModel(Lun11M3Configuration configuration)
		{
			Outs = new List<OutViewModel>();
			for (int i = 0; i < configuration.Outs.Length; i++)
			{
				// The first four outputs get "-"; after that each run of three shares an extender
				// number, e.g. i = 4 to 6 give (i-4)/3+1 = 1 and i = 7 gives 2.
				string extender = i < OwnOutCount ? "-" : ((i - OwnOutCount) / ExtenderOutCount + 1).ToString(CultureInfo.InvariantCulture);
				Outs.Add(new OutViewModel(configuration.Outs[i], i + 1, extender));
			}
		}

		public List<OutViewModel> Outs { get; }
	}
}
