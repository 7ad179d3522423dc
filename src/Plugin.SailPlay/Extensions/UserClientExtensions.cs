/*
 * Marks the start and end of a check-in on the loyalty user found by phone. Start writes the
 * current UTC time in round-trip "O" format under one custom variable, and stop overwrites that
 * variable with an empty string.
 */
using Clients.SailPlay.Interfaces;
using System;
using System.Globalization;

namespace Plugin.SailPlay.App.Extensions
{
    public static class UserClientExtensions
    {
        private const string CheckinStartKey = "check-in start";

        public static void CheckinStart(this IUserClient userClient, string phone) =>
            userClient.AddCustomVar(phone, CheckinStartKey, DateTimeOffset.UtcNow.ToString("O", CultureInfo.InvariantCulture));

        public static void CheckinStop(this IUserClient userClient, string phone) =>
            userClient.AddCustomVar(phone, CheckinStartKey, string.Empty);
    }
}
