// Stand-in for the iikoFront API's operation service extensions.
using Resto.Front.Api.Data.Orders;

namespace Resto.Front.Api.Extensions
{
    public static class OperationServiceExtensions
    {
        public static void AddOrderExternalData(this IOperationService operationService, string key, string value, bool isPublic, IOrder order, Credentials credentials)
        {
            var editSession = operationService.CreateEditSession();
            editSession.AddOrderExternalData(key, value, isPublic, order);
            operationService.SubmitChanges(credentials, editSession);
        }
    }
}
