using System.Windows;
using Jalterex.WPF.Base.UserControls.StateSwitch;

namespace UI.Core.Factory.DynamicProperties
{
    /// <summary>
    /// One selectable option of a parameter: its text, its value, and the parameter whose values
    /// show or hide it.
    /// </summary>
    public class SelectableDynamicPropertyBase<T> : StateItemBase
    {
        private Visibility _optionVisibility;

        public SelectableDynamicPropertyBase(string text)
        {
            Text = text;
        }

        public string Text { get; }

        public string Key { get; set; }

        public string CollectionName { get; set; }

        public T Value { get; set; }

        public int VisibilityFromId { get; set; }

        public string VisibilityFromValues { get; set; }

        public Visibility OptionVisibility
        {
            get => _optionVisibility;
            set => SetProperty(ref _optionVisibility, value);
        }
    }
}
