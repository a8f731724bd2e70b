/*
 * Maps a DocumentInvoice XML with header, seller, lines and summary onto classes for
 * XmlSerializer. Values stay as the text that was read. The XmlIgnore ...Field properties turn
 * amounts into decimals on each access and are never serialized. Lines nest as InvoiceLines, then
 * Line, then LineItem, so every item sits one wrapper below its list entry. Elements the classes
 * do not map, such as other parties under InvoiceParties, are skipped by the serializer.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace NexoImporterFakturXML.XMLs.Platon
{
    /// <summary>
    /// The root must be DocumentInvoice in no XML namespace, or the serializer throws
    /// InvalidOperationException. The DocumentInvoice class of the other namespace in this program
    /// maps the same root name, so the root alone does not tell the two formats apart.
    /// </summary>
    [XmlRoot(ElementName = "DocumentInvoice")]
    public class DocumentInvoice
    {
        /// <summary>
        /// Each section is a single element, and a missing one leaves its property null, so a file
        /// without InvoiceSummary gives null here, not an empty object.
        /// </summary>
        [XmlElement(ElementName = "InvoiceHeader")]
        public InvoiceHeader InvoiceHeader { get; set; }

        [XmlElement(ElementName = "InvoiceParties")]
        public InvoiceParties InvoiceParties { get; set; }

        [XmlElement(ElementName = "InvoiceLines")]
        public InvoiceLines InvoiceLines { get; set; }

        [XmlElement(ElementName = "InvoiceSummary")]
        public InvoiceSummary InvoiceSummary { get; set; }
    }

    /// <summary>
    /// The dates stay text and are parsed by the converter.
    /// </summary>
    [XmlRoot(ElementName = "InvoiceHeader")]
    public class InvoiceHeader
    {
        [XmlElement(ElementName = "InvoiceNumber")]
        public string InvoiceNumber { get; set; }

        [XmlElement(ElementName = "InvoiceDate")]
        public string InvoiceDate { get; set; }

        [XmlElement(ElementName = "SalesDate")]
        public string SalesDate { get; set; }

        [XmlElement(ElementName = "InvoicePaymentDueDate")]
        public string InvoicePaymentDueDate { get; set; }

        [XmlElement(ElementName = "InvoiceCurrency")]
        public string InvoiceCurrency { get; set; }
    }

    [XmlRoot(ElementName = "InvoiceSummary")]
    public class InvoiceSummary
    {
        [XmlElement(ElementName = "TotalGrossAmount")]
        public string TotalGrossAmount { get; set; }

        /// <summary>
        /// The text read with a dot or comma separator. Empty or unreadable text gives null.
        /// </summary>
        [XmlIgnore]
        public decimal? TotalGrossAmountField => decimal.TryParse(TotalGrossAmount?.Replace(".", ","), out decimal wynik) ? wynik : (decimal?)null;
    }

    [XmlRoot(ElementName = "Seller")]
    public class Seller
    {
        [XmlElement(ElementName = "Name")]
        public string Name { get; set; }

        [XmlElement(ElementName = "TaxID")]
        public string TaxID { get; set; }

        [XmlElement(ElementName = "PostalCode")]
        public string PostalCode { get; set; }

        [XmlElement(ElementName = "CityName")]
        public string CityName { get; set; }

        [XmlElement(ElementName = "StreetAndNumber")]
        public string StreetAndNumber { get; set; }

        [XmlElement(ElementName = "Country")]
        public string Country { get; set; }
    }

    [XmlRoot(ElementName = "InvoiceParties")]
    public class InvoiceParties
    {
        /// <summary>
        /// Only one Seller is mapped: a second Seller is skipped, and a missing one leaves null.
        /// </summary>
        [XmlElement(ElementName = "Seller")]
        public Seller Seller { get; set; }
    }

    /// <summary>
    /// Amounts are kept as text, so an empty amount does not fail the load. Each ...Field reads
    /// its text with a dot or comma separator and gives null when it is empty or unreadable.
    /// </summary>
    [XmlRoot(ElementName = "LineItem")]
    public class LineItem
    {
        [XmlElement(ElementName = "EAN")]
        public string EAN { get; set; }

        [XmlElement(ElementName = "SupplierItemCode")]
        public string SupplierItemCode { get; set; }

        [XmlElement(ElementName = "ItemDescription")]
        public string ItemDescription { get; set; }

        [XmlElement(ElementName = "UnitOfMeasure")]
        public string UnitOfMeasure { get; set; }

        [XmlElement(ElementName = "InvoiceQuantity")]
        public string InvoiceQuantity { get; set; }

        /// <summary>
        /// The parse uses the current culture, whose decimal separator must be a comma. Then
        /// "2.500" becomes "2,500" and reads as 2.5, while "12,5" stays as it is and reads as 12.5.
        /// </summary>
        [XmlIgnore]
        public decimal? InvoiceQuantityField => decimal.TryParse(InvoiceQuantity?.Replace(".", ","), out decimal wynik) ? wynik : (decimal?)null;

        [XmlElement(ElementName = "InvoiceUnitNetPrice")]
        public string InvoiceUnitNetPrice { get; set; }

        [XmlIgnore]
        public decimal? InvoiceUnitNetPriceField => decimal.TryParse(InvoiceUnitNetPrice?.Replace(".", ","), out decimal wynik) ? wynik : (decimal?)null;

        [XmlElement(ElementName = "InvoiceUnitNetPriceADis")]
        public string InvoiceUnitNetPriceADis { get; set; }

        [XmlIgnore]
        public decimal? InvoiceUnitNetPriceADisField => decimal.TryParse(InvoiceUnitNetPriceADis?.Replace(".", ","), out decimal wynik) ? wynik : (decimal?)null;

        [XmlElement(ElementName = "TaxRate")]
        public string TaxRate { get; set; }

        /// <summary>
        /// Computed again on every read, so it always follows the current TaxRate text; nothing is
        /// cached.
        /// </summary>
        [XmlIgnore]
        public decimal? TaxRateField => decimal.TryParse(TaxRate?.Replace(".", ","), out decimal wynik) ? wynik : (decimal?)null;

        [XmlElement(ElementName = "TaxAmount")]
        public string TaxAmount { get; set; }

        [XmlIgnore]
        public decimal? TaxAmountField => decimal.TryParse(TaxAmount?.Replace(".", ","), out decimal wynik) ? wynik : (decimal?)null;

        [XmlElement(ElementName = "NetAmount")]
        public string NetAmount { get; set; }

        [XmlIgnore]
        public decimal? NetAmountField => decimal.TryParse(NetAmount?.Replace(".", ","), out decimal wynik) ? wynik : (decimal?)null;
    }

    [XmlRoot(ElementName = "Line")]
    public class Line
    {
        /// <summary>
        /// Each Line holds one LineItem: a second LineItem in the same Line is skipped, and a Line
        /// without one leaves null here.
        /// </summary>
        [XmlElement(ElementName = "LineItem")]
        public LineItem LineItem { get; set; }
    }

    [XmlRoot(ElementName = "InvoiceLines")]
    public class InvoiceLines
    {
        /// <summary>
        /// Line elements sit directly under InvoiceLines, one list entry each in file order.
        /// </summary>
        [XmlElement(ElementName = "Line")]
        public List<Line> Line { get; set; }
    }
}
