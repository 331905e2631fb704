namespace UI.Core.Localization
{
    /// <summary>
    /// An element whose text is looked up by its localization keys.
    /// </summary>
    public interface ILocalizable
    {
        string PropertyId { get; }

        string LocalizationKey { get; }

        string TooltipLocalizationKey { get; }

        string UnlocalizedValue { get; }

        object[] Params { get; }
    }
}
