using System;
using System.IO;
using System.Windows;

namespace UI.Core.Resources
{
    public static class ResourceValidator
    {
        /// <summary>
        /// Whether the Brand assembly holds the resource at the given path.
        /// </summary>
        public static bool ResourceExists(string resourcePath)
        {
            if (string.IsNullOrEmpty(resourcePath))
            {
                return false;
            }

            try
            {
                return Application.GetResourceStream(new Uri("/Brand;component/" + resourcePath, UriKind.Relative)) != null;
            }
            catch (IOException)
            {
                return false;
            }
        }
    }
}
