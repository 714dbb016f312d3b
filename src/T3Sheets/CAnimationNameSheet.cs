using UnityEngine;
using Common;

namespace T3Sheets
{
    /// <summary>
    /// One animation of a character: the clip for a mode and state, and how it plays.
    /// </summary>
    public class CAnimationNameSheet
    {
        public MBEHAV.EMode Mode;
        public TAnimStateStateId StateID;
        public string AnimaitonName = string.Empty;
        public float AnimationSpeed = 1.0f;
        public bool BrkPlaying = true;
        public WrapMode AnimWrapMode = WrapMode.Default;
        public bool IsCrossFade;
    }
}
