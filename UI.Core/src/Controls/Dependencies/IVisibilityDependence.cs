/*
 * One method per element kind (menu item, built control, IO element), each receiving the
 * IVisibilityConfiguration to apply.
 */
using Configuration.Generator.Shared.XmlModels;
using UI.Core.Factory.Controls;

namespace UI.Core.Controls.Dependencies
{
    public interface IVisibilityDependence
    {
        void OnMenuItem(IVisibilityConfiguration configuration, MenuItem menuItem);

        void OnControl(IVisibilityConfiguration configuration, ControlBase control);

        void OnIoElement(IVisibilityConfiguration configuration, IoTrackItem control);
    }
}
