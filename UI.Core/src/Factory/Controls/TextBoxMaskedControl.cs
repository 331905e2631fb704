/*
 * Builds a labeled control tagged ControlType.TextBoxMasked from a UiControl, taking its mask from
 * the UiControl's TextMask. The single factory copies the validation rule and the disabled and
 * read-only flags, gets the property from PropertyVault.Default and builds the label from the same
 * UiControl.
 */
using System.Configuration;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Jalterex.Wpf.Localization;
using Configuration.Generator.Conventions;
using UI.Core.Localization;
using UI.Core.EventMessenger;
using UI.Core.Factory.DynamicProperties;
using Configuration.Generator.Shared.XmlModels;

namespace UI.Core.Factory.Controls
{
    public class TextBoxMaskedControl : LabeledControlBase
    {
        private string _mask;

        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Yes")]
        public override ControlType ControlType => ControlType.TextBoxMasked;

        /// <summary>
        /// The mask is stored as given, and this class neither parses nor checks it.
        /// </summary>
        public string Mask
        {
            get => _mask;
            set => SetProperty(ref _mask, value);
        }

        public static TextBoxMaskedControl Create(Configuration.Generator.Shared.XmlModels.UiControl uiControl)
        {
            return new TextBoxMaskedControl
            {
                Mask = uiControl.TextMask,
                ValidationRule = uiControl.Validate,
                Disabled = uiControl.Disabled,
                ReadOnly=uiControl.ReadOnly,
                Property = PropertyVault.Default.GenerateProperty(uiControl),
                LabelControl = LabelControl.Create(uiControl)
            };
        }
    }
}
