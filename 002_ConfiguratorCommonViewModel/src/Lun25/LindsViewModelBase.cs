/*
 * Hands the lind bus options to the page by reading and writing the LindBusSettings model
 * directly, while the lind rows are copied into a list once when the page is built.
 */
using System.Collections.Generic;
using System.Linq;

namespace Configurator.CommonViewModel.Lun25
{
    /// <summary>
    /// The lind bus page of a Lun 25 family panel, over its device's lind rows.
    /// </summary>
    public abstract class LindsViewModelBase<TLind> : DecoratorViewModelBase
    {
        protected LindsViewModelBase(LindBusSettings bus, IEnumerable<TLind> linds) : base(bus)
        {
            // ToList enumerates the sequence once, so a lazy source is not run again on each
            // access.
            Linds = linds.ToList();
        }

        private LindBusSettings Bus => (LindBusSettings)_model;

        public List<TLind> Linds { get; }

        /// <summary>
        /// Recomputed on every read, so it follows any lind's Enabled as it changes.
        /// </summary>
        public bool BusEnabled => Bus.BusEnabled;

        public bool CheckLindNotifSound
        {
            get => Bus.CheckLindNotifSound;
            set => Bus.CheckLindNotifSound = value;
        }

        public bool KeyboardSirenEnable
        {
            get => Bus.KeyboardSirenEnable;
            set => Bus.KeyboardSirenEnable = value;
        }
    }
}
