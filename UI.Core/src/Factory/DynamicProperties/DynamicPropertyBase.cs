using Jalterex.WPF.Base;
using UI.Core.EventMessenger;

namespace UI.Core.Factory.DynamicProperties
{
    /// <summary>
    /// The value of one parameter. A change of value reaches the Messenger under the parameter's
    /// id before PropertyChanged is raised.
    /// </summary>
    public class DynamicPropertyBase : Model
    {
        private readonly object _defaultValue;
        private object _value;

        public DynamicPropertyBase(int id, object defaultValue)
        {
            Id = id;
            _defaultValue = defaultValue;
            _value = defaultValue;
        }

        public int Id { get; }

        public object Value
        {
            get => _value;
            set => UpdateValue(value);
        }

        public object GetValue()
        {
            return _value;
        }

        public void UpdateValue(object value)
        {
            SetProperty(ref _value, value, () => Messenger.Instance.Publish(Id, value), "Value");
        }

        public void ResetToDefault()
        {
            UpdateValue(_defaultValue);
        }
    }
}
