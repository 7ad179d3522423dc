/*
 * Stores loyalty purchase attributes on non-delivery orders as one JSON external-data entry. The
 * attributes become an anonymous object in which missing ids and texts turn into empty strings,
 * and the cashier falls back to the current user. The write is retried, and a final failure is
 * only logged, so the caller still gets the reloaded order.
 */
using Clients.SailPlay.Models;
using Newtonsoft.Json;
using Polly;
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Extensions;
using System;

namespace Plugin.SailPlay.App.Extensions.Order.SailPlay
{
    public static class OrderAttributeAddedDataExtensions
    {
        public static IOrder SetSailPlayAttributes(this IOrder order, PurchaseAttributes attributes, IOperationService operationService = null)
        {
            // Delivery orders are returned untouched, without reloading.
            if (order is IDeliveryOrder)
            {
                return order;
            }
            operationService = operationService ?? PluginContext.Operations;
            order.SetExternalData(
            "ExternalData_json",
            new
            {
                CashierId = (attributes.CashierId ?? operationService.GetCurrentUser().Id).ToString() ?? string.Empty,
                WaiterId = attributes.WaiterId?.ToString() ?? string.Empty,
                EmployeeWithOpenshift = attributes.EmployeeWithOpenshift ?? string.Empty,
                DeliveryType = attributes.DeliveryType ?? string.Empty
            }, operationService);
            return order.GetCurrentVersion();
        }

        private static void SetExternalData(this IOrder order, string key, object value, IOperationService operationService = null)
        {
            try
            {
                // Any exception is retried up to five times, 500 ms apart, for six attempts in
                // all. Each attempt reloads the order and writes with the plugin credentials.
                Policy.Handle<Exception>()
                .WaitAndRetry(5, retryNumber => TimeSpan.FromMilliseconds(500), (ex, timeSpan) =>
                {

                })
                .Execute(() =>
                {
                    operationService.AddOrderExternalData(key, JsonConvert.SerializeObject(value), true,
                        order.GetCurrentVersion(), PluginContext.Credentials);
                    PluginContext.IikoLogger.InfoFormat("[{0}] Set public external data data - [{1}|{2}]", nameof(SetExternalData), key, value);
                });
            }
            catch (Exception e)
            {
                // After the last attempt fails, the error is only logged and nothing is thrown.
                PluginContext.IikoLogger.InfoFormat("[ERROR] [{0}]: Error set public external data - [{1}|{2}]: {3}", nameof(SetExternalData), key, value, e);
            }
        }
    }
}
