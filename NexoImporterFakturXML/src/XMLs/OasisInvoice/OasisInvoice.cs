/*
 * Maps an OasisInvoice XML whose root holds one Header, one InvoiceFrom seller block and the
 * repeated Line elements. Several amounts are nullable decimals parsed by XmlSerializer itself,
 * which accepts only dot-decimal text and gives null when the element is absent. UnitPrice instead
 * stays text and is turned into a number by Funkcje.PobierzDecimal on every read.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using zenrilor.PreEncjeERP;

namespace NexoImporterFakturXML.XMLs.OasisInvoice
{
    /// <summary>
    /// The dates are yyyyMMdd text, parsed by the converter.
    /// </summary>
    [XmlRoot(ElementName = "Header")]
    public class Header
    {
        [XmlElement(ElementName = "InvoiceNumber")]
        public string InvoiceNumber { get; set; }
        [XmlElement(ElementName = "DateOfIssue")]
        public string DateOfIssue { get; set; }
        [XmlElement(ElementName = "PaymentDueDate")]
        public string PaymentDueDate { get; set; }
        [XmlElement(ElementName = "DateOfDespatch")]
        public string DateOfDespatch { get; set; }
        [XmlElement(ElementName = "CurrencyCode")]
        public string CurrencyCode { get; set; }

        /// <summary>
        /// Parsed by XmlSerializer with a dot separator; a missing element reads as null.
        /// </summary>
        [XmlElement(ElementName = "InvoiceGrossAmount")]
        public decimal? InvoiceGrossAmountField { get; set; }
    }

    [XmlRoot(ElementName = "InvoiceFrom")]
    public class InvoiceFrom
    {
        /// <summary>
        /// Only the seller's legal name and VAT number are bound; no address fields are read from
        /// InvoiceFrom.
        /// </summary>
        [XmlElement(ElementName = "LegalEntityName")]
        public string LegalEntityName { get; set; }
        [XmlElement(ElementName = "VatRegistrationNumber")]
        public string VatRegistrationNumber { get; set; }
    }

    [XmlRoot(ElementName = "Line")]
    public class Line
    {
        [XmlElement(ElementName = "PartNumberOrdered")]
        public string PartNumberOrdered { get; set; }
        [XmlElement(ElementName = "CommodityCode")]
        public string CommodityCode { get; set; }
        [XmlElement(ElementName = "PartDescription")]
        public string PartDescription { get; set; }
        [XmlElement(ElementName = "UnitPrice")]
        public string UnitPrice { get; set; }

        /// <summary>
        /// Unlike the other Line amounts, UnitPrice text that XmlSerializer could not parse does
        /// not stop deserialization; it only affects this computed value.
        /// </summary>
        [XmlIgnore]
        public decimal? UnitPriceField => Funkcje.PobierzDecimal(UnitPrice);

        /// <summary>
        /// VATRate, InvoicePrice and QuantitySent must hold dot-decimal text when present. A
        /// comma-decimal value makes the whole file fail to deserialize.
        /// </summary>
        [XmlElement(ElementName = "VATRate")]
        public decimal? VATRateField { get; set; }
        [XmlElement(ElementName = "InvoicePrice")]
        public decimal? InvoicePriceField { get; set; }
        [XmlElement(ElementName = "QuantitySent")]
        public decimal? QuantitySentField { get; set; }
    }

    /// <summary>
    /// Line elements repeat directly under the root, next to Header and InvoiceFrom.
    /// </summary>
    [XmlRoot(ElementName = "OasisInvoice")]
    public class OasisInvoice
    {
        [XmlElement(ElementName = "Header")]
        public Header Header { get; set; }
        [XmlElement(ElementName = "InvoiceFrom")]
        public InvoiceFrom InvoiceFrom { get; set; }
        /// <summary>
        /// Each Line child of the root becomes one entry, in file order.
        /// </summary>
        [XmlElement(ElementName = "Line")]
        public List<Line> Line { get; set; }
    }
}
