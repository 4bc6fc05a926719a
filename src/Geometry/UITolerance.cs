namespace OblaLio.Geometry
{
    /// <summary>
    /// The tolerance the user interface works to: Small for projects on the small length scale.
    /// </summary>
    public enum UITolerance
    {
        Small,
        Normal
    }
}
