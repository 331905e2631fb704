namespace UI.Core.Factory.Controls
{
    /// <summary>
    /// A control shown with a label.
    /// </summary>
    public abstract class LabeledControlBase : ControlBase
    {
        private LabelControl _labelControl;

        public LabelControl LabelControl
        {
            get => _labelControl;
            set => SetProperty(ref _labelControl, value);
        }
    }
}
