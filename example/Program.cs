/*
 * Builds one order from command-line arguments of the form number:sum:amount and registers it with
 * an OperationService. It then runs the SailPlay calculation, with a console prompt to retry on
 * failure, and prints the stored result as JSON.
 */
using Plugin.SailPlay.App;
using Plugin.SailPlay.App.Extensions;
using Plugin.SailPlay.App.Extensions.Order.SailPlay;
using Resto.Front.Api;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.UI;
using System;
using System.Globalization;
using System.Linq;

namespace Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var operations = new OperationService();
            // Both host context values must be set before SailPlayPlugin is constructed, because
            // its constructor copies them and asks Operations for credentials.
            Resto.Front.Api.PluginContext.Operations = operations;
            Resto.Front.Api.PluginContext.Log = new ConsoleLog();
            using var plugin = new SailPlayPlugin();

            var order = new Order
            {
                Items = args
                    .Select(arg => arg.Split(':'))
                    .Select(parts => (IOrderRootItem)new OrderProductItem
                    {
                        // Example: "COFFEE:150:1" gives product number COFFEE, ResultSum 150 and
                        // Amount 1. An argument with fewer than three parts throws, and so does a
                        // non-numeric sum or amount.
                        Product = new Product { Number = parts[0] },
                        ResultSum = decimal.Parse(parts[1], CultureInfo.InvariantCulture),
                        Amount = decimal.Parse(parts[2], CultureInfo.InvariantCulture)
                    })
                    .ToList()
            };
            operations.AddOrder(order);

            new ConsoleViewManager().ShowRetryCalcIfError(operations, order);
            Console.WriteLine(order.GetMarketingActionCalcData().ToJson());
        }
    }
}
