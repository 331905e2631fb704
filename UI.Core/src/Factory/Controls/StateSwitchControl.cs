/*
 * Provides a switch whose buttons each stand for one byte value of a single dynamic property. The
 * control watches that property and resets it to its default when it holds a value that no button
 * offers. It also watches its button collection, so that buttons added later add allowed values
 * and buttons removed later remove them. The factories differ in where the property's id and
 * default come from, in how many buttons go in a row, and in whether buttons carry visibility
 * dependencies and a mouse-up action.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using Configuration.Generator.Conventions;
using UI.Core.EventMessenger;
using UI.Core.Factory.DynamicProperties;
using UI.Core.Localization;
using Jalterex.WPF.Base.UserControls.StateSwitch;
using System.Windows;
using System.ComponentModel;
using Jalterex.WPF.Base;

namespace UI.Core.Factory.Controls
{
    public class StateSwitchControl : CollectionControlBase<byte>, ILocalizable
    {
        private int _buttonsInRow;

        private Action<StateItemBase> _onItemMouseUpPredicate;

        /// <summary>
        /// The property and the collection must be non-null, since both get handlers attached here.
        /// </summary>
        public StateSwitchControl(DynamicPropertyBase property,
            List<SelectableDynamicPropertyBase<byte>> collection,
            int buttonsInRow = 2)
        {
            ButtonsInRow = buttonsInRow;

            Property = property;
            // Through this handler StateChanged checks every change reported by the property.
            Property.PropertyChanged += StateChanged;

            Collection = new ObservableCollection<SelectableDynamicPropertyBase<byte>>(collection);
            // The handler is attached after the list is copied in, so only later Add and Remove
            // changes reach Collection_CollectionChanged.
            Collection.CollectionChanged += Collection_CollectionChanged;
        }

        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Yes")]
        public override ControlType ControlType => ControlType.StateSwitch;

        public int ButtonsInRow
        {
            get => _buttonsInRow;
            set => SetProperty(ref _buttonsInRow, value);
        }

        public Action<StateItemBase> OnItemMouseUpPredicate
        {
            get => _onItemMouseUpPredicate; 
            set => SetProperty(ref _onItemMouseUpPredicate, value);
        }

        public string PropertyId => Property.Id.ToString(CultureInfo.InvariantCulture);

        public string LocalizationKey => PropertyId;

        public string TooltipLocalizationKey => LocalizationKey + ".tooltip";

        public string UnlocalizedValue { get; private set; }

        public object[] Params => null;

        /// <summary>
        /// Runs on any property change of the bound property, and a collapsed control never resets
        /// it. The value is converted to a byte, and if no button carries that value the property
        /// is reset, so with buttons 0, 1 and 2 a value of 5 is reset. With an empty collection,
        /// All returns true, so every value is reset.
        /// </summary>
        private void StateChanged(object prop, PropertyChangedEventArgs e)
        {
            if (this.Visibility == Visibility.Collapsed)
                return;
            if (!(prop is DynamicPropertyBase dProperty))
                return;

            var valueSet = (byte)TypeConverter.Convert(typeof(byte), dProperty.GetValue());

            if (this.Collection.All(x => x.Value != valueSet))
            {
                dProperty.ResetToDefault();
            }
        }

        /// <summary>
        /// Keeps the allowed values in step with the buttons by adding each added item's Value and
        /// removing each removed item's Value. Replace, Move and Reset fall to the default branch
        /// and leave the allowed values as they are.
        /// </summary>
        private void Collection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                foreach (SelectableDynamicPropertyBase<byte> item in e.NewItems)
                {
                    AddAllowedValue(item.Value);
                }
                break;

                case NotifyCollectionChangedAction.Remove:
                    foreach (SelectableDynamicPropertyBase<byte> item in e.OldItems)
                    {
                        RemoveAllowedValue(item.Value);
                    }
                    break;
                default:
                break;
                 
            }
           
        }

        /// <summary>
        /// A table control puts every collection item in one row, so 4 items give 4 buttons per
        /// row. Otherwise there are 2 buttons per row.
        /// </summary>
        public static StateSwitchControl Create(Configuration.Generator.Shared.XmlModels.UiControl uiControl, bool isTableControl = false)
        {
            var property = PropertyVault.Default.GenerateProperty(uiControl);
            var selections = GetAvailableSelections(uiControl);

            return new StateSwitchControl(property, selections, isTableControl ? uiControl.CollectionConfiguration.CollectionItems.Count : 2)
            {
                ValidationRule = uiControl.Validate,
                Disabled = uiControl.Disabled,
                ReadOnly = uiControl.ReadOnly,
                LabelControl = LabelControl.Create(uiControl)
            };
        }

        /// <summary>
        /// Works like Create, but with a chosen row width and an optional action stored in
        /// OnItemMouseUpPredicate.
        /// </summary>
        public static StateSwitchControl CreateIo(Configuration.Generator.Shared.XmlModels.UiControl uiControl,
            int buttonsInRow, Action<StateItemBase> onItemMouseUpPredicate = null)
        {
            var property = PropertyVault.Default.GenerateProperty(uiControl);
            var selections = GetAvailableSelections(uiControl);

            return new StateSwitchControl(property, selections, buttonsInRow)
            {
                ValidationRule = uiControl.Validate,
                Disabled = uiControl.Disabled,
                ReadOnly = uiControl.ReadOnly,
                LabelControl = LabelControl.Create(uiControl),
                OnItemMouseUpPredicate = onItemMouseUpPredicate
            };
        }

        /// <summary>
        /// Gives the property an explicit id and default, and keys the buttons by that id through
        /// the second GetAvailableSelections overload, which sets no visibility dependencies. The
        /// label still uses uiControl.ParameterId.
        /// </summary>
        public static StateSwitchControl CreateIo(int parameterId,
            Configuration.Generator.Shared.XmlModels.UiControl uiControl, object defaultValue, int buttonsInRow)
        {
            var property = PropertyVault.Default.GenerateProperty(parameterId, uiControl, defaultValue);
            var selections = GetAvailableSelections(parameterId, uiControl);

            return new StateSwitchControl(property, selections, buttonsInRow: buttonsInRow)
            {
                ValidationRule = uiControl.Validate,
                Disabled = uiControl.Disabled,
                ReadOnly = uiControl.ReadOnly,
                LabelControl = LabelControl.Create(uiControl)
            };
        }
        
        /// <summary>
        /// Works like the parameterId overload of CreateIo, but the row width is fixed at 2.
        /// </summary>
        public static StateSwitchControl CreateGeoFencing(int parameterId,
            Configuration.Generator.Shared.XmlModels.UiControl uiControl,
            object defaultValue)
        {
            var property = PropertyVault.Default.GenerateProperty(parameterId, uiControl, defaultValue);
            var selections = GetAvailableSelections(parameterId, uiControl);

            return new StateSwitchControl(property, selections, buttonsInRow: 2)
            {
                ValidationRule = uiControl.Validate,
                Disabled = uiControl.Disabled,
                ReadOnly = uiControl.ReadOnly,
                LabelControl = LabelControl.Create(uiControl)
            };
        }

        /// <summary>
        /// Makes one button per collection item, in item order, keyed by the UiControl's parameter
        /// id as invariant text. Each button gets the item value converted to a byte and copies of
        /// the item's visibility dependency id and values.
        /// </summary>
        private static List<SelectableDynamicPropertyBase<byte>> GetAvailableSelections(Configuration.Generator.Shared.XmlModels.UiControl uiControl)
        {
            var collection = new List<SelectableDynamicPropertyBase<byte>>();

            foreach (var item in uiControl.CollectionConfiguration.CollectionItems)
            {
                collection.Add(new SelectableDynamicPropertyBase<byte>(item.Text)
                {
                    Key = uiControl.ParameterId.ToString(CultureInfo.InvariantCulture),
                    CollectionName = uiControl.CollectionConfiguration.Name,
                    Value = (byte)TypeConverter.Convert(typeof(byte), item.Value),
                    VisibilityFromId = item.VisibilityDependOnId,
                    VisibilityFromValues = item.VisibilityDependOnValues
                });
            }

            return collection;
        }

        /// <summary>
        /// Works like the other overload, but keys the buttons by parameterId and sets neither
        /// VisibilityFromId nor VisibilityFromValues.
        /// </summary>
        private static List<SelectableDynamicPropertyBase<byte>> GetAvailableSelections(int parameterId, Configuration.Generator.Shared.XmlModels.UiControl uiControl)
        {
            var collection = new List<SelectableDynamicPropertyBase<byte>>();

            foreach (var item in uiControl.CollectionConfiguration.CollectionItems)
            {
                collection.Add(new SelectableDynamicPropertyBase<byte>(item.Text)
                {
                    Key = parameterId.ToString(CultureInfo.InvariantCulture),
                    CollectionName = uiControl.CollectionConfiguration.Name,
                    Value = (byte)TypeConverter.Convert(typeof(byte), item.Value)
                });
            }

            return collection;
        }
    }
}
