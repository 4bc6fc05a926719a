namespace OblaLio.Xml.Serialization
{
    /// <summary>
    /// An object that keeps the parts of its file that this version does not know.
    /// </summary>
    public interface IHasXmlUnknownData
    {
        XmlUnknownData XmlUnknownData { get; }
    }
}
