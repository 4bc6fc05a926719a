namespace OblaLio.Xml.Serialization
{
    /// <summary>
    /// Marks an object whose unknown file data a reader may report on.
    /// </summary>
    public interface IXmlUnknownDataEventProvider
    {
    }
}
