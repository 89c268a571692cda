using System;
using UnityEngine;

namespace WheelOfFortune.Model
{
    /// <summary>
    /// One slice of a wheel: what it gives (name, icon, count), its number on the wheel (Index) and
    /// its chance (Weight, relative to the other slices' weights).
    /// </summary>
    [Serializable]
    public class WheelContent
    {
        public string Name;
        public Sprite ContentIcon;
        public int RewardCount;
        public int Index;
        public float Weight = 1f;
    }
}
