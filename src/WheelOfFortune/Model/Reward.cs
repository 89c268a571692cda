using UnityEngine;

namespace WheelOfFortune.Model
{
    /// <summary>
    /// A reward the player gained from a spin: its name, icon and amount (as shown in the text).
    /// </summary>
    public class Reward
    {
        public string Name;
        public Sprite Sprite;
        public string Count;
    }
}
