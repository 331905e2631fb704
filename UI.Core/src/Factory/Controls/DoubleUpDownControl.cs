/*
 * Builds a control tagged ControlType.DoubleUpDown from a UiControl description. Each factory
 * copies the validation rule and the disabled and read-only flags, takes the backing property from
 * PropertyVault.Default and builds the label from the same UiControl.
 */
using System.Diagnostics.CodeAnalysis;
using Configuration.Generator.Conventions;
using UI.Core.EventMessenger;
using UI.Core.Localization;
using UI.Core.Factory.DynamicProperties;
using Configuration.Generator.Shared.XmlModels;

namespace UI.Core.Factory.Controls
{
    public class DoubleUpDownControl : LabeledControlBase
    {
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Yes")]
        public override ControlType ControlType => ControlType.DoubleUpDown;

        public static DoubleUpDownControl Create(Configuration.Generator.Shared.XmlModels.UiControl uiControl)
        {
            return new DoubleUpDownControl
            {
                ValidationRule = uiControl.Validate,
                Disabled = uiControl.Disabled,
                ReadOnly = uiControl.ReadOnly,
                Property = PropertyVault.Default.GenerateProperty(uiControl),
                LabelControl = LabelControl.Create(uiControl)
            };
        }

        /// <summary>
        /// Gives the property an explicit parameter id and default value instead of those in
        /// uiControl. The label still takes its key from uiControl.ParameterId, so the property id
        /// and the label key can differ.
        /// </summary>
        public static DoubleUpDownControl Create(int parameterId, Configuration.Generator.Shared.XmlModels.UiControl uiControl, object defaultValue)
        {
            return new DoubleUpDownControl
            {
                ValidationRule = uiControl.Validate,
                Disabled = uiControl.Disabled,
                ReadOnly = uiControl.ReadOnly,
                Property = PropertyVault.Default.GenerateProperty(parameterId, uiControl, defaultValue),
                LabelControl = LabelControl.Create(uiControl)
            };
        }
    }
}
