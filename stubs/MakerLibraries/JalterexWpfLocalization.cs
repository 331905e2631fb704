// Stand-in for the maker's Jalterex.Wpf.Localization library, which no registry serves: the
// members that UI.Core calls, each doing its real work.
using System.Collections.Generic;
using System.Globalization;

namespace Jalterex.Wpf.Localization
{
    /// <summary>
    /// The texts of one language, by key.
    /// </summary>
    public sealed class LanguageDictionary
    {
        private readonly IDictionary<string, string> _texts;

        public LanguageDictionary(IDictionary<string, string> texts)
        {
            _texts = texts;
        }

        public static LanguageDictionary Current { get; set; } = new LanguageDictionary(new Dictionary<string, string>());

        /// <summary>
        /// The text for the key, formatted with the parameters when there are any; the fallback
        /// when the language has no text for the key.
        /// </summary>
        public string Translate(string key, object[] parameters, string fallback)
        {
            if (key == null || !_texts.TryGetValue(key, out var text))
            {
                return fallback;
            }

            return parameters == null ? text : string.Format(CultureInfo.CurrentUICulture, text, parameters);
        }
    }
}
