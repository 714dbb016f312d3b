/*
 * Holds item-related UI helpers: localized button captions cached on first use, a per-quality
 * count for GetAddPrpLockCount, and a per-quality display color. Everything is static, so no
 * instance is ever needed.
 */
using UnityEngine;
using FenteDex;

namespace Common
{
    public class ItemCommonConf
    {
        private static string mStaBtnNameEquip;
        private static string mStaBtnNameUse;
        private static string mStaBtnNameCompose;
        private static string mStaBtnNameInfo;

        /// <summary>
        /// Looks the caption up once and keeps it in the static field. If the lookup yields null or
        /// an empty string, the check fails again on the next call and the lookup is retried. The
        /// other three caption getters follow the same pattern.
        /// </summary>
        public static string GetItemBtnNameEquip()
        {
            if (string.IsNullOrEmpty(mStaBtnNameEquip))
            {
                mStaBtnNameEquip = T3StringManager.StringManagerParser.instance().GetStaticStringVal("ItBtnNameEquip");
            }
            return mStaBtnNameEquip;
        }

        public static string GetItemBtnNameUse()
        {
            if (string.IsNullOrEmpty(mStaBtnNameUse))
            {
                mStaBtnNameUse = T3StringManager.StringManagerParser.instance().GetStaticStringVal("ItBtnNameUse");
            }
            return mStaBtnNameUse;
        }

        public static string GetItemBtnNameCompose()
        {
            if (string.IsNullOrEmpty(mStaBtnNameCompose))
            {
                mStaBtnNameCompose = T3StringManager.StringManagerParser.instance().GetStaticStringVal("ItBtnNameCompose");
            }
            return mStaBtnNameCompose;
        }

        public static string GetItemBtnNameInfo()
        {
            if (string.IsNullOrEmpty(mStaBtnNameInfo))
            {
                mStaBtnNameInfo = T3StringManager.StringManagerParser.instance().GetStaticStringVal("ItBtnNameInfo");
            }
            return mStaBtnNameInfo;
        }

        //返回需要钥匙的数量
        public static int GetAddPrpLockCount(TItemClass itemClass)
        {
            switch (itemClass)
            {
                case TItemClass.White:
                    return 0;
                case TItemClass.Green:
                    return 2;
                case TItemClass.Blue:
                    return 3;
                case TItemClass.Purple:
                    return 3;
                case TItemClass.Orange:
                    return 4;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// A single static Color is filled in on each call. Color is a struct, so callers receive
        /// their own copy of the value.
        /// </summary>
        static Color tempColor;
        public static Color GetClassColor(TItemClass itemClass)
        {
            float dwRed = 255f;
            float dwGreen = 255f;
            float dwBlue = 255f;

            switch (itemClass)
            {
                case TItemClass.White:
                    dwRed = 255;
                    dwGreen = 255;
                    dwBlue = 255;
                    break;
                case TItemClass.Green:   
                    dwRed = 49;
                    dwGreen = 175;
                    dwBlue = 0;
                    break;
                case TItemClass.Blue:
                    dwRed = 0;
                    dwGreen = 126;
                    dwBlue = 255;
                    break;
                case TItemClass.Purple:
                    dwRed = 192;
                    dwGreen = 0;
                    dwBlue = 192;
                    break;
                case TItemClass.Orange:
                    dwRed = 254;
                    dwGreen = 173;
                    dwBlue = 0;
                    break;
                default:
                    dwRed = 255;
                    dwGreen = 255;
                    dwBlue = 255;
                    break;
            }
            // Channels are given as 0–255 and scaled to the 0–1 range Unity uses. For Green,
            // 49/255 ≈ 0.192, 175/255 ≈ 0.686 and 0/255 = 0, with alpha always 1. Any class not
            // listed falls back to white.
            tempColor.r = dwRed / 255f;
            tempColor.g = dwGreen / 255f;
            tempColor.b = dwBlue / 255f;
            tempColor.a = 1f;
            return tempColor;
        }
    }
}
