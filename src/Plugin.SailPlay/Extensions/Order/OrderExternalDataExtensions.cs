/*
 * Writes a typed value into an order's external data under a key, coping with the order being
 * locked, modified or unreachable. TrySetExternalData first tries a direct write. On a remoting or
 * modified-entity error it retries through the shared policy. When the order is in use, it hands
 * the write to a background task that edits the current order. Each write reloads the order, wraps
 * the value in OrderExternalData, serializes it and submits it through an edit session;
 * GetExternalData reads the same key back and unwraps it.
 */
using Polly;
using Plugin.SailPlay.App.Models;
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;
using System;
using System.Threading.Tasks;
using Serilog;
using Resto.Front.Api.UI;
using Resto.Front.Api.Exceptions;
using System.Runtime.Remoting;

namespace Plugin.SailPlay.App.Extensions.Order
{
    public static class OrderExternalDataExtensions
    {
        /// <summary>
        /// Shared by all calls: after the first attempt there are up to five retries, each after a
        /// fixed 500 ms wait, and the error is logged before every wait.
        /// </summary>
        private static readonly Polly.Retry.RetryPolicy _retryPolicy = Policy
            .Handle<EntityAlreadyInUseException>()
            .Or<EntityModifiedException>()
            .Or<RemotingException>()
            .Or<AggregateException>()
            .WaitAndRetry(5, retryNumber => TimeSpan.FromMilliseconds(500), (ex, timeSpan, retryNumber, context) =>
            {
                Log.Information("Set external data failed. ErrorType={ErrorType}. ErrorMessage={ErrorMessage}. Waiting {TimeSpan} before retrying. Attempt number {RetryNumber}.",
                    ex.GetType(), ex.Message, timeSpan, retryNumber);
            });

        /// <summary>
        /// Returns null for a null order, and otherwise the order as last reloaded by this call.
        /// When the write goes to the background the method returns at once, so the returned order
        /// may not yet carry the new data.
        /// </summary>
        public static IOrder TrySetExternalData<T>(this IOrder order, string key, T data, IOperationService operationService = null)
        {
            IOperationService _operationService = operationService ?? PluginContext.Operations;
            if (order is null)
            {
                return order;
            }
            OrderExternalData<T> externalData = null;

            void SetData()
            {
                // Reloads before each attempt so that a retry works on the newest version of the
                // order.
                order = order.GetCurrentVersion();
                externalData = order.SetExternalData(key, data, _operationService);
            }

            void SetDataInBackground()
            {
                Task.Run(() =>
                {
                    try
                    {
                        // Runs inside the front's edit of the current order and writes with the
                        // operation service given as the second item of the edit context.
                        _operationService.TryEditCurrentOrder(editContext =>
                        {
                            order = order.GetCurrentVersion();
                            externalData = order.SetExternalData(key, data, editContext.Item2);
                        });
                    }
                    catch (NotSupportedException e)
                    {
                        Log.Information("External data not set to order {OrderNum}:{OrderId} key:{Key} data:{@Data}: {ErrorMessage}",
                            order.Number, order.Id, key, externalData, e.Message);
                    }
                    catch (Exception e)
                    {
                        Log.Error(e, "External data not set to order {OrderNum}:{OrderId} key:{Key} data:{@Data}: {ErrorMessage}",
                            order.Number, order.Id, key, externalData, e.Message);
                        throw;
                    }
                });
            }

            try
            {
                SetData();
            }
            catch (RemotingException)
            {
                try
                {
                    // If the retries end with an exception this block does not catch, such as
                    // EntityModifiedException or AggregateException, it goes to the caller without
                    // the log below. The outer catch does not cover exceptions thrown from a
                    // sibling catch.
                    _retryPolicy.Execute(SetData);
                }
                catch (RemotingException)
                {
                    SetDataInBackground();
                }
                catch (EntityAlreadyInUseException)
                {
                    SetDataInBackground();
                }
            }
            catch (EntityAlreadyInUseException)
            {
                SetDataInBackground();
            }
            catch (EntityModifiedException)
            {
                try
                {
                    _retryPolicy.Execute(SetData);
                }
                catch (RemotingException)
                {
                    SetDataInBackground();
                }
                catch (EntityAlreadyInUseException)
                {
                    SetDataInBackground();
                }
            }
            catch (Exception e)
            {
                // Any other failure on the first attempt is logged with the key and rethrown to
                // the caller.
                Log.Error(e, "External data not set to order {OrderNum}:{OrderId} key:{Key} data:{@Data}: {ErrorMessage}",
                            order.Number, order.Id, key, externalData, e.Message);

                throw;
            }
            return order;
        }

        private static OrderExternalData<T> SetExternalData<T>(this IOrder order, string key, T data, IOperationService operationService = null)
        {
            if (order is null) { return null; }
            if (operationService is null) { operationService = PluginContext.Operations; }
            var externalData = new OrderExternalData<T>
            {
                Data = data
            };

            var dataJson = externalData.ToJson();

            var editSession = operationService.CreateEditSession();
            order = order.GetCurrentVersion();
            // The order is reloaded just before the change is queued, so the edit targets its
            // current version.
            editSession.AddOrderExternalData(key, dataJson, true, order);

            editSession.SubmitChanges(operationService);

            Log.Information("Set external data to order {OrderNum}:{OrderId} key:{Key} data:{@Data}", order.Number, order.Id, key, externalData);

            return externalData;
        }

        public static T GetExternalData<T>(this IOrder order, string key)
        {
            // A missing key is read as the JSON "{}", so the caller gets whatever Data
            // deserialization leaves unset instead of a null reference.
            return (PluginContext.Operations
                .TryGetOrderExternalDataByKey(order, key) ?? "{}")
                .FromJson<OrderExternalData<T>>()
                .Data;
        }
    }
}
