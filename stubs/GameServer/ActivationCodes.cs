// Stands in for the game's activation code service (HTTP): the codes of the settings, each taken once by an account.
using System.Collections.Generic;
using System.Collections.Specialized;

namespace GameServer
{
    public static class ActivationCodes
    {
        static readonly HashSet<(string Account, string Code)> sTaken = new HashSet<(string, string)>();

        /// <summary>user, code: the key of the message that tells the result.</summary>
        public static string Take(NameValueCollection query)
        {
            string account = query["user"], code = (query["code"] ?? string.Empty).Trim().ToUpperInvariant();
            if (Accounts.Find(account) == null || System.Array.IndexOf(World.Settings.ActivationCodes, code) < 0)
                return "AC_INVALID";
            if (!sTaken.Add((account.ToLowerInvariant(), code)))
                return "AC_USED";
            return "AC_SUCCESS";
        }
    }
}
