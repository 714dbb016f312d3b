// Stands in for the game's invite service (HTTP): each account's invite code, made on request, and the accounts that entered it; answers generate, query and the invited gift.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
    public static class Invites
    {
        // The client's codes: 307 no code yet; 305 an unknown code, 306 one's own code, 309 a gift taken before.
        const int NoCode = 307, Unknown = 305, Own = 306, Taken = 309;
        const int Days = 7;

        /// <summary>The code of each inviting account (by id), its expiry, and the accounts that entered it.</summary>
        static readonly Dictionary<uint, (string Code, string Expire)> sCodes = new Dictionary<uint, (string, string)>();
        static readonly Dictionary<uint, uint> sInvitedBy = new Dictionary<uint, uint>();

        /// <summary>userName: the account's code (one of ten characters from its id), made the first time.</summary>
        public static string Generate(NameValueCollection query)
        {
            Account a = Accounts.Find(query["userName"] ?? string.Empty);
            if (a == null)
                return Answer(Unknown);
            if (!sCodes.ContainsKey(a.Id))
                sCodes[a.Id] = ("YQ" + a.Id.ToString("D8"), DateTime.Now.AddDays(Days).ToString("yyyy-MM-dd"));
            return Query(query);
        }

        /// <summary>userName: the account's code, its expiry, and how many entered it (now and in all).</summary>
        public static string Query(NameValueCollection query)
        {
            Account a = Accounts.Find(query["userName"] ?? string.Empty);
            if (a == null || !sCodes.TryGetValue(a.Id, out var code))
                return Answer(NoCode);
            string count = sInvitedBy.Values.Count(id => id == a.Id).ToString();
            return JsonSerializer.Serialize(new { code = 0, errorMsg = string.Empty, inviteCode = code.Code, expireTime = code.Expire, inviteCodeNumber = count, inviteTotalNumber = count });
        }

        /// <summary>userName, inviteCode: an account enters another's code once.</summary>
        public static string Take(NameValueCollection query)
        {
            Account a = Accounts.Find(query["userName"] ?? string.Empty);
            uint inviter = sCodes.FirstOrDefault(c => c.Value.Code == (query["inviteCode"] ?? string.Empty).Trim().ToUpperInvariant()).Key;
            if (a == null || inviter == 0)
                return Answer(Unknown);
            if (inviter == a.Id)
                return Answer(Own);
            if (!sInvitedBy.TryAdd(a.Id, inviter))
                return Answer(Taken);
            return Answer(0);
        }

        static string Answer(int code)
        {
            return JsonSerializer.Serialize(new { code, errorMsg = string.Empty });
        }
    }
}
