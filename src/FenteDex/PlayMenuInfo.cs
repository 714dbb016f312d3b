/*
 * Plain data holder for one play-menu entry: its slot, function string, atlas, two sprite names
 * and click-menu type.
 */
using System;
using Common;
using T3Sheets;
using UnityEngine;
using FenteDex;
using T3StringManager;

namespace FenteDex
{
    public class PlayMenuInfo
    {
        public int Slot;
        public string FunctionStr;

        public string Atlas;

        public string Sprite1;
        public string Sprite2;
        public TClickMenu Type;
    }
}
