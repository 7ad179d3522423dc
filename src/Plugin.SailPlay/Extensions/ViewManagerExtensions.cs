/*
 * Adds two UI helpers. One reruns the marketing-action calculation for an order while it fails and
 * the cashier agrees to retry; the other reads text from the on-screen keyboard with a fallback.
 */
using Clients.SailPlay.Models;
using Clients.SailPlay.ResponceContent;
using Plugin.SailPlay.App.Extensions.Order.SailPlay;
using Plugin.SailPlay.App.Helpers;
using Polly;
using Resto.Front.Api;
using Resto.Front.Api.UI;
using Serilog;
using System;

namespace Plugin.SailPlay.App.Extensions
{
    public static class ViewManagerExtensions
    {
        public static void ShowRetryCalcIfError(this IViewManager viewManager, IOperationService operationService, Resto.Front.Api.Data.Orders.IOrder order)
        {
            try
            {
                if (viewManager is not null)
                {
                    // A result counts as failed when it is null or its Status is not 0, and only
                    // then is the yes/no popup shown. A yes retries, up to 20 times, while a no
                    // ends the loop with the failed result.
                    _ = Policy
                    .HandleResult<CalcResponceContent>(item => item is not { Status: 0 } && viewManager.ShowYesNoPopup(CultureHelper.GetCultureString("string_share_calculation_error"), CultureHelper.GetCultureString("string_failed_to_calculate_shares_for_this_order")))
                    .Retry(20, (restResponse, retryNumber, context) =>
                    {
                        Log.Information("The request for the calculation of shares was unsuccessful, the user was prompted to repeat.");
                    })
                    .Execute(() => order.MarketingActionCalc(operationService).GetMarketingActionCalcData());
                }
                else
                {
                    Log.Information("To re-request the calc, _viewManager was needed, it was empty, the re-request was skipped.");
                    // Without a view manager the calculation runs once, and its result is not
                    // checked.
                    order.MarketingActionCalc(operationService);
                }
            }
            catch (Exception exc)
            {
                // Errors from the calculation or the popups are logged and not rethrown.
                Log.Error(exc, exc.Message);
            }
        }

        public static string FromKeyboard(this IViewManager viewManager, string name, string initialText = "",
            bool isMultiline = true, int maxLength = int.MaxValue, bool capitalize = false, bool isPassword = false)
        {
            var result = viewManager.ShowKeyboard(name, initialText, isMultiline, maxLength, capitalize, isPassword);

            // A null keyboard result yields initialText.
            return result is null
                ? initialText
                : result;
        }
    }
}
