using System.Text;
using T3Sheets;
using T3StringManager;
using ZenraLix;

namespace FenteDex
{
    /// <summary>
    /// A pet of a pet house as the server sends it: id, sheet, level, score, state, the hatching
    /// time left in seconds (counted down by PetHouseManager) and whether the visitor may play
    /// with it.
    /// </summary>
    class PetInfo
    {
        public ulong PetId;
        public uint PetSheetId;
        public byte PetLevel;
        public uint PetScore;
        public Common.PetState PetState;
        public float PetHatchTimeLeft;
        public bool CanPlay;

        public void Serial(ref BitMemStream impulse)
        {
            byte state = 0;
            int hatchTime = 0;
            impulse.SerialUInt64(ref PetId);
            impulse.Serial(ref PetSheetId);
            impulse.Serial(ref PetLevel);
            impulse.Serial(ref PetScore);
            impulse.Serial(ref state);
            impulse.Serial(ref hatchTime);
            impulse.Serial(ref CanPlay);
            PetState = (Common.PetState)state;
            PetHatchTimeLeft = hatchTime;
        }

        /// <summary>
        /// Name, type and level, a line each; empty without a sheet.
        /// </summary>
        public string GetToolTipStr()
        {
            MagicWeaponSheet sheet = SheetManager.GetInstance().GetMagicWeaponSheet(PetSheetId);
            if (sheet == null)
            {
                return string.Empty;
            }
            StringManagerParser strings = StringManagerParser.instance();
            StringBuilder builder = new StringBuilder(sheet.GetNameWithColorAndPotential());
            builder.Append("\n");
            builder.AppendFormat(strings.GetStaticStringVal("Pet_Tooltip_Type"), strings.GetStaticStringVal(sheet.GetPetType().ToString()));
            builder.Append("\n");
            builder.AppendFormat(strings.GetStaticStringVal("Pet_Tooltip_Level"), PetLevel.ToString());
            return builder.ToString();
        }
    }
}
