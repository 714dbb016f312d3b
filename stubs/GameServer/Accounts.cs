// Stands in for the game's server (login service): keeps the accounts (name, hashed password, characters), the login tokens and the operator's switches (maintenance, identity check).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace GameServer
{
    public class Account
    {
        public uint Id;
        public string Name;
        /// <summary>Lowercase hex MD5 of lower(name) + " " + password.</summary>
        public string PasswordHash;
        /// <summary>The key of the last login's token; 0 before the first login.</summary>
        public uint TokenKey;
        /// <summary>The shard (server of the list) of the last login; its characters are the ones played.</summary>
        public int Shard;
        public readonly List<Character> Characters = new List<Character>();
    }

    public static class Accounts
    {
        /// <summary>Login refusals (ret_code), which the client shows as the message of that number.</summary>
        public const int NoSuchAccount = 4;
        public const int WrongPassword = 5;

        /// <summary>Login answer (ret_code) while the service is in maintenance.</summary>
        public const int Maintaining = 2;

        /// <summary>The operator's switches: logins refused for maintenance, with this bulletin; new accounts need a real name and id card.</summary>
        public static bool Maintenance, IdCheck;
        public static string Bulletin = string.Empty;

        /// <summary>The user address of the tokens: 127.0.0.1.</summary>
        const uint UserAddr = 0x7F000001;

        static readonly Dictionary<string, Account> sAccounts = new Dictionary<string, Account>(StringComparer.OrdinalIgnoreCase);
        static readonly Random sRandom = new Random();
        static uint sNextId = 1;

        public static IEnumerable<Account> All { get { return sAccounts.Values; } }

        public static Account Find(string name)
        {
            return name != null && sAccounts.TryGetValue(name, out Account a) ? a : null;
        }

        public static string Hash(string name, string password)
        {
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(name.ToLower() + " " + password))).ToLower();
        }

        static Account Add(string name, string hash)
        {
            Account a = new Account { Id = sNextId++, Name = name, PasswordHash = hash.ToLower() };
            sAccounts.Add(name, a);
            return a;
        }

        /// <summary>
        /// "maintenance=0|1&amp;bulletin=TEXT&amp;idcheck=0|1" (any of them): the operator sets the
        /// switches; answers "1".
        /// </summary>
        public static string Operate(NameValueCollection query)
        {
            if (query["maintenance"] != null)
                Maintenance = query["maintenance"] == "1";
            if (query["bulletin"] != null)
                Bulletin = query["bulletin"];
            if (query["idcheck"] != null)
                IdCheck = query["idcheck"] == "1";
            return "1";
        }

        /// <summary>cmd=register: "1", or the key of the message that refuses it (with the identity check on, one without a real name and id card).</summary>
        public static string Register(NameValueCollection query)
        {
            string name = query["account"], hash = query["passwd"];
            if (string.IsNullOrWhiteSpace(name) || string.IsNullOrEmpty(hash) || IdCheck && (string.IsNullOrEmpty(query["realname"]) || string.IsNullOrEmpty(query["idcard"])))
                return "REGISTER_ACCOUNT_INVALID";
            if (Find(name) != null)
                return "REGISTER_ACCOUNT_EXIST";
            Add(name, hash);
            return "1";
        }

        /// <summary>cmd=generatePassport: a free made-up name and a password, which the client then registers.</summary>
        public static string GeneratePassport()
        {
            string name;
            do
            {
                name = "guest" + sRandom.Next(100000, 1000000);
            }
            while (Find(name) != null);
            string password = sRandom.Next(100000, 1000000).ToString();
            return JsonSerializer.Serialize(new { UserName = name, Password = password, ResultCode = 0, IsSuccess = 1, Pad = string.Empty });
        }

        /// <summary>
        /// In maintenance every login is refused (Maintaining). Otherwise checks the account and the hashed password. A client whose server list is of another
        /// version is told to fetch it again (ctl_code 2); otherwise it gets a new token
        /// "ADDR|KEY|USERID" (hex) and the game server's address.
        /// </summary>
        public static string Login(NameValueCollection query)
        {
            Account a = Find(query["user"]);
            int ret = Maintenance ? Maintaining
                : a == null ? NoSuchAccount
                : !string.Equals(a.PasswordHash, query["pwd"], StringComparison.OrdinalIgnoreCase) ? WrongPassword
                : 1;
            if (ret != 1)
                return JsonSerializer.Serialize(new { ret_code = ret, ctl_code = 0 });
            if (query["lv"] != World.Settings.ListVersion.ToString())
                return JsonSerializer.Serialize(new { ret_code = 1, ctl_code = 2 });
            a.TokenKey = (uint)sRandom.Next(1, int.MaxValue);
            int.TryParse(query["shardid"], out a.Shard);
            return JsonSerializer.Serialize(new
            {
                ret_code = 1,
                ctl_code = 1,
                values = new[] { string.Format("{0:X}|{1:X}|{2:X}", UserAddr, a.TokenKey, a.Id), World.GameAddress },
                events = new[] { a.Name },
            });
        }

        /// <summary>The account whose last login handed out this token, or null.</summary>
        public static Account FindToken(uint addr, uint key, uint userId)
        {
            foreach (Account a in sAccounts.Values)
            {
                if (addr == UserAddr && a.Id == userId && a.TokenKey != 0 && a.TokenKey == key)
                    return a;
            }
            return null;
        }
    }
}
