// Stand-in for the SailPlay client library and service, kept in memory.
using Clients.SailPlay.Interfaces;
using Clients.SailPlay.Models;
using Clients.SailPlay.ResponceContent;
using System.Collections.Generic;

namespace Clients.SailPlay.Interfaces
{
    public interface IUserClient
    {
        void AddCustomVar(string phone, string key, string value);
    }

    public interface IMarketingActionsClient
    {
        CalcResponceContent Calc(Dictionary<int, Product> cart);
    }
}

namespace Clients.SailPlay
{
    public class UserClient : IUserClient
    {
        public Dictionary<string, Dictionary<string, string>> CustomVars { get; } = new();

        public void AddCustomVar(string phone, string key, string value)
        {
            if (!CustomVars.ContainsKey(phone))
                CustomVars[phone] = new();

            CustomVars[phone][key] = value;
        }
    }

    public class MarketingActionsClient : IMarketingActionsClient
    {
        public CalcResponceContent Calc(Dictionary<int, Product> cart) =>
            new() { Status = cart.Count == 0 ? 1 : 0, Cart = cart };
    }
}
