/*
 * Plain data holder for five icon name strings: four named variants and a default.
 */
using UnityEngine;


namespace FenteDex
{
    public class RewardIconInfo

    {
        public string WuShengIcon ;
        public string XianYiIcon;
        public string WuLingIcon ;
        public string FeiYuIcon ;

        public string DefaultIcon;
        
    }     
};
