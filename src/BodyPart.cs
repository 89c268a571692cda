/// <summary>
/// 身体部位，与动画层对应：全身、上半身（第 1 层）、下半身（第 2 层）、手指（第 3 层）。
/// </summary>
public enum BodyPart
{
    Whole,
    Upper,
    Lower,
    Finger,
}
