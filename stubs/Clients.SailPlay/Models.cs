// Stand-in for the SailPlay client library's models.
using Clients.SailPlay.Models;
using System;
using System.Collections.Generic;

namespace Clients.SailPlay.Models
{
    public class Product
    {
        public int Id { get; set; }

        public string Sku { get; set; }

        public decimal Quantity { get; set; }

        public decimal Price { get; set; }

        public bool IsModifer { get; set; }

        public int? ParentPositionNum { get; set; }

        public bool? MtsCashback { get; set; }
    }

    public class PurchaseAttributes
    {
        public Guid? CashierId { get; set; }

        public Guid? WaiterId { get; set; }

        public string EmployeeWithOpenshift { get; set; }

        public string DeliveryType { get; set; }
    }
}

namespace Clients.SailPlay.ResponceContent
{
    public class CalcResponceContent
    {
        public int Status { get; set; }

        public Dictionary<int, Product> Cart { get; set; }
    }
}

namespace Clients.SailPlay.Extensions
{
    public static class GuidExtensions
    {
        public static int ToInt32(this Guid guid) => BitConverter.ToInt32(guid.ToByteArray(), 0);
    }
}
