namespace Configurator.CommonViewModel.Lun25
{
    /// <summary>
    /// One row of the groups page of a Lun 25 family panel.
    /// </summary>
    public abstract class GroupViewModelBase : DecoratorViewModelBase
    {
        private readonly LindBusSettings _bus;

        protected GroupViewModelBase(GroupSettings group, int number, LindBusSettings bus) : base(group)
        {
            Number = number;
            _bus = bus;
        }

        private GroupSettings Group => (GroupSettings)_model;

        public int Number { get; }

        public bool Enabled
        {
            get => Group.Enabled;
            set => Group.Enabled = value;
        }

        /// <summary>
        /// Seconds; the page takes 0 to 300.
        /// </summary>
        public uint EntryDelay
        {
            get => Group.EntryDelay;
            set => Group.EntryDelay = (ushort)value;
        }

        public uint ExitDelay
        {
            get => Group.ExitDelay;
            set => Group.ExitDelay = (ushort)value;
        }

        public string AdminPassword
        {
            get => Group.AdminPassword;
            set => Group.AdminPassword = value;
        }

        public string FirePassword
        {
            get => Group.FirePassword;
            set => Group.FirePassword = value;
        }

        public bool PermitDistanseOpen
        {
            get => Group.PermitDistanseOpen;
            set => Group.PermitDistanseOpen = value;
        }

        public bool CommonArm
        {
            get => Group.CommonArm;
            set => Group.CommonArm = value;
        }

        public bool UsePanicButton
        {
            get => Group.UsePanicButton;
            set => Group.UsePanicButton = value;
        }

        public bool ChecKeyProtectCopy
        {
            get => Group.KeyProtectCopy;
            set => Group.KeyProtectCopy = value;
        }

        /// <summary>
        /// Key copy protection needs the vandal-proof reader, which the panel has while the lind
        /// bus is in use.
        /// </summary>
        public bool IsVisibleEncryptCheckBox => _bus.BusEnabled;
    }
}
