using System.Collections.ObjectModel;

namespace UI.Core.Factory.Controls
{
    /// <summary>
    /// A control that shows a list of values.
    /// </summary>
    public abstract class ListControlBase<T> : ControlBase
    {
        public ObservableCollection<T> Values { get; } = new ObservableCollection<T>();
    }
}
