/*
 * xUnit tests that drive the plugin's order extensions, SailPlay clients and console helpers
 * against OperationService and ConsoleViewManager. Each test instance gets a fresh
 * OperationService, points the host PluginContext at it and constructs SailPlayPlugin, which
 * refills the plugin's static PluginContext. Parallel runs are disabled at assembly level because
 * these static contexts and Console input are shared between tests.
 */
using Clients.SailPlay;
using Clients.SailPlay.Models;
using Plugin.SailPlay.App;
using Plugin.SailPlay.App.Extensions;
using Plugin.SailPlay.App.Extensions.Order;
using Plugin.SailPlay.App.Extensions.Order.Mts;
using Plugin.SailPlay.App.Extensions.Order.SailPlay;
using Plugin.SailPlay.App.Models;
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.UI;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Plugin.SailPlay.Tests
{
    public class SailPlayPluginTests
    {
        /// <summary>
        /// xUnit creates a new class instance for each test, so every test starts with no orders,
        /// no external data and no current order.
        /// </summary>
        private readonly OperationService _operations = new();

        public SailPlayPluginTests()
        {
            Resto.Front.Api.PluginContext.Operations = _operations;
            Resto.Front.Api.PluginContext.Log = new ConsoleLog();
            // The plugin object is not kept or disposed; only its constructor's effect on the
            // static PluginContext is needed.
            new SailPlayPlugin();
        }

        /// <summary>
        /// Registers the order so that calls looking it up by Id, and reads of its external data,
        /// find it.
        /// </summary>
        private Order AddOrder(params IOrderRootItem[] items)
        {
            var order = new Order { Items = items };
            _operations.AddOrder(order);
            return order;
        }

        private static Resto.Front.Api.Data.Assortment.Product Sku(string number) => new() { Number = number };

        private static OrderProductItem Item(string sku, decimal sum, params OrderModifierItem[] modifiers) =>
            new() { Product = Sku(sku), Amount = 1, ResultSum = sum, AssignedModifiers = modifiers };

        /// <summary>
        /// Example: Payment("123456", 200) gives Sum 200 and CustomData {"Bin":"123456"}.
        /// </summary>
        private static PaymentItem Payment(string bin, decimal sum) =>
            new() { Sum = sum, AdditionalData = new ExternalPaymentItemAdditionalData { CustomData = $"{{\"Bin\":\"{bin}\"}}" } };

        /// <summary>
        /// Polls every 10 ms for up to 10 seconds and returns quietly on timeout, so the assertion
        /// after it reports the failure.
        /// </summary>
        private static void WaitFor(Func<bool> condition)
        {
            var deadline = DateTime.UtcNow.AddSeconds(10);
            while (!condition() && DateTime.UtcNow < deadline)
                Thread.Sleep(10);
        }

        /// <summary>
        /// Sums are combined per BIN: "123456" totals 400 and beats "12345678" at 300. "12ab" is
        /// not taken even though it carries 1000. A payment without external additional data gives
        /// null.
        /// </summary>
        [Fact]
        public void GetBinNumber_GivesTheValidBinWithTheLargestSum_OrNullWithoutExternalPayments()
        {
            var order = new Order { Payments = new[] { Payment("12345678", 300), Payment("123456", 200), Payment("123456", 200), Payment("12ab", 1000) } };
            var cashOrder = new Order { Payments = new[] { new PaymentItem { Sum = 100, AdditionalData = new PaymentItemAdditionalData() } } };

            Assert.Equal("123456", order.GetBinNumber());
            Assert.Null(cashOrder.GetBinNumber());
        }

        /// <summary>
        /// The order is registered, so its current version is the same instance, and 42 is read
        /// back as an int.
        /// </summary>
        [Fact]
        public void TrySetExternalData_IsReadBackFromTheCurrentVersion()
        {
            var order = AddOrder();

            Assert.Same(order, order.TrySetExternalData("key", 42).GetCurrentVersion());
            Assert.Equal(42, order.GetExternalData<int>("key"));
        }

        /// <summary>
        /// The order is set as open in the editor, so the write lands later; WaitFor covers the
        /// delay.
        /// </summary>
        [Fact]
        public void TrySetExternalData_OnTheOrderOpenInTheEditor_LandsThroughTryEditCurrentOrder_OnThatOrder()
        {
            var order = AddOrder();
            var next = AddOrder();
            _operations.CurrentOrder = order;

            order.TrySetExternalData("key", "value");
            WaitFor(() => order.GetExternalData<string>("key") is not null);
            Assert.Equal("value", order.GetExternalData<string>("key"));

            // Holding the lock that TryEditCurrentOrder takes delays the second write until
            // CurrentOrder has switched to next. The asserts then check that the write still
            // reaches its own order and not whichever order is open.
            lock (_operations)
            {
                order.TrySetExternalData("key", "again");
                _operations.CurrentOrder = next;
            }
            WaitFor(() => order.GetExternalData<string>("key") == "again" || next.GetExternalData<string>("key") is not null);
            Assert.Equal("again", order.GetExternalData<string>("key"));
            Assert.Null(next.GetExternalData<string>("key"));
        }

        /// <summary>
        /// With nothing stored, the flag reads false. After setting it, it reads true.
        /// </summary>
        [Fact]
        public void SetCheckInByHand_IsReadBack()
        {
            var order = AddOrder();

            Assert.False(order.GetCheckInByHand());
            Assert.True(order.SetCheckInByHand(true).GetCheckInByHand());
        }

        /// <summary>
        /// Attributes are stored as a JSON dictionary under "ExternalData_json". CashierId is taken
        /// from the current user and WaiterId is passed through. A delivery order gets nothing
        /// stored.
        /// </summary>
        [Fact]
        public async Task SetSailPlayAttributes_TakesTheCurrentUserAsCashier_LeavesDeliveryOrdersAlone_AndGivesUpOnALockedOrder()
        {
            var order = AddOrder();
            var delivery = new DeliveryOrder();
            _operations.AddOrder(delivery);
            var waiterId = Guid.NewGuid();

            order.SetSailPlayAttributes(new PurchaseAttributes { WaiterId = waiterId });
            delivery.SetSailPlayAttributes(new PurchaseAttributes());

            var stored = _operations.TryGetOrderExternalDataByKey(order, "ExternalData_json").FromJson<Dictionary<string, string>>();
            Assert.Equal(_operations.CurrentUser.Id.ToString(), stored["CashierId"]);
            Assert.Equal(waiterId.ToString(), stored["WaiterId"]);
            Assert.Null(_operations.TryGetOrderExternalDataByKey(delivery, "ExternalData_json"));

            // With the order open in the editor, the call must finish within 30 seconds and leave
            // no attributes stored.
            var open = AddOrder();
            _operations.CurrentOrder = open;
            var setting = Task.Run(() => open.SetSailPlayAttributes(new PurchaseAttributes()));
            Assert.Same(setting, await Task.WhenAny(setting, Task.Delay(TimeSpan.FromSeconds(30))));
            Assert.Null(_operations.TryGetOrderExternalDataByKey(open, "ExternalData_json"));
        }

        /// <summary>
        /// Expected cart order: each item in turn, followed by its modifiers. The deleted item is
        /// left out. A compound item yields both halves and then its common modifiers. An item with
        /// no product yields a null Sku.
        /// </summary>
        [Fact]
        public void GetCart_HoldsModifiersServicesAndCompoundItems_LeavesDeletedOut_AndMarksTheCashbackGift()
        {
            var gift = Guid.NewGuid();
            var deleted = Item("GONE", 10);
            deleted.Deleted = true;
            var order = AddOrder(
                Item(gift.ToString(), 150, new OrderModifierItem { Product = Sku("SYRUP"), Amount = 1, ResultSum = 20 }),
                new OrderServiceItem { Service = Sku("DELIVERY"), ResultSum = 100 },
                new OrderCompoundItem
                {
                    Amount = 2,
                    PrimaryComponent = new() { Product = Sku("HALF1"), ResultSum = 200 },
                    SecondaryComponent = new() { Product = Sku("HALF2"), ResultSum = 250 },
                    CommonModifiers = new[] { new OrderModifierItem { Product = Sku("CHEESE"), Amount = 1, ResultSum = 30 } }
                },
                deleted,
                new OrderProductItem { Amount = 1, ResultSum = 5 });

            // Before a gift id is set, MtsCashback stays null on every position.
            Assert.All(order.Items.GetCart(order).Values, product => Assert.Null(product.MtsCashback));

            var cart = order.SetCashbackGiftId(gift).Items.GetCart(order);

            Assert.Equal(new[] { gift.ToString(), "SYRUP", "DELIVERY", "HALF1", "HALF2", "CHEESE", null }, cart.Values.Select(product => product.Sku));
            // Once the gift id is set, only the position whose Sku equals that id is marked true,
            // and all others are false.
            Assert.Equal(new bool?[] { true, false, false, false, false, false, false }, cart.Values.Select(product => product.MtsCashback));
            // A modifier's ParentPositionNum is the cart key of the item that owns it.
            Assert.Equal(gift.ToString(), cart[cart.Values.Single(product => product.Sku == "SYRUP").ParentPositionNum.Value].Sku);
            Assert.Equal(1, cart.Values.Single(product => product.Sku == "DELIVERY").Quantity);
            // A service counts as quantity 1. Each compound half takes the compound's Amount of 2.
            Assert.Equal(2, cart.Values.Single(product => product.Sku == "HALF2").Quantity);
        }

        [Fact]
        public void ShowRetryCalcIfError_StoresTheCalc_AndAsksToRetryOnlyWhenItFails()
        {
            // The scripted answers are "y", "n" and "unread".
            var answers = new StringReader("y\nn\nunread\n");
            Console.SetIn(answers);
            var order = AddOrder(Item("COFFEE", 150));
            var emptyOrder = AddOrder();

            new ConsoleViewManager().ShowRetryCalcIfError(_operations, order);
            new ConsoleViewManager().ShowRetryCalcIfError(_operations, emptyOrder);

            // The COFFEE order's cart is not empty, so Calc succeeds with status 0 and no prompt
            // is shown. Its single position is priced 150.
            Assert.Equal(0, order.GetMarketingActionCalcData().Status);
            Assert.Equal(150, order.GetMarketingActionCalcData().Cart.Values.Single().Price);
            // The empty order fails with status 1. "y" retries and fails again, then "n" stops, so
            // "unread" is left over. That proves exactly two prompts were shown.
            Assert.Equal(1, emptyOrder.GetMarketingActionCalcData().Status);
            Assert.Equal("unread", answers.ReadLine());
        }

        [Fact]
        public void CheckinStartAndStop_SetAndEmptyTheCheckInStartVar()
        {
            // The cast gives access to CustomVars for reading back what was stored.
            var userClient = (UserClient)Plugin.SailPlay.App.PluginContext.UserClient;
            var before = DateTimeOffset.UtcNow;

            userClient.CheckinStart("79990000000");
            var start = DateTimeOffset.ParseExact(userClient.CustomVars["79990000000"]["check-in start"], "O", CultureInfo.InvariantCulture);
            userClient.CheckinStop("79990000000");

            // CheckinStart stores the current UTC time in round-trip "O" format, between the
            // before mark and now. CheckinStop replaces it with an empty string.
            Assert.Equal(TimeSpan.Zero, start.Offset);
            Assert.InRange(start, before, DateTimeOffset.UtcNow);
            Assert.Equal(string.Empty, userClient.CustomVars["79990000000"]["check-in start"]);
        }

        [Fact]
        public void FromKeyboard_GivesTheTypedText_OrTheInitialTextWhenCancelled()
        {
            var viewManager = new ConsoleViewManager();
            Console.SetIn(new StringReader("typed\n"));

            // The first call reads "typed". The second reaches the end of input, where ReadLine
            // gives null, and falls back to the initial text.
            Assert.Equal("typed", viewManager.FromKeyboard("Phone", "initial"));
            Assert.Equal("initial", viewManager.FromKeyboard("Phone", "initial"));
        }

        [Fact]
        public void TextHelpers_ReadJsonAndXml_AndGiveTheCurrencySymbol()
        {
            Assert.Equal("123456", "{\"Bin\":\"123456\"}".FromJson<PaymentBinData>().Bin);
            Assert.Equal("123456", "<PaymentBinData><Bin>123456</Bin></PaymentBinData>".FromXml<PaymentBinData>().Bin);
            // JSON and XML both fill PaymentBinData.Bin, and the currency symbol for ru-RU is the
            // ruble sign.
            Assert.Equal("\u20bd", StringExtensions.GetCurrencySymbol("ru-RU"));
        }
    }
}
