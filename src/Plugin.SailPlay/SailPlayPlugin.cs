/*
 * On construction, copies the host's operations and log into the plugin's own PluginContext, takes
 * the default credentials and creates both SailPlay clients. Dispose only logs. The host's
 * PluginContext must already hold Operations and Log, or construction fails.
 */
using Clients.SailPlay;
using Resto.Front.Api;

namespace Plugin.SailPlay.App
{
    public class SailPlayPlugin : IFrontPlugin
    {
        public SailPlayPlugin()
        {
            PluginContext.Operations = Resto.Front.Api.PluginContext.Operations;
            PluginContext.IikoLogger = Resto.Front.Api.PluginContext.Log;
            PluginContext.Credentials = PluginContext.Operations.GetDefaultCredentials();
            PluginContext.UserClient = new UserClient();
            PluginContext.MarketingActionsClient = new MarketingActionsClient();
            PluginContext.IikoLogger.Info("SailPlay plugin started.");
        }

        public void Dispose() => PluginContext.IikoLogger.Info("SailPlay plugin stopped.");
    }
}
