/*
 * Turns an object into XML text that has no XML declaration.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Calvino.EnterpriseLibrary
{
    public static class SerializationUtil
    {
        /// <summary>The object as an XML string, without XML declaration.</summary>
        public static string XmlSerialize<T>(T value)
        {
            var text = new StringWriter();
            using (var writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                // The runtime type, not T, decides the XML shape, so value cannot be null.
                new XmlSerializer(value.GetType()).Serialize(writer, value);
            }
            // The text is read after the using block, because disposing the writer flushes it into
            // the StringWriter.
            return text.ToString();
        }
    }
}
