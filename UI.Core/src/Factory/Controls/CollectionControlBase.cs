using System.Collections.ObjectModel;
using UI.Core.Factory.DynamicProperties;

namespace UI.Core.Factory.Controls
{
    /// <summary>
    /// A labeled control that offers a collection of items, of which only the allowed values can
    /// be chosen. A new collection allows its items' values.
    /// </summary>
    public abstract class CollectionControlBase<T> : LabeledControlBase
    {
        private ObservableCollection<SelectableDynamicPropertyBase<T>> _collection;

        protected CollectionControlBase()
        {
            Collection = new ObservableCollection<SelectableDynamicPropertyBase<T>>();
        }

        public ObservableCollection<SelectableDynamicPropertyBase<T>> Collection
        {
            get => _collection;
            set => SetProperty(ref _collection, value, () =>
            {
                AllowedValues.Clear();
                foreach (var item in value)
                {
                    AddAllowedValue(item.Value);
                }
            });
        }

        public ObservableCollection<T> AllowedValues { get; } = new ObservableCollection<T>();

        protected void AddAllowedValue(T value)
        {
            if (!AllowedValues.Contains(value))
            {
                AllowedValues.Add(value);
            }
        }

        protected void RemoveAllowedValue(T value)
        {
            AllowedValues.Remove(value);
        }
    }
}
