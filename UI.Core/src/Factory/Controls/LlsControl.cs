/*
 * Builds a control tagged ControlType.LowLevelSetup from a UiControl. Its property's id, as
 * invariant text, serves as both the property id and the localization key. The factory sets the
 * property, the label and the validation rule, but leaves Disabled and ReadOnly unset.
 */
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Configuration.Generator.Conventions;
using UI.Core.Localization;
using UI.Core.Factory.DynamicProperties;
using UI.Core.EventMessenger;

namespace UI.Core.Factory.Controls
{
    public class LlsControl : ControlBase, ILocalizable
    {
        private LabelControl _labelControl;

        public LabelControl LabelControl
        {
            get => _labelControl;
            set => SetProperty(ref _labelControl, value);
        }

        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Yes")]
        public override ControlType ControlType => ControlType.LowLevelSetup;

        public string PropertyId => Property.Id.ToString(CultureInfo.InvariantCulture);
        
        public string LocalizationKey => PropertyId;
        
        /// <summary>
        /// The tooltip key is the property id plus ".tooltip", such as "250.tooltip".
        /// </summary>
        public string TooltipLocalizationKey => string.Format("{0}.tooltip", LocalizationKey);
        
        public string UnlocalizedValue { get; private set; }

        public object[] Params => null;

        public static LlsControl Create(Configuration.Generator.Shared.XmlModels.UiControl uiControl)
        {
            return new LlsControl {
                Property = PropertyVault.Default.GenerateProperty(uiControl),
                LabelControl= LabelControl.Create(uiControl),
                ValidationRule=uiControl.Validate
                
            };
        }
    }
}
