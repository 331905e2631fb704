using System.Collections.Generic;
using Configuration.Generator.Shared.XmlModels;
using UI.Core.EventMessenger;

namespace UI.Core.Factory.DynamicProperties
{
    /// <summary>
    /// Holds one property per parameter id, so every control of a parameter shares its value.
    /// </summary>
    public sealed class PropertyVault
    {
        private readonly Dictionary<int, DynamicPropertyBase> _properties = new Dictionary<int, DynamicPropertyBase>();

        public static PropertyVault Default { get; } = new PropertyVault();

        public DynamicPropertyBase GenerateProperty(UiControl uiControl)
        {
            return GenerateProperty(uiControl.ParameterId, uiControl, uiControl.Default);
        }

        /// <summary>
        /// Returns the parameter's property, made with the default value the first time; its
        /// value then reaches the Messenger.
        /// </summary>
        public DynamicPropertyBase GenerateProperty(int parameterId, UiControl uiControl, object defaultValue)
        {
            if (!_properties.TryGetValue(parameterId, out var property))
            {
                property = new DynamicPropertyBase(parameterId, defaultValue);
                _properties.Add(parameterId, property);
                Messenger.Instance.Publish(parameterId, defaultValue);
            }

            return property;
        }

        /// <summary>
        /// An id that has no property yet is left alone.
        /// </summary>
        public void UpdateProperty(int parameterId, object value)
        {
            if (_properties.TryGetValue(parameterId, out var property))
            {
                property.UpdateValue(value);
            }
        }
    }
}
