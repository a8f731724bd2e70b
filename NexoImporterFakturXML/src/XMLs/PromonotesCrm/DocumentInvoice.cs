/*
 * Maps a DocumentInvoice XML in which lines sit under VariantList, Variant and LineItem, and each
 * line's numbers sit further down under Calculations, LineCalculations, Costs and CostsLine.
 * Header, due date and buyer are text. The totals are text turned into decimals on demand, with 0
 * on failure. The CostsLine values are the only ones the serializer converts itself, so a
 * malformed number there fails the whole load, while a malformed total just reads as 0.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace NexoImporterFakturXML.XMLs.PromonotesCrm
{
    /// <summary>
    /// Same root name as the DocumentInvoice class of the other namespace, also in no XML
    /// namespace. Each serializer accepts either file at the root and skips what its class does not
    /// map.
    /// </summary>
    [XmlRoot(ElementName = "DocumentInvoice")]
    public class DocumentInvoice
    {
        [XmlElement(ElementName = "InvoiceHeader")]
        public InvoiceHeader InvoiceHeader { get; set; }

        [XmlElement(ElementName = "Document")]
        public Document Document { get; set; }

        [XmlElement(ElementName = "InvoiceParties")]
        public InvoiceParties InvoiceParties { get; set; }

        [XmlElement(ElementName = "InvoiceLines")]
        public InvoiceLines InvoiceLines { get; set; }

        [XmlElement(ElementName = "InvoiceSummary")]
        public InvoiceSummary InvoiceSummary { get; set; }
    }

    [XmlRoot(ElementName = "InvoiceHeader")]
    public class InvoiceHeader
    {
        [XmlElement(ElementName = "InvoiceNumber")]
        public string InvoiceNumber { get; set; }

        [XmlElement(ElementName = "InvoiceDate")]
        public string InvoiceDate { get; set; }

        [XmlElement(ElementName = "InvoiceCurrency")]
        public string InvoiceCurrency { get; set; }
    }

    /// <summary>
    /// Holds the payment due date as text.
    /// </summary>
    [XmlRoot(ElementName = "Document")]
    public class Document
    {
        [XmlElement(ElementName = "DocumentPayTime")]
        public string DocumentPayTime { get; set; }
    }

    /// <summary>
    /// Totals are kept as text. Each ...Field reads its text with a dot or comma separator and
    /// gives 0 when it is empty or unreadable.
    /// </summary>
    [XmlRoot(ElementName = "InvoiceSummary")]
    public class InvoiceSummary
    {
        [XmlElement(ElementName = "TotalNetAmount")]
        public string TotalNetAmount { get; set; }

        /// <summary>
        /// Parsed with the current culture after the dot-to-comma swap: where the decimal separator
        /// is a comma, "1234.50" becomes "1234,50" and reads as 1234.50. A missing TotalNetAmount
        /// reads as 0, like a real zero total.
        /// </summary>
        [XmlIgnore]
        public decimal TotalNetAmountField => decimal.TryParse(TotalNetAmount?.Replace(".", ","), out decimal wynik) ? wynik : 0;

        [XmlElement(ElementName = "TotalGrossAmount")]
        public string TotalGrossAmount { get; set; }

        [XmlIgnore]
        public decimal TotalGrossAmountField => decimal.TryParse(TotalGrossAmount?.Replace(".", ","), out decimal wynik) ? wynik : 0;

        [XmlElement(ElementName = "TotalPayment")]
        public string TotalPayment { get; set; }

        /// <summary>
        /// Computed anew on each read; nothing is cached.
        /// </summary>
        [XmlIgnore]
        public decimal TotalPaymentField => decimal.TryParse(TotalPayment?.Replace(".", ","), out decimal wynik) ? wynik : 0;
    }

    /// <summary>
    /// The buyer's ILN serves as the client symbol.
    /// </summary>
    [XmlRoot(ElementName = "Buyer")]
    public class Buyer
    {
        /// <summary>
        /// Kept as text, so leading zeros in the value survive.
        /// </summary>
        [XmlElement(ElementName = "ILN")]
        public string ILN { get; set; }

        [XmlElement(ElementName = "TaxID")]
        public string TaxID { get; set; }

        [XmlElement(ElementName = "Name")]
        public string Name { get; set; }

        [XmlElement(ElementName = "StreetAndNumber")]
        public string StreetAndNumber { get; set; }

        [XmlElement(ElementName = "CityName")]
        public string CityName { get; set; }

        [XmlElement(ElementName = "PostalCode")]
        public string PostalCode { get; set; }

        [XmlElement(ElementName = "Country")]
        public string Country { get; set; }
    }

    [XmlRoot(ElementName = "InvoiceParties")]
    public class InvoiceParties
    {
        /// <summary>
        /// Only Buyer is mapped; any other party in InvoiceParties is skipped.
        /// </summary>
        [XmlElement(ElementName = "Buyer")]
        public Buyer Buyer { get; set; }
    }

    /// <summary>
    /// Price, quantity and net value of a line. Decimals are read with a dot separator.
    /// </summary>
    [XmlRoot(ElementName = "CostsLine")]
    public class CostsLine
    {
        /// <summary>
        /// Converted by XmlConvert, independent of culture: "12.50" reads as 12.5. A value of
        /// "12,50" or an empty element throws and fails the load, while a missing element leaves
        /// null.
        /// </summary>
        [XmlElement(ElementName = "Price")]
        public decimal? Price { get; set; }

        [XmlElement(ElementName = "Quantity")]
        public decimal? Quantity { get; set; }

        [XmlElement(ElementName = "Netto")]
        public decimal? Netto { get; set; }
    }

    [XmlRoot(ElementName = "Costs")]
    public class Costs
    {
        [XmlElement(ElementName = "CostsLine")]
        public CostsLine CostsLine { get; set; }
    }

    [XmlRoot(ElementName = "LineCalculations")]
    public class LineCalculations
    {
        [XmlElement(ElementName = "Description")]
        public string Description { get; set; }

        [XmlElement(ElementName = "Costs")]
        public Costs Costs { get; set; }
    }

    [XmlRoot(ElementName = "Calculations")]
    public class Calculations
    {
        /// <summary>
        /// Single-valued down to CostsLine: each level keeps its first matching child, and a
        /// missing level leaves null, so each step must be checked before going deeper.
        /// </summary>
        [XmlElement(ElementName = "LineCalculations")]
        public LineCalculations LineCalculations { get; set; }
    }

    /// <summary>
    /// A line may carry several Calculations elements. Only the first is read.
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

        /// <summary>
        /// The list holds every Calculations element in file order; a LineItem without any gets an
        /// empty list rather than null.
        /// </summary>
        [XmlElement(ElementName = "Calculations")]
        public List<Calculations> Calculations { get; set; }
    }

    /// <summary>
    /// Lines are grouped by variant. A single Variant is mapped, so only the first one is read.
    /// </summary>
    [XmlRoot(ElementName = "Variant")]
    public class Variant
    {
        /// <summary>
        /// Every LineItem of the Variant, in file order.
        /// </summary>
        [XmlElement(ElementName = "LineItem")]
        public List<LineItem> LineItem { get; set; }
    }

    [XmlRoot(ElementName = "VariantList")]
    public class VariantList
    {
        [XmlElement(ElementName = "Variant")]
        public Variant Variant { get; set; }
    }

    [XmlRoot(ElementName = "InvoiceLines")]
    public class InvoiceLines
    {
        /// <summary>
        /// One VariantList is mapped: a second one is skipped, and a missing one leaves null.
        /// </summary>
        [XmlElement(ElementName = "VariantList")]
        public VariantList VariantList { get; set; }
    }
}
