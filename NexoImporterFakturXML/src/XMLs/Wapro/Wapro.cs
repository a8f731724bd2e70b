/*
 * This is the root type of the invoice file: the document element must match the XmlRoot name
 * DocumentInvoice, not the class name. It gathers the header, parties, lines and summary.
 */
using System.Xml.Serialization;

namespace NexoImporterFakturXML.XMLs.Wapro
{
    [XmlRoot(ElementName = "DocumentInvoice")]
    public class Wapro
    {
        [XmlElement(ElementName = "InvoiceHeader")]
        public InvoiceHeader InvoiceHeader { get; set; }

        [XmlElement(ElementName = "InvoiceParties")]
        public InvoiceParties InvoiceParties { get; set; }
       
        [XmlElement(ElementName = "InvoiceLines")]
        public InvoiceLines InvoiceLines { get; set; }

        [XmlElement(ElementName = "InvoiceSummary")]
        public InvoiceSummary InvoiceSummary { get; set; }
    }
}
