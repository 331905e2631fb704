using System.Windows;
using Jalterex.WPF.Base;

namespace UI.Core.Controls
{
    /// <summary>
    /// An IO element of the IO table, shown and enabled as its visibility rules say.
    /// </summary>
    public class IoTrackItem : Model
    {
        private Visibility _visibility;
        private bool _disabled;

        public Visibility Visibility
        {
            get => _visibility;
            set => SetProperty(ref _visibility, value);
        }

        public bool Disabled
        {
            get => _disabled;
            set => SetProperty(ref _disabled, value);
        }
    }
}
