using System;

namespace OblaLio.Xml.Serialization
{
    /// <summary>
    /// Base of the settings classes that keep unknown file data beside their own fields.
    /// </summary>
    [Serializable]
    public class ExtensibleData : IHasXmlUnknownData
    {
        private XmlUnknownData xmlUnknownData;

        public XmlUnknownData XmlUnknownData
        {
            get { return xmlUnknownData; }
            set { xmlUnknownData = value; }
        }

        /// <summary>
        /// True when both hold the same unknown data, or both hold none.
        /// </summary>
        protected bool SameXmlUnknownData(IHasXmlUnknownData other)
        {
            return Equals(xmlUnknownData, other.XmlUnknownData);
        }
    }
}
