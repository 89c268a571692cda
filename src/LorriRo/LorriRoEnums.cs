namespace LorriRo
{
    public enum State
    {
        Idle,
        Patrol,
        Attacking,
        Turn,
        Damage,
        TakeOff,
    }

    public enum TargetBehavior
    {
        Static,
        Moving,
        Flying,
    }

    /// <summary>
    /// Named Type, so a file using both System and LorriRo must write LorriRo.Type.
    /// </summary>
    public enum Type
    {
        JetFigther,
        Bomber,
        Transport,
        Helicopter,
    }
}
