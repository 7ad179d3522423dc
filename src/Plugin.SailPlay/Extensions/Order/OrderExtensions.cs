/*
 * Reloads orders from the front API and picks the card BIN that paid the largest share of an
 * order. GetBinNumber reads the JSON stored on each external payment and keeps only BINs of six to
 * eight digits. It totals the payment sums per BIN and returns the BIN with the largest total, or
 * null when no payment has a usable BIN.
 */
using Newtonsoft.Json;
using Plugin.SailPlay.App.Models;
using Resto.Front.Api.Data.Orders;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Plugin.SailPlay.App.Extensions.Order
{
    public static class OrderExtensions
    {
        /// <summary>
        /// Fetches the latest state by id; a null order is looked up with Guid.Empty.
        /// </summary>
        public static IOrder GetCurrentVersion(this IOrder order) =>
            PluginContext.Operations.GetOrderById(order?.Id ?? Guid.Empty);

        public static string GetBinNumber(this IOrder order)
        {
            var regex = new Regex(@"^[0-9]{6,8}$", RegexOptions.Compiled);
            var binSums = new Dictionary<string, decimal>();

            foreach (var payment in order.Payments)
            {
                try
                {
                    if (payment.AdditionalData is not Resto.Front.Api.Data.Payments.ExternalPaymentItemAdditionalData extPayment)
                        continue;

                    if (string.IsNullOrWhiteSpace(extPayment?.CustomData))
                        continue;

                    var bin = JsonConvert.DeserializeObject<PaymentBinData>(extPayment?.CustomData);

                    PluginContext.IikoLogger.Info($"Getting bin number: {bin.Bin}");

                    if (bin == null || string.IsNullOrWhiteSpace(bin.Bin))
                        continue;

                    if (!regex.IsMatch(bin.Bin))
                        continue;

                    if (!binSums.ContainsKey(bin.Bin))
                        binSums[bin.Bin] = 0;

                    // Sums add up per BIN. For example, a payment of 100 under 123456 and payments
                    // of 50 and 80 under 654321 give totals of 100 and 130, so 654321 is returned.
                    binSums[bin.Bin] += payment.Sum;

                    PluginContext.IikoLogger.Info($"Bin number: {bin.Bin}; Sum aggregated now: {binSums[bin.Bin]}");
                }
                catch (Exception e)
                {
                    // A payment whose data fails to parse is logged and skipped, and the loop goes
                    // on.
                    PluginContext.IikoLogger.Error("GetBinNumber is error", e);
                }
            }

            return binSums.Any()
                ? binSums?.OrderByDescending(x => x.Value)?.FirstOrDefault().Key
                : null;
        }
    }
}
