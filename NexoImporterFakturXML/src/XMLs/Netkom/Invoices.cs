/*
 * Maps an Invoices XML holding one or more Invoice elements. Each has a flat set of seller and
 * buyer fields, payment and delivery dates, a currency and a Positions list of lines. Some
 * elements bind through TextElement, which keeps only the element's text, while others bind
 * straight to string. Both carry the value unparsed, so every number and date reaches the
 * converter as text. Invoices exposes its invoices as an array filled by XmlSerializer, plus a
 * List view built from that array on each read.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace NexoImporterFakturXML.XMLs.Netkom
{
    /// <summary>
    /// Elements read through .Text carry their value as element text.
    /// </summary>
    public class TextElement
    {
        /// <summary>
        /// For &lt;Quantity&gt;3&lt;/Quantity&gt; this gives Text "3". A missing element leaves the
        /// whole TextElement null, not a TextElement with null Text.
        /// </summary>
        [XmlText]
        public string Text { get; set; }
    }

    [XmlRoot(ElementName = "Position")]
    public class Position
    {
        /// <summary>
        /// The net and gross line totals after discount come as text wrapped in TextElement.
        /// Pricenet and Pricenetwithdiscount likewise keep the unit price before and after discount
        /// apart.
        /// </summary>
        [XmlElement(ElementName = "Totalpricenetwithdiscount")]
        public TextElement Totalpricenetwithdiscount { get; set; }
        [XmlElement(ElementName = "Totalpricegrosswithdiscount")]
        public TextElement Totalpricegrosswithdiscount { get; set; }
        /// <summary>
        /// Description and Name are separate plain strings; neither is derived from the other here.
        /// </summary>
        [XmlElement(ElementName = "Description")]
        public string Description { get; set; }
        [XmlElement(ElementName = "Name")]
        public string Name { get; set; }
        [XmlElement(ElementName = "Quantity")]
        public TextElement Quantity { get; set; }
        [XmlElement(ElementName = "Productid")]
        public TextElement Productid { get; set; }
        /// <summary>
        /// Tax and Quantityunit bind straight to string, so they read as null when absent, with no
        /// wrapper to check first.
        /// </summary>
        [XmlElement(ElementName = "Tax")]
        public string Tax { get; set; }
        [XmlElement(ElementName = "Quantityunit")]
        public string Quantityunit { get; set; }
        [XmlElement(ElementName = "Pricenet")]
        public TextElement Pricenet { get; set; }
        [XmlElement(ElementName = "Pricenetwithdiscount")]
        public TextElement Pricenetwithdiscount { get; set; }
    }

    [XmlRoot(ElementName = "Positions")]
    public class Positions
    {
        [XmlElement(ElementName = "Position")]
        public List<Position> Position { get; set; }
    }

    [XmlRoot(ElementName = "Invoice")]
    public class Invoice
    {
        [XmlElement(ElementName = "Number")]
        public string Number { get; set; }
        [XmlElement(ElementName = "Selldate")]
        public string Selldate { get; set; }
        /// <summary>
        /// Deliverydate and Paymentto go through TextElement while Selldate is a plain string, so
        /// the two kinds need different null checks: Deliverydate?.Text versus Selldate.
        /// </summary>
        [XmlElement(ElementName = "Deliverydate")]
        public TextElement Deliverydate { get; set; }
        [XmlElement(ElementName = "Paymentto")]
        public TextElement Paymentto { get; set; }
        [XmlElement(ElementName = "Currency")]
        public string Currency { get; set; }
        [XmlElement(ElementName = "Sellercity")]
        public string Sellercity { get; set; }
        [XmlElement(ElementName = "Sellername")]
        public string Sellername { get; set; }
        [XmlElement(ElementName = "Sellercountry")]
        public string Sellercountry { get; set; }
        [XmlElement(ElementName = "Selleremail")]
        public string Selleremail { get; set; }
        [XmlElement(ElementName = "Sellerphone")]
        public string Sellerphone { get; set; }
        [XmlElement(ElementName = "Sellerpostcode")]
        public string Sellerpostcode { get; set; }
        [XmlElement(ElementName = "Sellerstreet")]
        public string Sellerstreet { get; set; }
        [XmlElement(ElementName = "Sellertaxno")]
        public string Sellertaxno { get; set; }
        /// <summary>
        /// The buyer fields mirror the seller fields one for one, all as text.
        /// </summary>
        [XmlElement(ElementName = "Buyercity")]
        public string Buyercity { get; set; }
        [XmlElement(ElementName = "Buyername")]
        public string Buyername { get; set; }
        [XmlElement(ElementName = "Buyercountry")]
        public string Buyercountry { get; set; }
        [XmlElement(ElementName = "Buyeremail")]
        public string Buyeremail { get; set; }
        [XmlElement(ElementName = "Buyerphone")]
        public string Buyerphone { get; set; }
        [XmlElement(ElementName = "Buyerpostcode")]
        public string Buyerpostcode { get; set; }
        [XmlElement(ElementName = "Buyerstreet")]
        public string Buyerstreet { get; set; }
        [XmlElement(ElementName = "Buyertaxno")]
        public string Buyertaxno { get; set; }
        [XmlElement(ElementName = "Positions")]
        public Positions Positions { get; set; }
    }

    /// <summary>
    /// Invoice elements repeat directly under the root, so one file can carry several invoices.
    /// </summary>
    [XmlRoot(ElementName = "Invoices")]
    public class Invoices
    {
        /// <summary>
        /// An array, so a file without Invoice leaves it null and the converter rejects it
        /// (a List is always created); the converter reads Invoice below.
        /// </summary>
        [XmlElement(ElementName = "Invoice")]
        public Invoice[] InvoiceTablica { get; set; }

        /// <summary>
        /// Built anew from InvoiceTablica on each read, so changes to the returned list are lost.
        /// It is null when the array is null.
        /// </summary>
        [XmlIgnore]
        public List<Invoice> Invoice => InvoiceTablica?.ToList();
    }
}
