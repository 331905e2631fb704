/*
 * Builds a labeled text box control from a UiControl, taking its text wrapping from the
 * description. Both factories copy the validation rule and the disabled and read-only flags and
 * build the label from the UiControl. The second factory gives the property an explicit id and
 * default.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Configuration.Generator.Conventions;
using UI.Core.Localization;
using UI.Core.EventMessenger;
using UI.Core.Factory.DynamicProperties;
using Configuration.Generator.Shared.XmlModels;

namespace UI.Core.Factory.Controls
{
    public class TextBoxControl : LabeledControlBase
    {
        private TextWrapping _wrap;

        /// <summary>
        /// NoWrap applies to controls made without a factory, since the factories' initializers run
        /// after the constructor and replace it with uiControl.TextWrap.
        /// </summary>
        public TextBoxControl()
        {
            Wrap = TextWrapping.NoWrap;
        }

        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Yes")]
        public override ControlType ControlType => ControlType.TextBox;

        public TextWrapping Wrap
        {
            get => _wrap;
            set => SetProperty(ref _wrap, value);
        }

        public static TextBoxControl Create(Configuration.Generator.Shared.XmlModels.UiControl uiControl)
        {
            return new TextBoxControl
            {
                Wrap=uiControl.TextWrap,
                ValidationRule=uiControl.Validate,
                Disabled=uiControl.Disabled,
                ReadOnly=uiControl.ReadOnly,
                Property=PropertyVault.Default.GenerateProperty(uiControl),
                LabelControl=LabelControl.Create(uiControl)
            };
        }

        /// <summary>
        /// The property uses parameterId, but the label key still comes from uiControl.ParameterId.
        /// </summary>
        public static TextBoxControl Create(int parameterId, Configuration.Generator.Shared.XmlModels.UiControl uiControl, object defaultValue)
        {
            return new TextBoxControl
            {
                Wrap = uiControl.TextWrap,
                ValidationRule = uiControl.Validate,
                Disabled = uiControl.Disabled,
                ReadOnly = uiControl.ReadOnly,
                Property = PropertyVault.Default.GenerateProperty(parameterId, uiControl, defaultValue),
                LabelControl = LabelControl.Create(uiControl)
            };
        }
    }
}
