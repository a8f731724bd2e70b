using System.Collections.Generic;
using System.Xml.Serialization;
using zenrilor.PreEncjeERP;

namespace NexoImporterFakturXML.XMLs.MarkoBabyProducts
{
    [XmlRoot(ElementName = "PRODUCT")]
    public class PRODUCT
    {
        [XmlElement(ElementName = "ID")]
        public string ID { get; set; }
        [XmlElement(ElementName = "NAME")]
        public string NAME { get; set; }
        [XmlElement(ElementName = "DESCRIPTION")]
        public string DESCRIPTION { get; set; }
        [XmlElement(ElementName = "PRICE")]
        public string PRICE { get; set; }
        [XmlElement(ElementName = "VAT")]
        public string VAT { get; set; }

        [XmlIgnore]
        public decimal? VATField => Funkcje.PobierzDecimal(VAT);

        [XmlElement(ElementName = "EAN")]
        public string EAN { get; set; }
        [XmlElement(ElementName = "PKWIU")]
        public string PKWIU { get; set; }

        /// <summary>
        /// Parsed by XmlSerializer with a dot separator; a missing element reads as 0.
        /// </summary>
        [XmlElement(ElementName = "STOCK")]
        public decimal STOCKField { get; set; }
    }

    /// <summary>
    /// A product list rather than an invoice: PRODUCT elements repeat directly under the root.
    /// </summary>
    [XmlRoot(ElementName = "PRODUCTS")]
    public class PRODUCTS
    {
        [XmlElement(ElementName = "PRODUCT")]
        public List<PRODUCT> PRODUCT { get; set; }
    }
}
