using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Configurator.CommonViewModel
{
    /// <summary>
    /// A page that fills its fields from one of the operator presets.
    /// </summary>
    public abstract class OperatorChoiceViewModelBase : DecoratorViewModelBase
    {
        /// <param name="operators">The workspace's operators; the list is refilled in place when
        /// the operators are loaded, so the names follow it.</param>
        protected OperatorChoiceViewModelBase(object model, ObservableCollection<OperatorViewModel> operators) : base(model)
        {
            m_Operators = operators;
        }

        public ObservableCollection<OperatorViewModel> m_Operators { get; }

        public List<string> OperatorName => m_Operators.Select(o => o.Name).ToList();

        /// <summary>
        /// The preset chosen on the page; it is not part of the configuration.
        /// </summary>
        public string SelectedOperatorName { get; set; }
    }
}
