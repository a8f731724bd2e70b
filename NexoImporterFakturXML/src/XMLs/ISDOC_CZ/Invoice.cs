/*
 * Maps an ISDOC invoice onto objects for XmlSerializer. Invoice holds the identifiers and dates,
 * the supplier party with name, address and tax ID, the lines, the payment means and the monetary
 * total. Amounts and quantities stay as text. The XmlIgnore properties read them through
 * Funkcje.PobierzDecimal_NotNull on each access, so the typed values are non-nullable decimals.
 * Dates are left as strings for the consumer.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using zenrilor.PreEncjeERP;

namespace NexoImporterFakturXML.XMLs.ISDOC_CZ
{
    [XmlRoot(ElementName = "Country")]
    public class Country
    {
        /// <summary>
        /// The country arrives as a code inside its own element, not as a name.
        /// </summary>
        [XmlElement(ElementName = "IdentificationCode")]
        public string IdentificationCode { get; set; }
    }

    [XmlRoot(ElementName = "PostalAddress")]
    public class PostalAddress
    {
        [XmlElement(ElementName = "StreetName")]
        public string StreetName { get; set; }
        [XmlElement(ElementName = "BuildingNumber")]
        public string BuildingNumber { get; set; }
        [XmlElement(ElementName = "CityName")]
        public string CityName { get; set; }
        [XmlElement(ElementName = "PostalZone")]
        public string PostalZone { get; set; }
        [XmlElement(ElementName = "Country")]
        public Country Country { get; set; }
    }

    [XmlRoot(ElementName = "PartyName")]
    public class PartyName
    {
        [XmlElement(ElementName = "Name")]
        public string Name { get; set; }
    }

    [XmlRoot(ElementName = "PartyTaxScheme")]
    public class PartyTaxScheme
    {
        [XmlElement(ElementName = "CompanyID")]
        public string CompanyID { get; set; }
    }

    [XmlRoot(ElementName = "Party")]
    public class Party
    {
        [XmlElement(ElementName = "PartyName")]
        public PartyName PartyName { get; set; }
        /// <summary>
        /// Address fields are separate elements. A missing PostalAddress leaves this whole object
        /// null, so consumers should check it before reading the street or city.
        /// </summary>
        [XmlElement(ElementName = "PostalAddress")]
        public PostalAddress PostalAddress { get; set; }
        [XmlElement(ElementName = "PartyTaxScheme")]
        public PartyTaxScheme PartyTaxScheme { get; set; }
    }

    [XmlRoot(ElementName = "AccountingSupplierParty")]
    public class AccountingSupplierParty
    {
        /// <summary>
        /// AccountingSupplierParty is the only party mapped on Invoice.
        /// </summary>
        [XmlElement(ElementName = "Party")]
        public Party Party { get; set; }
    }

    [XmlRoot(ElementName = "Details")]
    public class Details
    {
        [XmlElement(ElementName = "PaymentDueDate")]
        public string PaymentDueDate { get; set; }
    }

    [XmlRoot(ElementName = "Payment")]
    public class Payment
    {
        [XmlElement(ElementName = "Details")]
        public Details Details { get; set; }
    }

    [XmlRoot(ElementName = "PaymentMeans")]
    public class PaymentMeans
    {
        /// <summary>
        /// Each Payment child of PaymentMeans becomes one entry, and the due date sits two levels
        /// down, in Details.
        /// </summary>
        [XmlElement(ElementName = "Payment")]
        public List<Payment> Payment { get; set; }
    }

    /// <summary>
    /// The amount is kept as text and read through TaxInclusiveAmountField, which accepts both
    /// a comma and a dot; a blank or unreadable value reads as 0.
    /// </summary>
    [XmlRoot(ElementName = "LegalMonetaryTotal")]
    public class LegalMonetaryTotal
    {
        [XmlElement(ElementName = "TaxInclusiveAmount")]
        public string TaxInclusiveAmount { get; set; }

        [XmlIgnore]
        public decimal TaxInclusiveAmountField => Funkcje.PobierzDecimal_NotNull(TaxInclusiveAmount);
    }

    /// <summary>
    /// The quantity is the element's text; TextField reads it like the amounts above.
    /// </summary>
    [XmlRoot(ElementName = "InvoicedQuantity")]
    public class InvoicedQuantity
    {
        /// <summary>
        /// XmlText takes the number between the tags. Any attribute on InvoicedQuantity, such as a
        /// unit, has no property and is not mapped.
        /// </summary>
        [XmlText]
        public string Text { get; set; }

        /// <summary>
        /// The value is recomputed from the current Text on every read, so setting Text later
        /// changes the result.
        /// </summary>
        [XmlIgnore]
        public decimal TextField => Funkcje.PobierzDecimal_NotNull(Text);
    }

    [XmlRoot(ElementName = "CatalogueItemIdentification")]
    public class CatalogueItemIdentification
    {
        [XmlElement(ElementName = "ID")]
        public string ID { get; set; }
    }

    [XmlRoot(ElementName = "Item")]
    public class Item
    {
        [XmlElement(ElementName = "Description")]
        public string Description { get; set; }
        /// <summary>
        /// The catalogue identifier is nested one level deeper, under its own element holding ID.
        /// </summary>
        [XmlElement(ElementName = "CatalogueItemIdentification")]
        public CatalogueItemIdentification CatalogueItemIdentification { get; set; }
    }

    [XmlRoot(ElementName = "ClassifiedTaxCategory")]
    public class ClassifiedTaxCategory
    {
        /// <summary>
        /// The tax percent stays text, such as "21", with no parsed companion.
        /// </summary>
        [XmlElement(ElementName = "Percent")]
        public string Percent { get; set; }
    }

    [XmlRoot(ElementName = "InvoiceLine")]
    public class InvoiceLine
    {
        [XmlElement(ElementName = "ID")]
        public string ID { get; set; }
        [XmlElement(ElementName = "InvoicedQuantity")]
        public InvoicedQuantity InvoicedQuantity { get; set; }
        [XmlElement(ElementName = "UnitPrice")]
        public string UnitPrice { get; set; }
        [XmlElement(ElementName = "ClassifiedTaxCategory")]
        public ClassifiedTaxCategory ClassifiedTaxCategory { get; set; }
        [XmlElement(ElementName = "Item")]
        public Item Item { get; set; }

        /// <summary>
        /// UnitPrice is read the same way as the quantity and the total, on each access.
        /// </summary>
        [XmlIgnore]
        public decimal UnitPriceField => Funkcje.PobierzDecimal_NotNull(UnitPrice);
    }

    [XmlRoot(ElementName = "InvoiceLines")]
    public class InvoiceLines
    {
        [XmlElement(ElementName = "InvoiceLine")]
        public List<InvoiceLine> InvoiceLine { get; set; }
    }

    /// <summary>
    /// ISDOC 6, in its own XML namespace, which its child elements share.
    /// </summary>
    [XmlRoot(ElementName = "Invoice", Namespace = "http://isdoc.cz/namespace/2013")]
    public class Invoice
    {
        /// <summary>
        /// The root is matched by both name and namespace. XmlSerializer rejects as unexpected a
        /// document whose Invoice element lacks the ISDOC namespace.
        /// </summary>
        [XmlElement(ElementName = "ID")]
        public string ID { get; set; }
        /// <summary>
        /// IssueDate and TaxPointDate stay as text, and no parsed date is offered here.
        /// </summary>
        [XmlElement(ElementName = "IssueDate")]
        public string IssueDate { get; set; }
        [XmlElement(ElementName = "TaxPointDate")]
        public string TaxPointDate { get; set; }
        [XmlElement(ElementName = "AccountingSupplierParty")]
        public AccountingSupplierParty AccountingSupplierParty { get; set; }
        [XmlElement(ElementName = "InvoiceLines")]
        public InvoiceLines InvoiceLines { get; set; }
        [XmlElement(ElementName = "LegalMonetaryTotal")]
        public LegalMonetaryTotal LegalMonetaryTotal { get; set; }
        [XmlElement(ElementName = "PaymentMeans")]
        public PaymentMeans PaymentMeans { get; set; }
    }
}
