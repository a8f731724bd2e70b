/*
 * Models the Aplication block nested in InvoiceHeader, and XmlSerializer reads each of its child
 * elements as plain, unchecked text.
 */
using System.Xml.Serialization;

namespace NexoImporterFakturXML.XMLs.Wapro
{
    [XmlRoot(ElementName = "Aplication")]
    public class Aplication
    {
        
        [XmlElement(ElementName = "Name")]
        public string Name { get; set; }

        [XmlElement(ElementName = "Version")]
        public string Version { get; set; }

        [XmlElement(ElementName = "FormatVersion")]
        public string FormatVersion { get; set; }

        [XmlElement(ElementName = "OperatorName")]
        public string OperatorName { get; set; }
    }

}
