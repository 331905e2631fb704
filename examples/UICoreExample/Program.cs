/*
 * Builds a state switch and a text box from UiControl descriptions and ties the text box's
 * visibility to parameter 100 through the resolved IVisibilityDependence. It prints the switch
 * value and the text box's visibility before and after parameter 100 is set to 1.
 */
using System;
using Configuration.Generator.Shared.XmlModels;
using UI.Core.Container;
using UI.Core.Controls.Dependencies;
using UI.Core.Factory.Controls;
using UI.Core.Factory.DynamicProperties;
using Unity;

// A switch (parameter 100, Off/On) and a text box (parameter 101) that is shown only while the switch is On.
var switchDescription = new UiControl
{
    ParameterId = 100,
    Default = "0",
    CollectionConfiguration = new CollectionConfiguration
    {
        Name = "Mode",
        CollectionItems =
        {
            new CollectionItem { Text = "Off", Value = "0" },
            new CollectionItem { Text = "On", Value = "1" }
        }
    }
};
var textBoxDescription = new UiControl { ParameterId = 101, Default = "server", VisibilityDependOnId = 100, VisibilityDependOnValues = "1" };

var stateSwitch = StateSwitchControl.Create(switchDescription);
var textBox = TextBoxControl.Create(textBoxDescription);
DependencyFactory.Container.Resolve<IVisibilityDependence>().OnControl(textBoxDescription, textBox);
Console.WriteLine($"switch: {stateSwitch.Property.Value}, text box: {textBox.Visibility}");

// UpdateProperty does nothing for an id that has no property in the vault yet. For an id that has
// one, a changed value is published to the Messenger under that id before PropertyChanged is
// raised.
PropertyVault.Default.UpdateProperty(100, "1");
Console.WriteLine($"switch: {stateSwitch.Property.Value}, text box: {textBox.Visibility}");
