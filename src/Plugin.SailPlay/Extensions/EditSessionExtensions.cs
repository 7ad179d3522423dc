/*
 * Submits an edit session through the given operation service with the credentials that
 * SailPlayPlugin stored in PluginContext.
 */
using Resto.Front.Api;

namespace Plugin.SailPlay.App.Extensions
{
    public static class EditSessionExtensions
    {
        public static void SubmitChanges(this EditSession editSession, IOperationService operationService) =>
            operationService.SubmitChanges(PluginContext.Credentials, editSession);
    }
}
