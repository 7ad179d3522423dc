/*
 * Stores a nullable gift Guid in the order's external data under one fixed key, and reads it back.
 * Setting goes through TrySetExternalData, optionally with a given operation service, and returns
 * the order so calls can be chained.
 */
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;
using System;

namespace Plugin.SailPlay.App.Extensions.Order.Mts
{
    public static class OrderCashbackGiftExtensions
    {
        private const string CashbackGiftIdKey = "CashbackGiftIdKey";

        public static IOrder SetCashbackGiftId(this IOrder order, Guid? giftId, IOperationService operationService = null) =>
            order.TrySetExternalData(CashbackGiftIdKey, giftId, operationService);

        public static Guid? GetCashbackGiftId(this IOrder order) => order.GetExternalData<Guid?>(CashbackGiftIdKey);
    }
}
