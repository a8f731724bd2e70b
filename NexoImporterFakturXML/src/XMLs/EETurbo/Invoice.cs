/*
 * Maps a flat invoice XML onto objects for XmlSerializer: Invoice carries the number, dates,
 * currency, totals and both parties' details as sibling elements, and Positions lists the lines.
 * Plain strings hold names and codes. Quantities, prices and the payment date go through Tekst,
 * which takes an element's text content. A missing element leaves its property null, so a Tekst
 * field must be checked for null before its Text is read.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace NexoImporterFakturXML.XMLs.EETurbo
{
    /// <summary>
    /// An element whose value is read from its text content.
    /// </summary>
    public class Tekst
    {
        /// <summary>
        /// XmlText binds the element's character data to Text. Attributes on the element have no
        /// property here and are not mapped, so &lt;Quantity unit="szt"&gt;2&lt;/Quantity&gt; gives
        /// "2".
        /// </summary>
        [XmlText]
        public string Text { get; set; }
    }

    [XmlRoot(ElementName = "Position")]
    public class Position
    {
        [XmlElement(ElementName = "Name")]
        public string Name { get; set; }
        [XmlElement(ElementName = "Tax")]
        public string Tax { get; set; }
        /// <summary>
        /// Quantityunit and Quantity are different elements. XML names match case-sensitively, so
        /// an element named QuantityUnit would not bind.
        /// </summary>
        [XmlElement(ElementName = "Quantityunit")]
        public string Quantityunit { get; set; }
        [XmlElement(ElementName = "Quantity")]
        public Tekst Quantity { get; set; }
        [XmlElement(ElementName = "Pricenet")]
        public Tekst Pricenet { get; set; }
        [XmlElement(ElementName = "Totalpricenet")]
        public Tekst Totalpricenet { get; set; }
        [XmlElement(ElementName = "Totalpricegross")]
        public Tekst Totalpricegross { get; set; }
    }

    [XmlRoot(ElementName = "Positions")]
    public class Positions
    {
        /// <summary>
        /// Each Position child of Positions becomes one entry, in document order, with no inner
        /// wrapper.
        /// </summary>
        [XmlElement(ElementName = "Position")]
        public List<Position> Position { get; set; }
    }

    /// <summary>
    /// Seller and buyer data sit flat in the root.
    /// </summary>
    [XmlRoot(ElementName = "Invoice")]
    public class Invoice
    {
        [XmlElement(ElementName = "Number")]
        public string Number { get; set; }
        [XmlElement(ElementName = "Selldate")]
        public string Selldate { get; set; }
        /// <summary>
        /// Paymentto is a Tekst rather than a string, so the date is read from the element's text
        /// and parsed, if at all, by the consumer.
        /// </summary>
        [XmlElement(ElementName = "Paymentto")]
        public Tekst Paymentto { get; set; }
        [XmlElement(ElementName = "Currency")]
        public string Currency { get; set; }
        /// <summary>
        /// Net and gross totals are both Tekst, and neither is checked here against the sum of the
        /// positions.
        /// </summary>
        [XmlElement(ElementName = "Pricenet")]
        public Tekst Pricenet { get; set; }
        [XmlElement(ElementName = "Pricegross")]
        public Tekst Pricegross { get; set; }
        [XmlElement(ElementName = "Sellername")]
        public string Sellername { get; set; }
        [XmlElement(ElementName = "Sellertaxno")]
        public string Sellertaxno { get; set; }
        [XmlElement(ElementName = "Sellerstreet")]
        public string Sellerstreet { get; set; }
        [XmlElement(ElementName = "Sellerpostcode")]
        public string Sellerpostcode { get; set; }
        [XmlElement(ElementName = "Sellercity")]
        public string Sellercity { get; set; }
        [XmlElement(ElementName = "Sellercountry")]
        public string Sellercountry { get; set; }
        [XmlElement(ElementName = "Selleremail")]
        public string Selleremail { get; set; }
        [XmlElement(ElementName = "Sellerphone")]
        public string Sellerphone { get; set; }
        [XmlElement(ElementName = "Buyername")]
        public string Buyername { get; set; }
        [XmlElement(ElementName = "Buyertaxno")]
        public string Buyertaxno { get; set; }
        [XmlElement(ElementName = "Buyerstreet")]
        public string Buyerstreet { get; set; }
        [XmlElement(ElementName = "Buyerpostcode")]
        public string Buyerpostcode { get; set; }
        [XmlElement(ElementName = "Buyercity")]
        public string Buyercity { get; set; }
        [XmlElement(ElementName = "Buyercountry")]
        public string Buyercountry { get; set; }
        [XmlElement(ElementName = "Buyeremail")]
        public string Buyeremail { get; set; }
        [XmlElement(ElementName = "Buyerphone")]
        public string Buyerphone { get; set; }
        [XmlElement(ElementName = "Positions")]
        public Positions Positions { get; set; }
    }
}
