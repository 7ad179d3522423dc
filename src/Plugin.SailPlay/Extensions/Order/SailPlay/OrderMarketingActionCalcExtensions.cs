/*
 * Sends the cart built from the order's items to the marketing-actions client's Calc and stores
 * the response in the order's external data under a fixed key. GetMarketingActionCalcData reads
 * that response back. PluginContext.MarketingActionsClient must be set before MarketingActionCalc
 * is called.
 */
using Clients.SailPlay.ResponceContent;
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;

namespace Plugin.SailPlay.App.Extensions.Order.SailPlay
{
    public static class OrderMarketingActionCalcExtensions
    {
        private const string MarketingActionCalcKey = "MarketingActionCalcKey";

        public static IOrder MarketingActionCalc(this IOrder order, IOperationService operationService = null) =>
            order.TrySetExternalData(MarketingActionCalcKey, PluginContext.MarketingActionsClient.Calc(order.Items.GetCart(order)), operationService);

        public static CalcResponceContent GetMarketingActionCalcData(this IOrder order) =>
            order.GetExternalData<CalcResponceContent>(MarketingActionCalcKey);
    }
}
