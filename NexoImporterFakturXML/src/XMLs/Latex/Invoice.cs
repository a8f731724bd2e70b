/*
 * Maps an invoice XML for XmlSerializer with no element attributes on most properties, so each
 * element name must equal its property name exactly, case included. All values, including dates,
 * totals and line prices, stay text for the converter. Elements missing from the file leave their
 * properties null.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace NexoImporterFakturXML.XMLs.Latex
{
    /// <summary>
    /// Every field is kept as text. PaytmentDetails (sic) is the element name the format uses;
    /// its PaymentMethod holds "przelew" followed by the due date.
    /// </summary>
    [XmlRoot(ElementName = "Invoice")]
    public class Invoice
    {
        public EntityIdentification EntityIdentification { get; set; }
        /// <summary>
        /// The property name is the element name here, so renaming this property would stop it
        /// binding and leave it null on every file.
        /// </summary>
        public PaytmentDetails PaytmentDetails { get; set; }
        public InvoiceSummary InvoiceSummary { get; set; }
        public Recipient Recipient { get; set; }
        public InvoiceItems InvoiceItems { get; set; }
    }

    public class EntityIdentification
    {
        public string InvoiceIdentifier { get; set; }
        public Dates Dates { get; set; }
    }

    public class Dates
    {
        public string CreateDate { get; set; }
    }

    public class PaytmentDetails
    {
        public string PaymentMethod { get; set; }
    }

    public class InvoiceSummary
    {
        public string TotalPrice { get; set; }
        public string TotalPriceExTax { get; set; }
    }

    public class Recipient
    {
        public RecipientAddress RecipientAddress { get; set; }
    }

    public class RecipientAddress
    {
        public string Name { get; set; }
        public string ZipCode { get; set; }
        public string City { get; set; }
        public string Address { get; set; }
    }

    public class InvoiceItems
    {
        /// <summary>
        /// Each InvoiceItem child of InvoiceItems becomes one entry. Without this attribute the
        /// list would expect its own wrapper element inside InvoiceItems.
        /// </summary>
        [XmlElement(ElementName = "InvoiceItem")]
        public List<InvoiceItem> InvoiceItem { get; set; }
    }

    public class InvoiceItem
    {
        /// <summary>
        /// Each InvoiceItem holds one InvoicePosition, so line fields are reached as
        /// InvoiceItem[i].InvoicePosition.ItemName and similar.
        /// </summary>
        public InvoicePosition InvoicePosition { get; set; }
    }

    public class InvoicePosition
    {
        public string ItemIdentifier { get; set; }
        public string ItemName { get; set; }
        public string ItemMeasure { get; set; }
        public string ItemPriceExTax { get; set; }
        public string ItemTax { get; set; }
        public string ItemQuantity { get; set; }
    }
}
