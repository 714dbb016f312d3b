// Stands in for the game's server (game server): energy bought for unbound yuanbao (ENTITY:FILL_ENERGY), a few times a day (settings "energyBuy"); the times left and the price (0 with no times left) are the BUY_ENERGY_TIMES and BUY_ENERGY_PRICE leaves of the character.
using System.Collections.Generic;
using ZentaRix;

namespace GameServer
{
    public static class Energy
    {
        /// <summary>Each character's energy bought on a day.</summary>
        static readonly Dictionary<uint, (int Day, int Times)> sBought = new Dictionary<uint, (int, int)>();

        public static void Register()
        {
            GameConnection.OnProto(EDalrotecMessageId.MSG_SceneReady_Request, (c, pb) => Send(c));
            GameConnection.OnGeneric("ENTITY:FILL_ENERGY", Fill);
            Calendar.NewDay += Send;
        }

        static int Left(Character ch)
        {
            return World.Settings.EnergyBuy.Times - (sBought.TryGetValue(ch.Id, out var bought) && bought.Day == Calendar.Today ? bought.Times : 0);
        }

        static void Send(GameConnection c)
        {
            if (c.Character != null)
                Gm.Set(c, ("BUY_ENERGY_TIMES", Left(c.Character)), ("BUY_ENERGY_PRICE", Left(c.Character) > 0 ? World.Settings.EnergyBuy.Price : 0));
        }

        /// <summary>Refused without times left (ENERGY_BUY_TIMES_OUT) or unbound yuanbao (NO_UNBOUND_YUANBAO); else the energy is added.</summary>
        static void Fill(GameConnection c, BitReader r)
        {
            Character ch = c.Character;
            if (ch == null)
                return;
            int yuanbao = Items.Money(ch, (int)FenteDex.T3MoneyType.UNBOUND_YUANBAO), left = Left(ch);
            if (left <= 0)
                c.SendMsgKey("ENERGY_BUY_TIMES_OUT");
            else if (yuanbao < World.Settings.EnergyBuy.Price)
                c.SendMsgKey("NO_UNBOUND_YUANBAO");
            else
            {
                Items.SetMoney(c, (int)FenteDex.T3MoneyType.UNBOUND_YUANBAO, yuanbao - World.Settings.EnergyBuy.Price);
                sBought[ch.Id] = (Calendar.Today, World.Settings.EnergyBuy.Times - left + 1);
                Gm.Set(c, ("ENERGY", ch.Info["ENERGY"] + World.Settings.EnergyBuy.Energy));
                Send(c);
            }
        }
    }
}
