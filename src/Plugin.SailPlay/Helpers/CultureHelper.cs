/*
 * Looks up named strings in the assembly's embedded Strings resources for the current UI culture;
 * a name that is not found gives null.
 */
using System.Resources;

namespace Plugin.SailPlay.App.Helpers
{
    public static class CultureHelper
    {
        private static readonly ResourceManager _resourceManager = new("Plugin.SailPlay.App.Resources.Strings", typeof(CultureHelper).Assembly);

        public static string GetCultureString(string name) => _resourceManager.GetString(name);
    }
}
