/*
 * Maps an XML with a root named Softwork onto classes for XmlSerializer: one Invoice, whose Header
 * holds the Seller, and an Items list. Unlike the text-based formats, the numbers and the date are
 * typed here and converted by the serializer with XmlConvert, so they do not depend on the machine
 * culture.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace NexoImporterFakturXML.XMLs.Softwork
{
    [XmlRoot(ElementName = "Softwork")]
    public class Softwork
    {
        /// <summary>
        /// Only one Invoice per file is mapped; a second one is skipped.
        /// </summary>
        [XmlElement(ElementName = "Invoice")]
        public Invoice Invoice { get; set; }
    }

    [XmlRoot(ElementName = "Invoice")]
    public class Invoice
    {
        [XmlElement(ElementName = "Header")]
        public Header Header { get; set; }

        [XmlElement(ElementName = "Items")]
        public Items Items { get; set; }
    }

    /// <summary>
    /// The file gives no due date, only the number of payment days after the issue date. Date,
    /// days and total are parsed by XmlSerializer, so empty text fails the whole load.
    /// </summary>
    [XmlRoot(ElementName = "Header")]
    public class Header
    {
        [XmlElement(ElementName = "Docnumber")]
        public string Docnumber { get; set; }

        /// <summary>
        /// A missing Date leaves DateTime.MinValue, and a missing Paymentdays or Valuetotal leaves
        /// 0, so only an empty element fails; absent values load without error.
        /// </summary>
        [XmlElement(ElementName = "Date")]
        public DateTime Date { get; set; }

        [XmlElement(ElementName = "Paymentdays")]
        public int Paymentdays { get; set; }

        /// <summary>
        /// "1234.56" reads as 1234.56, while "1234,56" fails the load.
        /// </summary>
        [XmlElement(ElementName = "Valuetotal")]
        public decimal Valuetotal { get; set; }

        [XmlElement(ElementName = "Seller")]
        public Seller Seller { get; set; }
    }

    /// <summary>
    /// The address is one text: "postcode city, street".
    /// </summary>
    [XmlRoot(ElementName = "Seller")]
    public class Seller
    {
        [XmlElement(ElementName = "Name")]
        public string Name { get; set; }

        [XmlElement(ElementName = "Taxid")]
        public string Taxid { get; set; }

        [XmlElement(ElementName = "Address")]
        public string Address { get; set; }
    }

    [XmlRoot(ElementName = "Item")]
    public class Item
    {
        [XmlElement(ElementName = "Productid")]
        public string Productid { get; set; }

        [XmlElement(ElementName = "Productname")]
        public string Productname { get; set; }

        [XmlElement(ElementName = "Ean")]
        public string Ean { get; set; }

        [XmlElement(ElementName = "Unit")]
        public string Unit { get; set; }

        [XmlElement(ElementName = "Quantity")]
        public decimal Quantity { get; set; }

        [XmlElement(ElementName = "Pricenet")]
        public decimal Pricenet { get; set; }

        /// <summary>
        /// Nullable, so a missing Taxrate leaves null, while a missing Quantity or Pricenet leaves
        /// 0.
        /// </summary>
        [XmlElement(ElementName = "Taxrate")]
        public decimal? Taxrate { get; set; }
    }

    [XmlRoot(ElementName = "Items")]
    public class Items
    {
        /// <summary>
        /// Item elements sit directly under Items, one entry each in file order.
        /// </summary>
        [XmlElement(ElementName = "Item")]
        public List<Item> Item { get; set; }
    }
}
