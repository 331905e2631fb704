/*
 * Keeps a label's text, its units and one or two localization key parts, and derives the lookup
 * key and the tooltip key from those parts. The factories fill the key either from a UiControl's
 * parameter id, from any object formatted as text, or from two strings. Only the last two
 * factories set Text, which UnlocalizedValue returns.
 */
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Configuration.Generator.Conventions;
using Jalterex.Wpf.Localization;
using UI.Core.EventMessenger;
using UI.Core.Localization;
using UI.Core.Factory.DynamicProperties;
using Configuration.Generator.Shared.XmlModels;

namespace UI.Core.Factory.Controls
{
    public class LabelControl : ControlBase, ILocalizable
    {
        private string _text;
        private string _units;
        private object _localizationPrimaryKey;
        private object _localizationSecondaryKey;

        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Yes")]
        public override ControlType ControlType => ControlType.Label;

        public string PropertyId => LocalizationKey;

        /// <summary>
        /// Without a usable secondary part the key is the primary part alone, such as "102". With
        /// primary "102" and secondary "min" it is "102.min". In the first branch the primary part
        /// must be non-null, since ToString is called on it.
        /// </summary>
        public string LocalizationKey => LocalizationSecondaryKey == null || string.IsNullOrEmpty(LocalizationSecondaryKey.ToString())
            ? LocalizationPrimaryKey.ToString()
            : string.Format(CultureInfo.InvariantCulture, "{0}.{1}", LocalizationPrimaryKey, LocalizationSecondaryKey);
        
        public string TooltipLocalizationKey => string.Format(CultureInfo.InvariantCulture, "{0}.tooltip", LocalizationKey);

        public string UnlocalizedValue => Text;
        public object[] Params { get; private set; }

        public string Text
        {
            get => _text;
            set => SetProperty(ref _text, value);
        }

        public string Units
        {
            get => _units;
            set => SetProperty(ref _units, value);
        }

        public object LocalizationPrimaryKey
        {
            get => _localizationPrimaryKey;
            set => SetProperty(ref _localizationPrimaryKey, value);
        }

        public object LocalizationSecondaryKey
        {
            get => _localizationSecondaryKey;
            set => SetProperty(ref _localizationSecondaryKey, value);
        }

        /// <summary>
        /// The units key is "units." plus the raw unit name, so "km" gives "units.km", and the raw
        /// name is also passed as the last Translate argument. Text is not set, so UnlocalizedValue
        /// stays null for labels made this way.
        /// </summary>
        public static LabelControl Create(UiControl uiControl)
        {
            return new LabelControl
            {
                LocalizationPrimaryKey = uiControl.ParameterId.ToString(CultureInfo.InvariantCulture),
                Units =  LanguageDictionary.Current.Translate("units." + uiControl.Units, null, uiControl.Units)
            };
        }

        /// <summary>
        /// Formatting with "{0}" and the invariant culture turns numbers into culture-independent
        /// text and turns a null key into an empty string.
        /// </summary>
        public static LabelControl Create(object primaryLocalizationKey, string defaultValue)
        {
            return new LabelControl
            {
                LocalizationPrimaryKey = string.Format(CultureInfo.InvariantCulture, "{0}", primaryLocalizationKey),
                Text = defaultValue
            };
        }

        public static LabelControl Create(string primaryLocalizationKey, string secondaryLocalizationKey, string defaultValue)
        {
            return new LabelControl { LocalizationPrimaryKey = primaryLocalizationKey, LocalizationSecondaryKey = secondaryLocalizationKey, Text = defaultValue };
        }
    }
}
