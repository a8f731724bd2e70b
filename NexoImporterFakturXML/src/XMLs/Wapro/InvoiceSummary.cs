/*
 * Models the totals block of a DocumentInvoice: overall net, tax and gross amounts plus a tax
 * summary per rate. All amounts are typed as decimals and read in XML number format.
 */
using System.Xml.Serialization;

namespace NexoImporterFakturXML.XMLs.Wapro
{
    [XmlRoot(ElementName = "TaxSummaryLine")]
    public class TaxSummaryLine
    {
        [XmlElement(ElementName = "TaxRate")]
        public decimal TaxRate { get; set; }

        [XmlElement(ElementName = "TaxSymbol")]
        public string TaxSymbol { get; set; }
      
        [XmlElement(ElementName = "TaxCategoryCode")]
        public string TaxCategoryCode { get; set; }

        [XmlElement(ElementName = "TaxAmount")]
        public decimal TaxAmount { get; set; }
     
        [XmlElement(ElementName = "TaxableAmount")]
        public decimal TaxableAmount { get; set; }
     
        [XmlElement(ElementName = "GrossAmount")]
        public decimal GrossAmount { get; set; }
    }

    [XmlRoot(ElementName = "TaxSummaryLines")]
    public class TaxSummaryLines
    {
        /// <summary>
        /// This is a single object, not a collection, so the model keeps only one TaxSummaryLine.
        /// </summary>
        [XmlElement(ElementName = "TaxSummaryLine")]
        public TaxSummaryLine TaxSummaryLine { get; set; }
    }

    [XmlRoot(ElementName = "InvoiceSummary")]
    public class InvoiceSummary
    {
        /// <summary>
        /// The totals are read as given, and nothing in these types checks them against the line
        /// amounts.
        /// </summary>
        [XmlElement(ElementName = "TotalNetAmount")]
        public decimal TotalNetAmount { get; set; }

        [XmlElement(ElementName = "TotalTaxAmount")]
        public decimal TotalTaxAmount { get; set; }
      
        [XmlElement(ElementName = "TotalGrossAmount")]
        public decimal TotalGrossAmount { get; set; }
    
        [XmlElement(ElementName = "TaxSummaryLines")]
        public TaxSummaryLines TaxSummaryLines { get; set; }
    }

}
