/*
 * Static holder for the host services and SailPlay clients that the plugin's code reads. Each
 * property stays null until SailPlayPlugin's constructor sets it.
 */
using Clients.SailPlay.Interfaces;
using Resto.Front.Api;

namespace Plugin.SailPlay.App
{
    public static class PluginContext
    {
        public static IOperationService Operations { get; set; }

        public static ILog IikoLogger { get; set; }

        public static Credentials Credentials { get; set; }

        public static IUserClient UserClient { get; set; }

        public static IMarketingActionsClient MarketingActionsClient { get; set; }
    }
}
