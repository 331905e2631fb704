/*
 * Shows a reorderable list of priority items and keeps its order in step with a property that
 * stores it as comma-separated item values. The property's value reorders the collection on
 * construction and on each change event, and the up and down commands move one item and write the
 * whole new order back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using Configuration.Generator.Conventions;
using UI.Core.Factory.Controls;
using UI.Core.Factory.DynamicProperties;
using Jalterex.WPF.Base;
using UI.Core.Factory.Controls.Templates;

namespace UI.Core.Controls
{
    public class PriorityControl : ControlBase
    {
        private ObservableCollection<PrioritySwitchItem> _collection;
        private Orientation _orientation;

        public override ControlType ControlType { get; } = ControlType.Priority;

        public ObservableCollection<PrioritySwitchItem> Collection
        {
            get => _collection;
            set => SetProperty(ref _collection, value);
        }

        public Orientation Orientation
        {
            get => _orientation;
            set => SetProperty(ref _orientation, value);
        }

        public RelayCommand<PrioritySwitchItem> SwapUpCommand { get; }

        public RelayCommand<PrioritySwitchItem> SwapDownCommand { get; }

        public PriorityControl(IEnumerable<PrioritySwitchItem> controlCollectionConfiguration, DynamicPropertyBase property, Orientation orientation)
        {
            _collection = new ObservableCollection<PrioritySwitchItem>(controlCollectionConfiguration);
            _orientation = orientation;

            SwapUpCommand = new RelayCommand<PrioritySwitchItem>(SwapUp);
            SwapDownCommand = new RelayCommand<PrioritySwitchItem>(SwapDown);

            Property = property;
            Property.PropertyChanged += (s, a) =>
            {
                SetUpPriorities();
            };
            // The order the property already holds is applied at once.
            SetUpPriorities();
        }

        /// <summary>
        /// Swaps with the neighbour by position, using IndexOf on the current collection.
        /// </summary>
        private void SwapUp(PrioritySwitchItem value)
        {
            SavePriorities(Collection.IndexOf(value), Collection.IndexOf(value) - 1);
        }

        private void SwapDown(PrioritySwitchItem value)
        {
            SavePriorities(Collection.IndexOf(value), Collection.IndexOf(value) + 1);
        }

        /// <summary>
        /// Example: items with values 1, 2, 3 and a stored "3,1,2": step 0 moves item 3 to position
        /// 0, giving 3, 1, 2, and the later steps leave that order as it is.
        /// </summary>
        private void SetUpPriorities()
        {
            if (Property != null)
            {
                var priorities = (Property.GetValue()?.ToString())?.Split(',');
                // A null value leaves priorities null, the lifted comparison with null is false,
                // and the loop does not run; an entry that is not a number is skipped.
                for (var i = 0; i < priorities?.Length; i++)
                {
                    if (int.TryParse(priorities[i], out var index))
                    {
                        var item = Collection.FirstOrDefault(x => x.Value == index);

                        // A value that no item has, and an entry past the last item, are skipped.
                        if (item != null && i < Collection.Count)
                        {
                            Collection.Move(Collection.IndexOf(item), i);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Moves the item, then writes every item's Value in the new order, so reading it back
        /// through SetUpPriorities gives the same order; moving the first of 3, 1, 2 down gives 1,
        /// 3, 2 and stores "1,3,2".
        /// </summary>
        private void SavePriorities(int selectedItemIndex, int newItemIndex)
        {
            Collection.Move(selectedItemIndex, newItemIndex);

            IEnumerable<int> priorities = Collection.Select(c => c.Value);
            Property.UpdateValue(string.Join(",", priorities));
        }
    }
}
