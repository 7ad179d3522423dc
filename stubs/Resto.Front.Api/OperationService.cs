// Stand-in for the iikoFront host's operation service: orders and their external data kept in memory.
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Resto.Front.Api
{
    public class OperationService : IOperationService
    {
        private readonly Dictionary<Guid, IOrder> _orders = new();
        private readonly Dictionary<(Guid, string), string> _externalData = new();
        private readonly Credentials _credentials = new();
        private bool _editingCurrentOrder;

        public User CurrentUser { get; set; } = new();

        public IOrder CurrentOrder { get; set; }

        public void AddOrder(IOrder order) => _orders[order.Id] = order;

        public IOrder GetOrderById(Guid orderId) => _orders[orderId];

        public EditSession CreateEditSession() => new();

        public void SubmitChanges(Credentials credentials, EditSession editSession)
        {
            if (credentials != _credentials)
                throw new UnauthorizedAccessException("Credentials were not issued by this host.");

            if (!_editingCurrentOrder && editSession.Changes.Any(change => change.Order.Id == CurrentOrder?.Id))
                throw new EntityAlreadyInUseException($"Order {CurrentOrder.Id} is open in the order editor.");

            editSession.Changes.ForEach(change => _externalData[(change.Order.Id, change.Key)] = change.Value);
        }

        public string TryGetOrderExternalDataByKey(IOrder order, string key) =>
            _externalData.TryGetValue((order.Id, key), out var value) ? value : null;

        public User GetCurrentUser() => CurrentUser;

        public Credentials GetDefaultCredentials() => _credentials;

        public void TryEditCurrentOrder(Action<(IOrder, IOperationService)> edit)
        {
            lock (this)
            {
                if (CurrentOrder is null)
                    throw new NotSupportedException("No order is open in the order editor.");

                _editingCurrentOrder = true;
                try
                {
                    edit((CurrentOrder, this));
                }
                finally
                {
                    _editingCurrentOrder = false;
                }
            }
        }
    }
}
