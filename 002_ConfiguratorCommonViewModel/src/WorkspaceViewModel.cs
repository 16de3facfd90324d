/*
 * Base for closable workspaces. The constructor captures the current thread's Dispatcher, but only
 * on Windows. The Close and ItemChanged commands raise RequestClose and ItemChange, and both
 * events are posted asynchronously through that dispatcher. Construct the object on the UI thread
 * so its handlers run there. The class also owns an Operators collection, which
 * CreateOperatorViewModelList rebuilds by copying each supplied operator.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Windows.Threading;

namespace Configurator.CommonViewModel
{
    public abstract class WorkspaceViewModel : ViewModelBase
    {
        /// <summary>
        /// Holds a Dispatcher typed as object. It is assigned only in the constructor on Windows,
        /// so elsewhere it stays null.
        /// </summary>
        private object m_Dispatcher;
        /// <summary>
        /// True only for Windows platform IDs, and it gates every dispatch.
        /// </summary>
        private bool pltId;

        /// <summary>
        /// Gets or sets object dispatcher.
        /// </summary>
        public object mainDispatcher
        {
            get { return m_Dispatcher; }
            set { m_Dispatcher = value; }
        }
        /// <summary>
        /// Dispatch the delegate to the thread associated with this model (m_Dispatcher is set in the WorkspaceViewModel constructor)
        /// </summary>
        public void MainDispatcher(DispatcherPriority prior, Action act, bool asynchronous)
        {
            // On a non-Windows platform the action is dropped rather than run inline, so
            // RequestClose and ItemChange never reach their handlers there.
            if (!pltId) return;
            // BeginInvoke queues the action and returns at once, while Invoke blocks until it
            // finishes. Both paths cast mainDispatcher, so a non-Dispatcher value assigned through
            // the setter throws InvalidCastException.
            if (asynchronous)
            {
                ((Dispatcher)mainDispatcher).BeginInvoke(prior, act);
                return;
            }
            ((Dispatcher)mainDispatcher).Invoke(prior, act);
        }

        RelayCommand _closeCommand;
        public ICommand CloseCommand
        {
            get
            {
                // The command is created on first access and cached, so every binding shares one
                // instance.
                if (_closeCommand == null)
                {
                    _closeCommand = new RelayCommand(param => this.OnRequestClose());
                }
                return _closeCommand;
            }
        }

        RelayCommand _itemChanged;
        public ICommand ItemChanged
        {
            get
            {
                if (_itemChanged == null)
                {
                    _itemChanged = new RelayCommand(param => this.OnItemChanged());
                }
                return _itemChanged;
            }
        }
        #region Public Events

        public event EventHandler RequestClose;
        public event EventHandler ItemChange;
        #endregion Public Events

        #region Protected Methods
        private void OnRequestClose()
        {
            // Copying the delegate to a local keeps it from becoming null between the check and
            // the call. The lambda uses the subscribers present at this moment, even if they
            // unsubscribe before the dispatcher runs it.
            EventHandler handler = RequestClose;

            if (handler != null)
            {
                MainDispatcher(DispatcherPriority.Normal, new Action(() => { handler(this, EventArgs.Empty); }), true);
            }
        }

        private void OnItemChanged()
        {
            EventHandler handler = ItemChange;

            if (handler != null)
            {
                MainDispatcher(DispatcherPriority.Normal, new Action(() => { handler(this, EventArgs.Empty); }), true);
            }
        }

        /// <summary>
        /// Chains to the main constructor with an empty display name, so the dispatcher is still
        /// captured.
        /// </summary>
        protected WorkspaceViewModel()
            : this(string.Empty)
        { }

        public WorkspaceViewModel(string displayName)
            : base(displayName)
        {
            // Dispatcher.CurrentDispatcher belongs to the constructing thread and is created if
            // that thread has none. Later events go to that thread.
            PlatformID platform = Environment.OSVersion.Platform;
            pltId = platform == PlatformID.Win32S
                || platform == PlatformID.Win32Windows
                || platform == PlatformID.Win32NT
                || platform == PlatformID.WinCE;
            if (pltId)
            {
                m_Dispatcher = Dispatcher.CurrentDispatcher;
            }
        }

        #endregion Protected Methods

        #region Public Properties

        /// <summary>
        /// Initialised at the field, so Operators starts non-null. The protected setter lets a
        /// subclass replace it.
        /// </summary>
        ObservableCollection<OperatorViewModel> m_Operators = new ObservableCollection<OperatorViewModel>();

        /// <summary> Get/Set operator grid datasource. </summary>
        public ObservableCollection<OperatorViewModel> Operators
        {
            get { return m_Operators; }
            protected set { m_Operators = value; }
        }
        public void CreateOperatorViewModelList(OperatorViewModel[] list)
        {
            // The list is cleared first, so passing null leaves Operators empty and returns before
            // RaiseUpdated is called.
            m_Operators.Clear();
            if (list == null)
                return;
            foreach (var op in list)
            {
                // Each entry is a field-by-field copy, so editing Operators does not change the
                // objects in the passed array. A null element throws NullReferenceException at
                // op.Name.
                m_Operators.Add(new OperatorViewModel()
                {
                    Name = op.Name,
                    FirstIP = op.FirstIP,
                    SecondIP = op.SecondIP,
                    FirstPort = op.FirstPort,
                    SecondPort = op.SecondPort,
                    NetworkType = op.NetworkType,
                    APN = op.APN,
                    CSDFirstPCNOrlan = op.CSDFirstPCNOrlan,
                    CSDSecondPCNOrlan = op.CSDSecondPCNOrlan,
                    CSDFirstQueryOrlan = op.CSDFirstQueryOrlan,
                    CSDSecondQueryOrlan = op.CSDSecondQueryOrlan,
                    VoiceFirstPCNOrlan = op.VoiceFirstPCNOrlan,
                    VoiceSecondPCNOrlan = op.VoiceSecondPCNOrlan,
                    VoiceFirstQueryOrlan = op.VoiceFirstQueryOrlan,
                    VoiceSecondQueryOrlan = op.VoiceSecondQueryOrlan,
                    ThirdIP = op.ThirdIP,
                    ThirdPort = op.ThirdPort,
                    LanComFirstIP = op.LanComFirstIP,
                    LanComFirstPort = op.LanComFirstPort,
                    LanComGateWay = op.LanComGateWay,
                    LanComIP = op.LanComIP,
                    LanComSecondIP=op.LanComSecondIP,
                    LanComSecondPort=op.LanComSecondPort,
                    LanComSubNetMask=op.LanComSubNetMask,
                   PrimaryDNS=op.PrimaryDNS,
                   SecondaryDNS=op.SecondaryDNS,
                   TKFirstPCNOrlan=op.TKFirstPCNOrlan,
                   TKSecondPCNOrlan=op.TKSecondPCNOrlan,
                   DHCP=op.DHCP,
                   RemoteUpdateAPN=op.RemoteUpdateAPN,
                   UserName=op.UserName,
                   Password=op.Password,
                   UpdateUserName=op.UpdateUserName,
                    UpdatePassword=op.UpdatePassword
                }
                    );
            }
            // RaiseUpdated runs once after all entries have been added, not once per operator.
            RaiseUpdated();
        }
        #endregion Public Methods
    }
}
