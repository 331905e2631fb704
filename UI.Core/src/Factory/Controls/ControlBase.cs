/*
 * Shared state of every generated control: whether it is shown, enabled and editable, its
 * validation rule and the DynamicPropertyBase it edits. Subclasses supply only the ControlType.
 */
using System.Windows;
using Configuration.Generator.Conventions;
using Jalterex.WPF.Base;
using UI.Core.Factory.DynamicProperties;

namespace UI.Core.Factory.Controls
{
    /// <summary>
    /// A control built from the configuration: the parameter property it shows and how it is
    /// shown.
    /// </summary>
    public abstract class ControlBase : Model
    {
        /// <summary>
        /// Field defaults: Visible, since Visibility.Visible is the enum's zero value, then
        /// enabled, editable, no rule and no property.
        /// </summary>
        private Visibility _visibility;
        private bool _disabled;
        private bool _readOnly;
        private string _validationRule;
        private DynamicPropertyBase _property;

        /// <summary>
        /// Each concrete control fixes its type here.
        /// </summary>
        public abstract ControlType ControlType { get; }

        public Visibility Visibility
        {
            get => _visibility;
            set => SetProperty(ref _visibility, value);
        }

        public bool Disabled
        {
            get => _disabled;
            set => SetProperty(ref _disabled, value);
        }

        public bool ReadOnly
        {
            get => _readOnly;
            set => SetProperty(ref _readOnly, value);
        }

        public string ValidationRule
        {
            get => _validationRule;
            set => SetProperty(ref _validationRule, value);
        }

        public DynamicPropertyBase Property
        {
            get => _property;
            set => SetProperty(ref _property, value);
        }

        /// <summary>
        /// Unlike the other properties, set without SetProperty, so assigning it runs no change
        /// logic.
        /// </summary>
        public bool AllowIoScan { get; set; }
    }
}
