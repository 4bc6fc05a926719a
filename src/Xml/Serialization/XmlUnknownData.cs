using System;

namespace OblaLio.Xml.Serialization
{
    /// <summary>
    /// The parts of a file that this version does not know, kept so that they are written back.
    /// </summary>
    [Serializable]
    public class XmlUnknownData
    {
    }
}
