using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Data;

namespace UI.Core.EventMessenger
{
    /// <summary>
    /// Carries parameter values by id to the properties of the elements that follow them. It
    /// keeps each id's current value.
    /// </summary>
    public sealed class Messenger
    {
        private readonly Dictionary<int, List<Action<object>>> _subscribers = new Dictionary<int, List<Action<object>>>();
        private readonly Dictionary<int, object> _values = new Dictionary<int, object>();

        public static Messenger Instance { get; } = new Messenger();

        /// <summary>
        /// Sets the target's property through the converter to each value of the id, starting with
        /// the current one.
        /// </summary>
        public void Subscribe<TTarget, TProperty>(TTarget target, Expression<Func<TTarget, TProperty>> property, int id,
            IValueConverter converter, object parameter)
        {
            var member = (PropertyInfo)((MemberExpression)property.Body).Member;
            Action<object> update = value => member.SetValue(target, converter.Convert(value, typeof(TProperty), parameter, CultureInfo.InvariantCulture));

            if (!_subscribers.TryGetValue(id, out var updates))
            {
                updates = new List<Action<object>>();
                _subscribers.Add(id, updates);
            }

            updates.Add(update);

            if (_values.TryGetValue(id, out var current))
            {
                update(current);
            }
        }

        /// <summary>
        /// Publishes the target's property through the converter under the id, now and whenever the
        /// property or one of its items changes.
        /// </summary>
        public void Register<TTarget, TProperty>(TTarget target, Expression<Func<TTarget, TProperty>> property, int id,
            IValueConverter converter) where TTarget : INotifyPropertyChanged
        {
            var name = ((MemberExpression)property.Body).Member.Name;
            var getter = property.Compile();
            void PublishProperty() => Publish(id, converter.Convert(getter(target), typeof(object), null, CultureInfo.InvariantCulture));

            target.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == name)
                {
                    PublishProperty();
                }
            };

            if (getter(target) is IEnumerable items)
            {
                foreach (var item in items.OfType<INotifyPropertyChanged>())
                {
                    item.PropertyChanged += (s, e) => PublishProperty();
                }
            }

            PublishProperty();
        }

        public object GetValue(int id)
        {
            return _values.TryGetValue(id, out var value) ? value : null;
        }

        public void Publish(int id, object value)
        {
            _values[id] = value;

            if (_subscribers.TryGetValue(id, out var updates))
            {
                foreach (var update in updates.ToList())
                {
                    update(value);
                }
            }
        }
    }
}
