/*
 * Wires controls, menu items and IO items to the values they depend on, by adding subscriptions to
 * the shared Messenger as a configuration asks. The three public methods follow the same steps for
 * their own target type: a VisibilityDependOn expression subscribes Visibility once per id it
 * names, and then, only when VisibilityDependOnId is positive, each non-empty value list adds one
 * subscription on that single id, to Visibility for the show and hide lists and to Disabled for
 * the enable and disable lists. Each subscription gets one of five converters and the
 * configuration string as its parameter.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using Configuration.Generator.Shared.XmlModels;
using log4net;
using UI.Core.Converters;
using UI.Core.EventMessenger;
using UI.Core.Factory.Controls;

namespace UI.Core.Controls.Dependencies
{
    public class VisibilityDependence : IVisibilityDependence
    {
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The converters are static, so one instance of each serves all subscriptions from every
        /// VisibilityDependence.
        /// </summary>
        private static readonly ValueControlVisibilityConverter _valueControlVisibilityConverter = new ValueControlVisibilityConverter();
        private static readonly ControlVisibilityConverter _controlVisibilityConverter = new ControlVisibilityConverter();
        private static readonly ControlInvisibilityConverter _controlInvisibilityConverter = new ControlInvisibilityConverter();
        private static readonly EnableControlConverter _enableControlConverter = new EnableControlConverter();
        private static readonly DisableControlConverter _disableControlConverter = new DisableControlConverter();

        public void OnMenuItem(IVisibilityConfiguration configuration, MenuItem menuItem)
        {
            if (!string.IsNullOrEmpty(configuration.VisibilityDependOn))
            {
                _log.Debug($"OnMenuItem, VisibilityDependOn: {configuration.VisibilityDependOn}");
                // Every id gets the whole expression as its parameter, not just its own part, so
                // the converter is given the full condition for each id.
                foreach (var dependentId in GetDependentIds(configuration.VisibilityDependOn))
                {
                    Messenger.Instance.Subscribe<MenuItem, Visibility>(menuItem, x => x.Visibility, dependentId, _valueControlVisibilityConverter, configuration.VisibilityDependOn);
                }
            }

            // A zero or negative id stops here, so the four value lists are ignored even if set;
            // the expression above does not need this id.
            if (configuration.VisibilityDependOnId <= 0)
            {
                return;
            }

            if (!string.IsNullOrEmpty(configuration.VisibilityDependOnValues))
            {
                Messenger.Instance.Subscribe<MenuItem, Visibility>(menuItem, x => x.Visibility, configuration.VisibilityDependOnId, _controlVisibilityConverter, configuration.VisibilityDependOnValues);
            }

            // Show and hide lists may both be set, giving two subscriptions on Visibility for the
            // same id.
            if (!string.IsNullOrEmpty(configuration.InvisibilityDependOnValues))
            {
                Messenger.Instance.Subscribe<MenuItem, Visibility>(menuItem, x => x.Visibility, configuration.VisibilityDependOnId, _controlInvisibilityConverter, configuration.InvisibilityDependOnValues);
            }

            // Enable and disable lists both target Disabled, each through its own converter.
            if (!string.IsNullOrEmpty(configuration.EnableOnValues))
            {
                Messenger.Instance.Subscribe<MenuItem, bool>(menuItem, x => x.Disabled, configuration.VisibilityDependOnId, _enableControlConverter, configuration.EnableOnValues);
            }

            if (!string.IsNullOrEmpty(configuration.DisableOnValues))
            {
                Messenger.Instance.Subscribe<MenuItem, bool>(menuItem, x => x.Disabled, configuration.VisibilityDependOnId, _disableControlConverter, configuration.DisableOnValues);
            }
        }

        /// <summary>
        /// Same steps as OnMenuItem, plus one extra subscription per option of a state switch
        /// control.
        /// </summary>
        public void OnControl(IVisibilityConfiguration configuration, ControlBase control)
        {
            if (!string.IsNullOrEmpty(configuration.VisibilityDependOn))
            {
                _log.Debug($"OnControl, VisibilityDependOn: {configuration.VisibilityDependOn}");
                foreach (var dependentId in GetDependentIds(configuration.VisibilityDependOn))
                {
                    Messenger.Instance.Subscribe<ControlBase, Visibility>(control, x => x.Visibility, dependentId, _valueControlVisibilityConverter, configuration.VisibilityDependOn);
                }
            }

            // Each option's OptionVisibility follows its own VisibilityFromId and
            // VisibilityFromValues; this runs before the id check below, so options are wired even
            // when the control has no positive VisibilityDependOnId, and no option is skipped for
            // an empty id or list.
            if (control is StateSwitchControl switchControl)
            {
                foreach (var switchControlOption in switchControl.Collection)
                {
                    Messenger.Instance.Subscribe(switchControlOption, x => x.OptionVisibility, switchControlOption.VisibilityFromId, _controlVisibilityConverter, switchControlOption.VisibilityFromValues);
                }
            }

            if (configuration.VisibilityDependOnId <= 0)
            {
                return;
            }

            if (!string.IsNullOrEmpty(configuration.VisibilityDependOnValues))
            {
                Messenger.Instance.Subscribe<ControlBase, Visibility>(control, x => x.Visibility, configuration.VisibilityDependOnId, _controlVisibilityConverter, configuration.VisibilityDependOnValues);
            }

            if (!string.IsNullOrEmpty(configuration.InvisibilityDependOnValues))
            {
                Messenger.Instance.Subscribe<ControlBase, Visibility>(control, x => x.Visibility, configuration.VisibilityDependOnId, _controlInvisibilityConverter, configuration.InvisibilityDependOnValues);
            }

            if (!string.IsNullOrEmpty(configuration.EnableOnValues))
            {
                Messenger.Instance.Subscribe<ControlBase, bool>(control, x => x.Disabled, configuration.VisibilityDependOnId, _enableControlConverter, configuration.EnableOnValues);
            }

            if (!string.IsNullOrEmpty(configuration.DisableOnValues))
            {
                Messenger.Instance.Subscribe<ControlBase, bool>(control, x => x.Disabled, configuration.VisibilityDependOnId, _disableControlConverter, configuration.DisableOnValues);
            }
        }

        /// <summary>
        /// Same steps as OnMenuItem, for an IO item.
        /// </summary>
        public void OnIoElement(IVisibilityConfiguration configuration, IoTrackItem control)
        {
            if (!string.IsNullOrEmpty(configuration.VisibilityDependOn))
            {
                _log.Debug($"OnIoElement, VisibilityDependOn: {configuration.VisibilityDependOn}");
                foreach (var dependentId in GetDependentIds(configuration.VisibilityDependOn))
                {
                    Messenger.Instance.Subscribe<IoTrackItem, Visibility>(control, x => x.Visibility, dependentId, _valueControlVisibilityConverter, configuration.VisibilityDependOn);
                }
            }

            if (configuration.VisibilityDependOnId <= 0)
            {
                return;
            }

            if (!string.IsNullOrEmpty(configuration.VisibilityDependOnValues))
            {
                Messenger.Instance.Subscribe<IoTrackItem, Visibility>(control, x => x.Visibility, configuration.VisibilityDependOnId, _controlVisibilityConverter, configuration.VisibilityDependOnValues);
            }

            if (!string.IsNullOrEmpty(configuration.InvisibilityDependOnValues))
            {
                Messenger.Instance.Subscribe<IoTrackItem, Visibility>(control, x => x.Visibility, configuration.VisibilityDependOnId, _controlInvisibilityConverter, configuration.InvisibilityDependOnValues);
            }

            if (!string.IsNullOrEmpty(configuration.EnableOnValues))
            {
                Messenger.Instance.Subscribe<IoTrackItem, bool>(control, x => x.Disabled, configuration.VisibilityDependOnId, _enableControlConverter, configuration.EnableOnValues);
            }

            if (!string.IsNullOrEmpty(configuration.DisableOnValues))
            {
                Messenger.Instance.Subscribe<IoTrackItem, bool>(control, x => x.Disabled, configuration.VisibilityDependOnId, _disableControlConverter, configuration.DisableOnValues);
            }
        }

        /// <summary>
        /// Pulls the parameter ids out of a dependency expression; they come in the order of the
        /// expression, and a repeated id is kept twice.
        /// </summary>
        private List<int> GetDependentIds(string parameter)
        {
            // Spaces are removed first so that AND and OR split cleanly; for example "12:1 AND
            // 15:0,2" becomes "12:1AND15:0,2", then the parts "12:1" and "15:0,2".
            var splittedParameter = parameter.Replace(" ", "").Split(new[] { "AND", "OR" }, StringSplitOptions.None);
            var ids = new List<int>();

            foreach (var single in splittedParameter)
            {
                // Only the text before the first colon is parsed, so the example gives ids 12 and
                // 15; a part whose start is not an integer is dropped without error, and an
                // expression with none gives an empty list and no subscriptions.
                if (int.TryParse(single.Split(':')[0], out var id))
                {
                    ids.Add(id);
                }
            }

            return ids;
        }
    }
}
