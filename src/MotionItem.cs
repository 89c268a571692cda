/// <summary>
/// 一个动作：animatorState holds the Animator state names for the upper-body, lower-body and
/// finger layers, in that order.
/// </summary>
public class MotionItem
{
    public string[] animatorState = new string[3];
}
