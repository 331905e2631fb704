namespace UI.Core.Factory.Controls.Templates
{
    /// <summary>
    /// An item of the priority control; its value is what the stored order lists.
    /// </summary>
    public class PrioritySwitchItem
    {
        public int Value { get; set; }
    }
}
