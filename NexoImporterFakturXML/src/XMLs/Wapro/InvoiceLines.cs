/*
 * Models the lines of a DocumentInvoice: InvoiceLines holds repeated Line elements, and each wraps
 * one Detail with item identifiers, quantity, prices, tax and amounts. XmlSerializer parses the
 * decimal fields in XML number format with a dot, while LineNumber and PercentDiscount stay text.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace NexoImporterFakturXML.XMLs.Wapro
{
    [XmlRoot(ElementName = "Detail")]
    public class Detail
    {
        [XmlElement(ElementName = "LineNumber")]
        public string LineNumber { get; set; }

        [XmlElement(ElementName = "EAN")]
        public string EAN { get; set; }

        [XmlElement(ElementName = "SupplierItemCode")]
        public string SupplierItemCode { get; set; }
       
        [XmlElement(ElementName = "Description")]
        public string Description { get; set; }
       
        [XmlElement(ElementName = "Type")]
        public string Type { get; set; }

        /// <summary>
        /// A missing element leaves 0, and empty or non-numeric text fails the whole
        /// deserialization.
        /// </summary>
        [XmlElement(ElementName = "Quantity")]
        public decimal Quantity { get; set; }
       
        [XmlElement(ElementName = "UnitOfMeasure")]
        public string UnitOfMeasure { get; set; }
       
        [XmlElement(ElementName = "UnitPrice")]
        public decimal UnitPrice { get; set; }
     
        /// <summary>
        /// Kept as a string, so a discount in any text form passes deserialization and is not
        /// validated here.
        /// </summary>
        [XmlElement(ElementName = "PercentDiscount")]
        public string PercentDiscount { get; set; }
        
        [XmlElement(ElementName = "UnitPriceAfterDiscount")]
        public decimal UnitPriceAfterDiscount { get; set; }
       
        [XmlElement(ElementName = "TaxRate")]
        public decimal TaxRate { get; set; }
        
        [XmlElement(ElementName = "TaxSymbol")]
        public string TaxSymbol { get; set; }
      
        [XmlElement(ElementName = "TaxCategoryCode")]
        public string TaxCategoryCode { get; set; }

        [XmlElement(ElementName = "TaxAmount")]
        public decimal TaxAmount { get; set; }

        [XmlElement(ElementName = "NetAmount")]
        public decimal NetAmount { get; set; }
    }

    [XmlRoot(ElementName = "Line")]
    public class Line
    {
        /// <summary>
        /// Each Line holds one Detail, and the extra level mirrors the &lt;Line&gt;&lt;Detail&gt;
        /// nesting in the file.
        /// </summary>
        [XmlElement(ElementName = "Detail")]
        public Detail Detail { get; set; }
    }

    [XmlRoot(ElementName = "InvoiceLines")]
    public class InvoiceLines
    {
        /// <summary>
        /// An array, so InvoiceLines without Line leaves it null and the converter throws.
        /// </summary>
        [XmlElement(ElementName = "Line")]
        public Line[] Line { get; set; }
    }

}
