namespace Configurator.CommonViewModel
{
    /// <summary>
    /// A view model over one model object, which subclasses cast to the configuration type they
    /// edit.
    /// </summary>
    public abstract class DecoratorViewModelBase : ViewModelBase
    {
        protected readonly object _model;

        protected DecoratorViewModelBase(object model)
        {
            _model = model;
        }
    }
}
