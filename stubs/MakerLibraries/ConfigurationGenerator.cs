// Stand-in for the maker's Configuration.Generator libraries, which no registry serves: the XML
// control models with the members that UI.Core reads, the control types, and the services that
// UI.Core's DependencyFactory registers.
using System;
using System.Collections.Generic;
using System.Windows;

namespace Configuration.Generator.Conventions
{
    public enum ControlType
    {
        Label,
        TextBox,
        TextBoxMasked,
        DoubleUpDown,
        UIntegerUpDown,
        LowLevelSetup,
        List,
        StateSwitch,
        GroupBox,
        Priority
    }
}

namespace Configuration.Generator.Shared.XmlModels
{
    /// <summary>
    /// The rules that make an element's visibility or enabled state follow other parameters.
    /// </summary>
    public interface IVisibilityConfiguration
    {
        string VisibilityDependOn { get; }

        int VisibilityDependOnId { get; }

        string VisibilityDependOnValues { get; }

        string InvisibilityDependOnValues { get; }

        string EnableOnValues { get; }

        string DisableOnValues { get; }
    }

    /// <summary>
    /// One control of the configuration: its parameter, default and how it is shown.
    /// </summary>
    public class UiControl : IVisibilityConfiguration
    {
        public int ParameterId { get; set; }

        public string Default { get; set; }

        public string Units { get; set; }

        public string Validate { get; set; }

        public bool Disabled { get; set; }

        public bool ReadOnly { get; set; }

        public TextWrapping TextWrap { get; set; } = TextWrapping.NoWrap;

        public string TextMask { get; set; }

        public ListConfiguration ListConfiguration { get; set; }

        public CollectionConfiguration CollectionConfiguration { get; set; }

        public string VisibilityDependOn { get; set; }

        public int VisibilityDependOnId { get; set; }

        public string VisibilityDependOnValues { get; set; }

        public string InvisibilityDependOnValues { get; set; }

        public string EnableOnValues { get; set; }

        public string DisableOnValues { get; set; }
    }

    public class ListConfiguration
    {
        public int StartId { get; set; }

        public int NumberOfItems { get; set; }

        public int TextMinLength { get; set; }

        public int TextMaxLength { get; set; }

        public string Mask { get; set; }

        public string Validate { get; set; }

        public bool IsReadOnly { get; set; }

        public string Default { get; set; }

        public string Image { get; set; }

        public Type ListType { get; set; } = typeof(string);
    }

    public class CollectionConfiguration
    {
        public string Name { get; set; }

        public string Mask { get; set; }

        public List<CollectionItem> CollectionItems { get; set; } = new List<CollectionItem>();
    }

    public class CollectionItem
    {
        public string Text { get; set; }

        public string Value { get; set; }

        public int VisibilityDependOnId { get; set; }

        public string VisibilityDependOnValues { get; set; }
    }
}

namespace Configuration.Generator.Shared.XmlModels.Calculators.EcoDrivingCalculator
{
    public class CalculatorModel
    {
        public int AccelerationId { get; set; }

        public int BrakingId { get; set; }

        public int CorneringId { get; set; }

        public EcoDrivingParameters EcoDrivingParameters { get; set; } = new EcoDrivingParameters();
    }

    public class EcoDrivingParameters
    {
        public WeightParameter WeightParameter { get; set; } = new WeightParameter();

        public PowerParameter PowerParameter { get; set; } = new PowerParameter();
    }

    public class WeightParameter
    {
        public int Weight { get; set; }

        public int MinWeight { get; set; }

        public int MaxWeight { get; set; }

        public int WeightIncrement { get; set; }
    }

    public class PowerParameter
    {
        public int Power { get; set; }

        public int MinPower { get; set; }

        public int MaxPower { get; set; }

        public int PowerIncrement { get; set; }
    }
}

namespace Configuration.Generator.Shared.Services
{
    public interface IExtensionsService
    {
    }
}

namespace Configuration.Generator.Services
{
    public class ExtensionsService : Shared.Services.IExtensionsService
    {
    }
}

namespace Configuration.Generator.Interpreters
{
    public interface IHardwareVersionInterpreter
    {
    }

    public class HardwareVersionInterpreter : IHardwareVersionInterpreter
    {
    }
}
