using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace NexoImporterFakturXML.XMLs
{
    /// <summary>
    /// Declared directly in XMLs, as the converter names it, so the child classes are nested here
    /// under names that differ from the element names. Dates and amounts are parsed by
    /// XmlSerializer (XML dates, dot separator), so empty text fails the whole load.
    /// </summary>
    [XmlRoot(ElementName = "Document")]
    public class Document
    {
        [XmlElement(ElementName = "DocumentType")]
        public Naglowek DocumentType { get; set; }

        [XmlElement(ElementName = "Products")]
        public Produkty Products { get; set; }

        public class Naglowek
        {
            [XmlElement(ElementName = "DocumentNumber")]
            public string DocumentNumber { get; set; }

            [XmlElement(ElementName = "DateOfIssue")]
            public DateTime DateOfIssue { get; set; }

            [XmlElement(ElementName = "DateTermPayment")]
            public DateTime DateTermPayment { get; set; }

            [XmlElement(ElementName = "PaymentMethod")]
            public string PaymentMethod { get; set; }

            [XmlElement(ElementName = "DataOfTradesman")]
            public Handlowiec DataOfTradesman { get; set; }
        }

        /// <summary>
        /// The seller. The element name TradesmanAdress keeps the file's spelling; the address is
        /// one text, "postcode city, street".
        /// </summary>
        public class Handlowiec
        {
            [XmlElement(ElementName = "TradesmanName")]
            public string TradesmanName { get; set; }

            [XmlElement(ElementName = "TradesmanNIP")]
            public string TradesmanNIP { get; set; }

            [XmlElement(ElementName = "TradesmanAdress")]
            public string TradesmanAdress { get; set; }
        }

        public class Produkty
        {
            [XmlElement(ElementName = "Product")]
            public List<Produkt> Product { get; set; }
        }

        /// <summary>
        /// The price is gross; the rate is text such as "23".
        /// </summary>
        public class Produkt
        {
            [XmlElement(ElementName = "ProductSymbol")]
            public string ProductSymbol { get; set; }

            [XmlElement(ElementName = "ProductName")]
            public string ProductName { get; set; }

            [XmlElement(ElementName = "ProductUnit")]
            public string ProductUnit { get; set; }

            [XmlElement(ElementName = "ProductQuantity")]
            public decimal ProductQuantity { get; set; }

            [XmlElement(ElementName = "ProductGrossPrice")]
            public decimal ProductGrossPrice { get; set; }

            [XmlElement(ElementName = "ProductVatRate")]
            public string ProductVatRate { get; set; }
        }
    }
}
