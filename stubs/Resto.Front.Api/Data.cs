// Stand-in for the iikoFront API's data: products, payments and orders, with the host's in-memory classes.
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Payments;
using System;
using System.Collections.Generic;

namespace Resto.Front.Api.Data.Assortment
{
    public class Product
    {
        public string Number { get; set; }
    }
}

namespace Resto.Front.Api.Data.Payments
{
    public class PaymentItem
    {
        public decimal Sum { get; set; }

        public PaymentItemAdditionalData AdditionalData { get; set; }
    }

    public class PaymentItemAdditionalData
    {
    }

    public class ExternalPaymentItemAdditionalData : PaymentItemAdditionalData
    {
        public string CustomData { get; set; }
    }
}

namespace Resto.Front.Api.Data.Orders
{
    public interface IOrder
    {
        Guid Id { get; }

        int Number { get; }

        IReadOnlyList<IOrderRootItem> Items { get; }

        IReadOnlyList<PaymentItem> Payments { get; }
    }

    public interface IDeliveryOrder : IOrder
    {
    }

    public interface IOrderRootItem
    {
        Guid Id { get; }

        bool Deleted { get; }
    }

    public interface IOrderProductItem : IOrderRootItem
    {
        Product Product { get; }

        decimal Amount { get; }

        decimal ResultSum { get; }

        IReadOnlyList<OrderModifierItem> AssignedModifiers { get; }
    }

    public interface IOrderServiceItem : IOrderRootItem
    {
        Product Service { get; }

        decimal ResultSum { get; }
    }

    public interface IOrderCompoundItem : IOrderRootItem
    {
        decimal Amount { get; }

        OrderCompoundItemComponent PrimaryComponent { get; }

        OrderCompoundItemComponent SecondaryComponent { get; }

        IReadOnlyList<OrderModifierItem> CommonModifiers { get; }
    }

    public class Order : IOrder
    {
        public Guid Id { get; set; } = Guid.NewGuid();

        public int Number { get; set; }

        public IReadOnlyList<IOrderRootItem> Items { get; set; } = new List<IOrderRootItem>();

        public IReadOnlyList<PaymentItem> Payments { get; set; } = new List<PaymentItem>();
    }

    public class DeliveryOrder : Order, IDeliveryOrder
    {
    }

    public class OrderProductItem : IOrderProductItem
    {
        public Guid Id { get; set; } = Guid.NewGuid();

        public bool Deleted { get; set; }

        public Product Product { get; set; }

        public decimal Amount { get; set; }

        public decimal ResultSum { get; set; }

        public IReadOnlyList<OrderModifierItem> AssignedModifiers { get; set; } = new List<OrderModifierItem>();
    }

    public class OrderServiceItem : IOrderServiceItem
    {
        public Guid Id { get; set; } = Guid.NewGuid();

        public bool Deleted { get; set; }

        public Product Service { get; set; }

        public decimal ResultSum { get; set; }
    }

    public class OrderCompoundItem : IOrderCompoundItem
    {
        public Guid Id { get; set; } = Guid.NewGuid();

        public bool Deleted { get; set; }

        public decimal Amount { get; set; }

        public OrderCompoundItemComponent PrimaryComponent { get; set; }

        public OrderCompoundItemComponent SecondaryComponent { get; set; }

        public IReadOnlyList<OrderModifierItem> CommonModifiers { get; set; } = new List<OrderModifierItem>();
    }

    public class OrderCompoundItemComponent
    {
        public Guid Id { get; set; } = Guid.NewGuid();

        public Product Product { get; set; }

        public decimal ResultSum { get; set; }

        public IReadOnlyList<OrderModifierItem> Modifiers { get; set; } = new List<OrderModifierItem>();
    }

    public class OrderModifierItem
    {
        public Guid Id { get; set; } = Guid.NewGuid();

        public Product Product { get; set; }

        public decimal Amount { get; set; }

        public decimal ResultSum { get; set; }
    }
}
