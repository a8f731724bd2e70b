/*
 * Models the header and parties of the DocumentInvoice document read through the Wapro type.
 * InvoiceHeader carries identifiers, dates, currency and payment terms. InvoiceParties pairs a
 * Seller, whose details sit inside a nested Company, with a Buyer that holds similar fields
 * directly. Date and number fields are typed, so their text is checked while the document is read.
 */
using System;
using System.Xml.Serialization;

namespace NexoImporterFakturXML.XMLs.Wapro
{
    [XmlRoot(ElementName = "InvoiceHeader")]
    public class InvoiceHeader
    {
        [XmlElement(ElementName = "Aplication")]
        public Aplication Aplication { get; set; }

        [XmlElement(ElementName = "DocumentID")]
        public string DocumentID { get; set; }

        [XmlElement(ElementName = "PriceType")]
        public string PriceType { get; set; }

        [XmlElement(ElementName = "Number")]
        public string Number { get; set; }

        /// <summary>
        /// This DateTime is non-nullable, so a missing element leaves DateTime.MinValue. Empty or
        /// malformed text throws during deserialization, because XmlSerializer expects the XML date
        /// format rather than a local one.
        /// </summary>
        [XmlElement(ElementName = "InvoiceDate")]
        public DateTime InvoiceDate { get; set; }
        
        [XmlElement(ElementName = "SalesDate")]
        public DateTime SalesDate { get; set; }

        [XmlElement(ElementName = "Currency")]
        public string Currency { get; set; }

        [XmlElement(ElementName = "PaymentDueDate")]
        public DateTime PaymentDueDate { get; set; }
       
        /// <summary>
        /// Read as an int: an empty or non-numeric element fails the whole document, and a missing
        /// one leaves 0.
        /// </summary>
        [XmlElement(ElementName = "PaymentTerms")]
        public int PaymentTerms { get; set; }
       
        [XmlElement(ElementName = "DocumentType")]
        public string DocumentType { get; set; }
      
        [XmlElement(ElementName = "DocumentFunctionCode")]
        public string DocumentFunctionCode { get; set; }

        [XmlElement(ElementName = "PaymentName")]
        public string PaymentName { get; set; }
    }

    [XmlRoot(ElementName = "Company")]
    public class Company
    {
        [XmlElement(ElementName = "TaxID")]
        public string TaxID { get; set; }

        [XmlElement(ElementName = "Name")]
        public string Name { get; set; }

        [XmlElement(ElementName = "Address1")]
        public string Address1 { get; set; }
        
        [XmlElement(ElementName = "CityName")]
        public string CityName { get; set; }

        [XmlElement(ElementName = "PostalCode")]
        public string PostalCode { get; set; }

        [XmlElement(ElementName = "Country")]
        public string Country { get; set; }
    }

 

    [XmlRoot(ElementName = "Seller")]
    public class Seller
    {
        [XmlElement(ElementName = "Company")]
        public Company Company { get; set; }
    }

    /// <summary>
    /// Buyer repeats the Company fields inline rather than wrapping them, and it has no Country
    /// element.
    /// </summary>
    [XmlRoot(ElementName = "Buyer")]
    public class Buyer
    {
        [XmlElement(ElementName = "TaxID")]
        public string TaxID { get; set; }

        [XmlElement(ElementName = "Name")]
        public string Name { get; set; }
        
        [XmlElement(ElementName = "Address1")]
        public string Address1 { get; set; }

        [XmlElement(ElementName = "CityName")]
        public string CityName { get; set; }

        [XmlElement(ElementName = "PostalCode")]
        public string PostalCode { get; set; }
    }

    /// <summary>
    /// XmlSerializer leaves an absent Seller or Buyer element as null.
    /// </summary>
    [XmlRoot(ElementName = "InvoiceParties")]
    public class InvoiceParties
    {
        [XmlElement(ElementName = "Seller")]
        public Seller Seller { get; set; }

        [XmlElement(ElementName = "Buyer")]
        public Buyer Buyer { get; set; }
    }

}
