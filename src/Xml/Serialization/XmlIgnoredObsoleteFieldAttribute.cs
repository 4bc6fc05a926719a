using System;

namespace OblaLio.Xml.Serialization
{
    /// <summary>
    /// Names a field that older files hold and this class no longer has, so that reading such a
    /// file skips it. The name stands in the attribute's constructor argument.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class XmlIgnoredObsoleteFieldAttribute : Attribute
    {
        public XmlIgnoredObsoleteFieldAttribute(string fieldName)
        {
        }
    }
}
