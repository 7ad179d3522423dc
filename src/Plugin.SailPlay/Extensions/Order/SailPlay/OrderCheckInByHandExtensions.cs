/*
 * Keeps a per-order manual check-in flag in external data under a fixed key; an order without the
 * flag, or with a null value, reads as false.
 */
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;

namespace Plugin.SailPlay.App.Extensions.Order.SailPlay
{
    public static class OrderCheckInByHandExtensions
    {
        private const string CheckinByHandKey = "CheckinByHandKey";

        public static IOrder SetCheckInByHand(this IOrder order, bool checkInByHand, IOperationService operationService = null) =>
            order.TrySetExternalData(CheckinByHandKey, checkInByHand, operationService);

        public static bool GetCheckInByHand(this IOrder order) => order.GetExternalData<bool?>(CheckinByHandKey) ?? false;
    }
}
