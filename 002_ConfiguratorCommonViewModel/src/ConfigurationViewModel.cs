/*
 * Abstract base for a device configuration workspace. Subclasses expose their configuration data
 * as untyped objects and convert between their own model and collections of IConfigurationDto,
 * both exporting through Configurations and importing through the LoadFrom overloads. Closing,
 * item-change events and the operator list come from WorkspaceViewModel.
 */
using NorbeRex.SharedResources.Enums;
using NorbeRex.SharedResources.Interfaces;
using System.Collections.Generic;

namespace Configurator.CommonViewModel
{
    public abstract class ConfigurationViewModel : WorkspaceViewModel
    {
        #region Protected Methods

        public ConfigurationViewModel(string displayName)
            : base(displayName)
        {
        }

        #endregion Protected Methods

        #region Public Properties
        public virtual DeviceType Id { get; protected set; }
        public virtual string Version { get; set; }
        public virtual int BootVersion { get; set; }
        /// <summary>
        /// The configuration parts are typed as object, so each subclass picks its concrete types
        /// and callers must cast.
        /// </summary>
        public abstract object Configuration { get; protected set; }
        public abstract object ConfigurationProxy { get; protected set; }
        public abstract object ConfigurationAdditional { get; protected set; }
        public abstract object ConfigurationGroupPasswords { get; protected set; }
        public virtual object Template { get; protected set; }
        public virtual object DataTemplateKey { get; protected set; }
        public virtual string DefaultFileName { get; protected set; }
        public IMonitor Monitor { get; set; }

        /// <summary>
        /// This is a public field rather than a property, so assigning it raises no property-change
        /// notification.
        /// </summary>
        public object _currentCategory;
        #endregion Public Properties

        #region Public Methods

        public abstract IEnumerable<IConfigurationDto> Configurations();

        public abstract void LoadFromConfigurationDto(IEnumerable<IConfigurationDto> configurations);

        /// <summary>
        /// This overload also takes a LocalOperation value, letting a subclass vary how the loaded
        /// DTOs are applied.
        /// </summary>
        public abstract void LoadFromConfigurationDto(IEnumerable<IConfigurationDto> configurations, LocalOperation operation);

        public abstract void LoadFromKeysConfigurationDto(IEnumerable<IConfigurationDto> configurations);

        public abstract void UpdateCategory(object param);
        #endregion Public Methods
    }
}
