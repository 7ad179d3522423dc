// Stand-in for the iikoFront plug-in API (Resto.Front.Api): the host's context, log, credentials and operations.
using Resto.Front.Api.Data.Orders;
using System;
using System.Collections.Generic;

namespace Resto.Front.Api
{
    public interface IFrontPlugin : IDisposable
    {
    }

    public static class PluginContext
    {
        public static IOperationService Operations { get; set; }

        public static ILog Log { get; set; }
    }

    public interface ILog
    {
        void Info(string message);

        void InfoFormat(string format, params object[] args);

        void Error(string message, Exception exception);
    }

    public class ConsoleLog : ILog
    {
        public void Info(string message) => Console.WriteLine(message);

        public void InfoFormat(string format, params object[] args) => Console.WriteLine(format, args);

        public void Error(string message, Exception exception) => Console.Error.WriteLine($"{message}: {exception}");
    }

    public class Credentials
    {
    }

    public class User
    {
        public Guid Id { get; set; } = Guid.NewGuid();
    }

    public class EditSession
    {
        internal List<(string Key, string Value, IOrder Order)> Changes { get; } = new();

        public void AddOrderExternalData(string key, string value, bool isPublic, IOrder order) =>
            Changes.Add((key, value, order));
    }

    public interface IOperationService
    {
        IOrder GetOrderById(Guid orderId);

        EditSession CreateEditSession();

        void SubmitChanges(Credentials credentials, EditSession editSession);

        string TryGetOrderExternalDataByKey(IOrder order, string key);

        User GetCurrentUser();

        Credentials GetDefaultCredentials();

        void TryEditCurrentOrder(Action<(IOrder, IOperationService)> edit);
    }
}
