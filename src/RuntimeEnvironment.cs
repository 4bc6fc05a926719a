namespace OblaLio
{
    /// <summary>
    /// What the host program is doing; Default is the first member, so it is the value until the
    /// host sets another.
    /// </summary>
    public enum RuntimeEnvironment
    {
        Default,
        InitModel
    }
}
