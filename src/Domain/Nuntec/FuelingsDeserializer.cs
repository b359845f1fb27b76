/*
 * Turns an XML string into a fuelings object. It parses the text into an XmlDocument with no
 * resolver, saves that to a memory stream and reads the stream back through XmlSerializer.
 */
namespace Domain.Nuntec
{
    using System.IO;
    using System.Xml;
    using System.Xml.Serialization;

    public class FuelingsDeserializer
    {
        public fuelings Deserialize(string xmlString)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // With a null resolver, external resources that the text references are not fetched
            // during LoadXml. Malformed text throws XmlException here.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(xmlString);
            MemoryStream memoryStream = new MemoryStream();
            xmlDoc.Save(memoryStream);
            // Rewound after Save, otherwise the reader would start at the end of the stream.
            memoryStream.Position = 0;
            XmlTextReader reader = new XmlTextReader(memoryStream);
            reader.XmlResolver = null;
            XmlSerializer serializer = new XmlSerializer(typeof(fuelings));
            return (fuelings)serializer.Deserialize(reader);
        }
    }
}
