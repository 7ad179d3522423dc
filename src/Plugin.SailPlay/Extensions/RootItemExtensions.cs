/*
 * Turns an order's root items into the flat product list sent to the loyalty service. GetProducts
 * expands each product, service or compound item into lines. It adds one line per modifier and per
 * compound component, each with an integer id and a parent id that link modifiers to their line.
 * GetCart drops deleted items and runs that expansion. It then keys the result by line id and sets
 * each line's cashback attribute against the order's cashback gift id.
 */
using Clients.SailPlay.Extensions;
using Clients.SailPlay.Models;
using Plugin.SailPlay.App.Extensions.Order.Mts;
using Resto.Front.Api.Data.Orders;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Plugin.SailPlay.App.Extensions
{
    public static class RootItemExtensions
    {
        /// <summary>
        /// Builds a new Product copy for each line; ToDictionary throws ArgumentException if two
        /// lines share an id.
        /// </summary>
        public static Dictionary<int, Product> GetCart(this IEnumerable<IOrderRootItem> orderRootItems, IOrder order)
        {
            Guid? giftId = order.GetCashbackGiftId();

            // Deleted items are removed before expansion, so their modifiers and components are
            // dropped with them.
            return orderRootItems
                .Where(item => !item.Deleted)
                .GetProducts()
                .ToDictionary(
                    keySelector: item => item.Id,
                    elementSelector: item => new Product
                    {
                        Sku = item.Sku,
                        Quantity = item.Quantity,
                        Price = item.Price,
                        IsModifer = item.IsModifer,
                        ParentPositionNum = item.ParentPositionNum,
                        MtsCashback = GetMtsCashbackAttrValue(item, giftId)
                    });
        }

        /// <summary>
        /// Null means the order has no cashback gift. Otherwise the result is true only for lines
        /// whose SKU equals the gift id written in Guid's hyphenated 32-digit form, ignoring case.
        /// </summary>
        private static bool? GetMtsCashbackAttrValue(this Product product, Guid? giftId)
        {
            if (!giftId.HasValue)
                return null;

            return string.Equals(product.Sku, giftId.Value.ToString(), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Expands eagerly into an array; item types other than product, service and compound
        /// produce no lines.
        /// </summary>
        public static IEnumerable<Product> GetProducts(this IEnumerable<IOrderRootItem> orderRootItems)
        {
            return orderRootItems.SelectMany(item =>
            {
                List<Product> result = new();
                switch (item)
                {
                    case IOrderProductItem orderProductItem:
                        // Main product line: its id, and the parent id given to its modifiers,
                        // both come from the item's id through ToInt32.
                        result.Add(new Product
                        {
                            Id = orderProductItem.Id.ToInt32(),
                            Sku = orderProductItem.Product?.Number,
                            Quantity = orderProductItem.Amount,
                            Price = orderProductItem.ResultSum,
                        });
                        orderProductItem.AssignedModifiers?
                            .ToList()
                            .ForEach(modifier => result.Add(new Product
                            {
                                Id = Math.Abs(orderProductItem.Id.ToInt32() + modifier.Id.ToInt32()),
                                Sku = modifier.Product?.Number,
                                Quantity = modifier.Amount,
                                Price = modifier.ResultSum,
                                IsModifer = true,
                                ParentPositionNum = orderProductItem.Id.ToInt32()
                            }));
                        break;

                    case IOrderServiceItem orderServiceItem:
                        // A service always counts as one unit, priced at its result sum.
                        result.Add(new Product
                        {
                            Id = orderServiceItem.Id.ToInt32(),
                            Sku = orderServiceItem.Service?.Number,
                            Quantity = 1,
                            Price = orderServiceItem.ResultSum
                        });
                        break;

                    case IOrderCompoundItem orderCompoundItem:
                        // A compound item gets no line of its own. Each component that is present
                        // gets a line with the compound's amount and the parent |compound id|.
                        if (orderCompoundItem.PrimaryComponent is not null)
                        {
                            result.Add(new Product
                            {
                                Id = Math.Abs(orderCompoundItem.Id.ToInt32() + orderCompoundItem.PrimaryComponent.Id.ToInt32()),
                                Sku = orderCompoundItem.PrimaryComponent.Product?.Number,
                                Quantity = orderCompoundItem.Amount,
                                Price = orderCompoundItem.PrimaryComponent.ResultSum,
                                IsModifer = false,
                                ParentPositionNum = Math.Abs(orderCompoundItem.Id.ToInt32())
                            });
                            orderCompoundItem.PrimaryComponent.Modifiers
                                ?.ToList()
                                .ForEach(modifier => result.Add(new Product
                                {
                                    Id = Math.Abs(orderCompoundItem.Id.ToInt32() + modifier.Id.ToInt32()),
                                    Sku = modifier.Product?.Number,
                                    Quantity = modifier.Amount,
                                    Price = modifier.ResultSum,
                                    IsModifer = true,
                                    ParentPositionNum = Math.Abs(orderCompoundItem.Id.ToInt32() + orderCompoundItem.PrimaryComponent.Id.ToInt32())
                                }));
                        }

                        if (orderCompoundItem.SecondaryComponent is not null)
                        {
                            result.Add(new Product
                            {
                                Id = Math.Abs(orderCompoundItem.Id.ToInt32() + orderCompoundItem.SecondaryComponent.Id.ToInt32()),
                                Sku = orderCompoundItem.SecondaryComponent.Product?.Number,
                                Quantity = orderCompoundItem.Amount,
                                Price = orderCompoundItem.SecondaryComponent.ResultSum,
                                IsModifer = false,
                                ParentPositionNum = Math.Abs(orderCompoundItem.Id.ToInt32())
                            });
                            orderCompoundItem.SecondaryComponent.Modifiers
                                ?.ToList()
                                .ForEach(modifier => result.Add(new Product
                                {
                                    Id = Math.Abs(orderCompoundItem.Id.ToInt32() + modifier.Id.ToInt32()),
                                    Sku = modifier.Product?.Number,
                                    Quantity = modifier.Amount,
                                    Price = modifier.ResultSum,
                                    IsModifer = true,
                                    ParentPositionNum = Math.Abs(orderCompoundItem.Id.ToInt32() + orderCompoundItem.SecondaryComponent.Id.ToInt32())
                                }));
                        }

                        // Common modifiers hang directly off the compound, with the parent
                        // |compound id|.
                        orderCompoundItem.CommonModifiers
                            ?.ToList()
                            .ForEach(modifier => result.Add(new Product
                            {
                                Id = Math.Abs(orderCompoundItem.Id.ToInt32() + modifier.Id.ToInt32()),
                                Sku = modifier.Product?.Number,
                                Quantity = modifier.Amount,
                                Price = modifier.ResultSum,
                                IsModifer = true,
                                ParentPositionNum = Math.Abs(orderCompoundItem.Id.ToInt32())
                            }));
                        break;
                }
                return result;
            })
            .ToArray();
        }
    }
}
