/*
 * Provides a byte-valued switch whose allowed values come from a hexadecimal bit mask, where the
 * position of each set bit becomes an allowed value. Setting Mask decodes it into bits. The
 * factory takes the mask from the collection configuration and then adds one button per configured
 * item.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using Configuration.Generator.Conventions;
using Configuration.Generator.Shared.XmlModels;
using UI.Core.EventMessenger;
using UI.Core.Factory.DynamicProperties;
using UI.Core.Helpers;
using UI.Core.Localization;
using Jalterex.WPF.Base.UserControls.StateSwitch;

namespace UI.Core.Factory.Controls
{
    public class StateSwitchMaskedControl : CollectionControlBase<byte>, ILocalizable
    {
        private int _buttonsInRow;
        private string _mask;
        public StateSwitchMaskedControl()
        {
            ButtonsInRow = 2;
        }

        public int ButtonsInRow
        {
            get => _buttonsInRow;
            set => SetProperty(ref _buttonsInRow, value);
        }

        public string Mask
        {
            get => _mask;
            set
            {
                SetProperty<string>(ref _mask, value, () =>
                {
                    var tempMask = _mask;
                    // Odd-length masks get a leading "0", so the hex text always splits into
                    // whole bytes and keeps its value: "123" becomes "0123".
                    if (tempMask.Length % 2 > 0)
                        tempMask = tempMask.Insert(0, "0");

                    // A mask of "00", or "0" after padding, adds no allowed values.
                    if (string.Equals(tempMask, "00", StringComparison.Ordinal)) 
                        return;

                    var byteMask = tempMask.StringToByteArray();

                    // After the reversal on little-endian machines the last hex pair comes first,
                    // so its bits map to values 0 to 7. For example, mask "0102" gives the bytes
                    // 0x02 and 0x01, which have set bits at positions 1 and 8, so the values 1 and
                    // 8 are allowed.
                    if (BitConverter.IsLittleEndian)
                        byteMask = byteMask.Reverse().ToArray();

                    var bits = new BitArray(byteMask)
                        .Cast<bool>()
                        .Select(bit => bit ? 1 : 0)
                        .ToArray();

                    // iter counts bit positions from 0, and every set bit adds its position as an
                    // allowed value, so mask "05" allows 0 and 2.
                    byte iter = 0;
                    foreach (var bit in bits)
                    {
                        if (bit == 1)
                            AddAllowedValue(iter);
                        iter++;
                    }
                    
                    
                });

            }
        }

        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Yes")]
        public override ControlType ControlType => ControlType.StateSwitch;

        public string PropertyId => Property.Id.ToString(CultureInfo.InvariantCulture);

        public string LocalizationKey => PropertyId;
        
        public string TooltipLocalizationKey => string.Format("{0}.tooltip", LocalizationKey);
        
        public string UnlocalizedValue { get; private set; }

        public object[] Params => null;

        public static StateSwitchMaskedControl Create(UiControl uiControl, bool isTableControl = false)
        {
            var control = new StateSwitchMaskedControl
            {
                Mask = uiControl.CollectionConfiguration.Mask,
                ValidationRule = uiControl.Validate,
                Disabled = uiControl.Disabled,
                ReadOnly = uiControl.ReadOnly,
                Property = PropertyVault.Default.GenerateProperty(uiControl),
                LabelControl = LabelControl.Create(uiControl),
            };
            // LabelControl must exist before this point, which the initializer above ensures. A
            // table control puts all items in one row and hides its label.
            if(isTableControl)
            {
                control.ButtonsInRow = uiControl.CollectionConfiguration.CollectionItems.Count;
                control.LabelControl.Visibility = System.Windows.Visibility.Collapsed;
            }
            // Adds one button per item, in item order, keyed by the UiControl's parameter id. In
            // this class the allowed values come from Mask, while these items supply the buttons'
            // text and values.
            foreach (var item in uiControl.CollectionConfiguration.CollectionItems)
            {
                control.Collection.Add(new SelectableDynamicPropertyBase<byte>(item.Text)
                {
                    Key = uiControl.ParameterId.ToString(CultureInfo.InvariantCulture),
                    CollectionName = uiControl.CollectionConfiguration.Name,
                    Value = (byte) TypeConverter.Convert(typeof(byte), item.Value)
                });
            }
            return control;
        }
    }
}
