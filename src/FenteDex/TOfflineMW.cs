/*
 * Describes one weapon owned by another character and offered for borrowing: the owner's id, name,
 * role and level, then the weapon's sheet, level, four skill slots, learned skills, five
 * properties and battle score. SerialEx fills it from a server stream in a fixed field order.
 * GetToolTipStr turns it into a multi-line tooltip using the weapon sheet, localized static
 * strings and skill sheets resolved through Phrase.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;


namespace FenteDex
{
    class TOfflineMW
    {
        public UInt64 _CharId;          
        public String _CharName; 
        public Byte   _CharRole; 
        public Int32  _CharLevel;         
             
        public UInt32 _SheetId;
        public Byte   _Level;      
        public UInt32 _MainSkill;  
        public UInt32 _ViceSkill;  
        public UInt32 _ThirdSkill;
        public UInt32 _ForthSkill;
        /// <summary>
        /// SerialEx only appends here and never clears, so a second call on the same object adds to
        /// the skills already held.
        /// </summary>
        public List<UInt32> _LearnedSkills = new List<uint>();    
        /// <summary>
        /// Always five values; the tooltip casts each index to CharacteristicsType to find that
        /// property's label.
        /// </summary>
        public Int32[] _Properties = new Int32[5];  
        public UInt32 _BattleScore;

        /// <summary>
        /// Reads fields in exactly the order the server writes them: owner id (as UInt64), name,
        /// role and level, then sheet id, level, the four skill ids, a counted list of learned
        /// skills, five properties and the battle score.
        /// </summary>
        public void SerialEx(ref ZenraLix.BitMemStream bms)
        {
            bms.SerialUInt64(ref _CharId);
            bms.Serial(ref _CharName);
            bms.Serial(ref _CharRole);
            bms.Serial(ref _CharLevel);

            bms.Serial(ref _SheetId);
            bms.Serial(ref _Level);
            bms.Serial(ref _MainSkill);
            bms.Serial(ref _ViceSkill);
            bms.Serial(ref _ThirdSkill);
            bms.Serial(ref _ForthSkill);
            // Learned skills are prefixed by an Int32 count; a count of 0 or less reads no
            // entries.
            Int32 count = 0;
            bms.Serial(ref count);
            for (Int32 i = 0; i < count; i++)
            {
                uint learnSkill = 0;
                bms.Serial(ref learnSkill);
                _LearnedSkills.Add(learnSkill);
            }

            for (int i = 0; i < 5; i++)
            {
                bms.Serial(ref _Properties[i]);
            }
            bms.Serial(ref _BattleScore);
        }

        /// <summary>
        /// Shared by every GetToolTipStr call and emptied at the start of each one; the returned
        /// string is built by ToString, so later calls do not change it.
        /// </summary>
        System.Text.StringBuilder mStrBuilder = new System.Text.StringBuilder(32);

        /// <summary>
        /// Builds the tooltip in fixed sections: name line, type, level, price, the five
        /// properties, the four skill slots, then learned skills, separated by newlines and blank
        /// lines.
        /// </summary>
        public string GetToolTipStr()
        {
            T3Sheets.MagicWeaponSheet magicSheetToolTip = SheetManager.GetInstance().GetMagicWeaponSheet(_SheetId);

            // A sheet id with no weapon sheet gives an empty tooltip instead of a partial one.
            if (magicSheetToolTip == null)
            {
                return string.Empty;
            }

            mStrBuilder.Length = 0;

            mStrBuilder.Append(magicSheetToolTip.GetNameWithColorAndPotential());
            mStrBuilder.Append("\n");
            mStrBuilder.AppendFormat(T3StringManager.StringManagerParser.instance().GetStaticStringVal("Pet_Tooltip_Type"), T3StringManager.StringManagerParser.instance().GetStaticStringVal(magicSheetToolTip.GetPetType().ToString()));
            mStrBuilder.Append("\n");

            //等级
            mStrBuilder.AppendFormat(T3StringManager.StringManagerParser.instance().GetStaticStringVal("Pet_Tooltip_Level"), _Level.ToString());
            mStrBuilder.Append("\n");

            //带入价格
            mStrBuilder.AppendFormat(T3StringManager.StringManagerParser.instance().GetStaticStringVal("Pet_Tooltip_Price"), string.Format("{0}{1}", magicSheetToolTip.GetPrice(), "<I=1,30,30>#item_1:tongqian</I>"));
            mStrBuilder.Append("\n\n");

            //属性加成
            mStrBuilder.Append(T3StringManager.StringManagerParser.instance().GetStaticStringVal("Pet_Tooltip_Property"));
            mStrBuilder.Append("\n");
            // One line per property, for example "<label>+12", coloured by the weapon sheet's
            // quality.
            for (byte i = 0; i < _Properties.Length; i++)
            {
                string tempStr = string.Format("{0}+{1}", T3StringManager.StringManagerParser.instance().GetStaticStringVal(((Common.CharacteristicsType)i).ToString()), _Properties[i]);
                ClientCommon.DrawStrWithColor(ref tempStr, magicSheetToolTip.GetQuality());
                mStrBuilder.Append(tempStr);
                mStrBuilder.Append("\n");
            }
            mStrBuilder.Append("\n");

            //技能
            mStrBuilder.Append(T3StringManager.StringManagerParser.instance().GetStaticStringVal("Pet_Tooltip_Skill"));
            mStrBuilder.Append("\n");
            
            // One Phrase is reused to resolve each skill id to its brick sheet.
            Phrase tempPhrase = new Phrase();        
            // An empty main skill shows "Non", and the vice, third and fourth slots are then not
            // shown at all, even when they hold ids.
            if (_MainSkill == 0)
            {
                mStrBuilder.Append(T3StringManager.StringManagerParser.instance().GetStaticStringVal("Non"));
                mStrBuilder.Append("\n");
            }
            else
            {
                UInt32 skillId = _MainSkill;
                if (skillId != 0)
                {
                    tempPhrase.BuildPhrase(skillId);
                    T3Sheets.BrickSheet sheetMain = tempPhrase.GetSkillInfo();
                    // A skill id with no brick sheet is skipped silently. Name and explanation are
                    // both coloured by the skill's class and written on separate lines.
                    if (sheetMain != null)
                    {
                        string SkillName = sheetMain.SkillName;
                        ClientCommon.DrawStrWithColor(ref SkillName, sheetMain.SkillClass);

                        string SkillExplain = sheetMain.SkillExplain;
                        ClientCommon.DrawStrWithColor(ref SkillExplain, sheetMain.SkillClass);

                        mStrBuilder.Append(SkillName);
                        mStrBuilder.Append("\n");
                        mStrBuilder.AppendFormat("{0}\n", SkillExplain);
                    }
                }
                                
                // The vice, third and fourth slots follow the same pattern as the main skill, and
                // each slot that holds 0 is left out.
                skillId = _ViceSkill;
                if (skillId != 0)
                {
                    tempPhrase.BuildPhrase(skillId);
                    T3Sheets.BrickSheet sheetVice = tempPhrase.GetSkillInfo();
                    if (sheetVice != null)
                    {
                        string SkillName = sheetVice.SkillName;
                        ClientCommon.DrawStrWithColor(ref SkillName, sheetVice.SkillClass);

                        string SkillExplain = sheetVice.SkillExplain;
                        ClientCommon.DrawStrWithColor(ref SkillExplain, sheetVice.SkillClass);

                        mStrBuilder.Append(SkillName);
                        mStrBuilder.Append("\n");
                        mStrBuilder.AppendFormat("{0}\n", SkillExplain);
                    }
                }
                
                skillId = _ThirdSkill;
                if (skillId != 0)
                {
                    tempPhrase.BuildPhrase(skillId);
                    T3Sheets.BrickSheet sheetThird = tempPhrase.GetSkillInfo();
                    if (sheetThird != null)
                    {
                        string SkillName = sheetThird.SkillName;
                        ClientCommon.DrawStrWithColor(ref SkillName, sheetThird.SkillClass);

                        string SkillExplain = sheetThird.SkillExplain;
                        ClientCommon.DrawStrWithColor(ref SkillExplain, sheetThird.SkillClass);

                        mStrBuilder.Append(SkillName);
                        mStrBuilder.Append("\n");
                        mStrBuilder.AppendFormat("{0}\n", SkillExplain);
                    }
                }

                skillId = _ForthSkill;
                if (skillId != 0)
                {
                    tempPhrase.BuildPhrase(skillId);
                    T3Sheets.BrickSheet sheetForth = tempPhrase.GetSkillInfo();
                    if (sheetForth != null)
                    {
                        string SkillName = sheetForth.SkillName;
                        ClientCommon.DrawStrWithColor(ref SkillName, sheetForth.SkillClass);

                        string SkillExplain = sheetForth.SkillExplain;
                        ClientCommon.DrawStrWithColor(ref SkillExplain, sheetForth.SkillClass);

                        mStrBuilder.Append(SkillName);
                        mStrBuilder.Append("\n");
                        mStrBuilder.AppendFormat("{0}\n", SkillExplain);
                    }
                }
            }

            mStrBuilder.Append("\n");
            //资质
            mStrBuilder.Append(T3StringManager.StringManagerParser.instance().GetStaticStringVal("Pet_Tooltip_Gift"));
            mStrBuilder.Append("\n");
            // Learned skills go under the "Pet_Tooltip_Gift" heading, with "Non" when the list is
            // empty.
            if (_LearnedSkills.Count == 0)
            {
                mStrBuilder.Append(T3StringManager.StringManagerParser.instance().GetStaticStringVal("Non"));
            }
            else
            {
                for (int i = 0; i < _LearnedSkills.Count; i++)
                {
                    uint tempSkill = _LearnedSkills[i];
                    // Zero entries are skipped, so a list made only of zeros leaves the section
                    // empty instead of showing "Non".
                    if (tempSkill == 0)  
                    {
                        continue;
                    }          
                    tempPhrase.BuildPhrase(tempSkill);
                    T3Sheets.BrickSheet sheetTemp = tempPhrase.GetSkillInfo();
                    if (sheetTemp != null)
                    {
                        string SkillName = sheetTemp.SkillName;
                        ClientCommon.DrawStrWithColor(ref SkillName, sheetTemp.SkillClass);

                        string SkillExplain = sheetTemp.SkillExplain;
                        ClientCommon.DrawStrWithColor(ref SkillExplain, sheetTemp.SkillClass);

                        mStrBuilder.Append(SkillName);
                        mStrBuilder.Append("\n");
                        mStrBuilder.AppendFormat("{0}\n", SkillExplain);
                    }
                }
            }
            return mStrBuilder.ToString();
        }
    }
}
