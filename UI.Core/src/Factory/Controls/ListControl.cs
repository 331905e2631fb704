/*
 * Builds a list control whose items are consecutive parameter ids, with one dynamic property per
 * item numbered from StartId to EndId and each given the same converted default. The factory reads
 * the UiControl's list configuration and fills in the ranges, mask and image. It then registers
 * the new control with Messenger.Instance, keyed by StartId. Params exposes the length limits, the
 * default and the first and last ids as one array.
 */
using System.Collections.ObjectModel;
using System.Configuration;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Configuration.Generator.Conventions;
using Configuration.Generator.Shared.XmlModels;
using Jalterex.Functional;
using UI.Core.Converters;
using UI.Core.EventMessenger;
using UI.Core.Factory.DynamicProperties;
using UI.Core.Localization;
using UI.Core.Resources;

namespace UI.Core.Factory.Controls
{
    public class ListControl : ListControlBase<DynamicPropertyBase>, ILocalizable
    {
        private int _startId;
        private int _endId;
        private int _maxLength;
        private int _minLength;
        private string _mask;
        private string _default;
        private string _image;

        /// <summary>
        /// MaxLength is 160 when no length is given.
        /// </summary>
        public ListControl(int startId, int maxLength = 160)
        {
            StartId = startId;
            MaxLength = maxLength;
        }

        public int StartId
        {
            get => _startId;
            set => SetProperty(ref _startId, value);
        }

        public int EndId
        {
            get => _endId;
            set => SetProperty(ref _endId, value);
        }

        public int MaxLength
        {
            get => _maxLength;
            set => SetProperty(ref _maxLength, value);
        }

        public int MinLength
        {
            get => _minLength;
            set => SetProperty(ref _minLength, value);
        }

        public string Mask
        {
            get => _mask;
            set => SetProperty(ref _mask, value);
        }

        public string Default
        {
            get => _default;
            set => SetProperty(ref _default, value);
        }

        public string Image
        {
            get => _image;
            set => SetProperty(ref _image, value);
        }

        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Yes")]
        public override ControlType ControlType => ControlType.List;

        public static ListControl Create(Configuration.Generator.Shared.XmlModels.UiControl uiControl)
        {
            // The whole control is built inside OnSuccess on the list configuration's result, and
            // Value takes the built control back out.
            var control = uiControl.ListConfiguration.ToResult()
                .OnSuccess(list => {

                    var newControl = new ListControl
                    (
                        list.StartId,
                        list.TextMaxLength
                    )
                    {
                        ValidationRule = string.IsNullOrEmpty(list.Mask) ? list.Validate : "mask" + list.Mask,
                        Disabled = uiControl.Disabled,
                        ReadOnly = list.IsReadOnly,
                        EndId = (list.StartId + list.NumberOfItems) - 1,
                        Default = list.Default,
                        MinLength = list.TextMinLength,
                        Mask = list.Mask,
                        MaxLength = list.TextMaxLength,
                        Image = ResourceValidator.ResourceExists(list.Image) ? "/Brand;component/" + list.Image : null,
                        
                    };

                    for (var i = 0; i < list.NumberOfItems; i++)
                    {
                        // The default is converted to the list's type and back to text, and an
                        // empty string is used when the conversion gives null.
                        var defaultValue = (TypeConverter.Convert(list.ListType, list.Default) ?? string.Empty).ToString();
                        // Item i gets the id StartId + i, so with StartId 1000 the ids run 1000,
                        // 1001 and onward.
                        newControl.Values.Add(PropertyVault.Default.GenerateProperty(i + list.StartId, uiControl, defaultValue));
                    }
                    return newControl;
                }).Value;

            // Registration comes after all Values are added, and it passes the Values collection,
            // StartId as the key and a ComboBoxItemsSourceConverter.
            Messenger.Instance.Register<ListControl, ObservableCollection<DynamicPropertyBase>>(control, x => x.Values,
                control.StartId, new ComboBoxItemsSourceConverter());

            return control;
        }

        public string PropertyId => StartId.ToString(CultureInfo.InvariantCulture);

        public string LocalizationKey => StartId.ToString(CultureInfo.InvariantCulture);

        public string TooltipLocalizationKey => string.Format(CultureInfo.InvariantCulture, "{0}.tooltip", LocalizationKey);

        public string UnlocalizedValue { get; private set; }

        /// <summary>
        /// The last element is computed from the current Values count, so it follows items that are
        /// added or removed later. With no values it is StartId - 1.
        /// </summary>
        public object[] Params => new object[] {
            MinLength,
            MaxLength,
            Default,
            StartId,
            StartId + Values.Count - 1
        };
    }
}
