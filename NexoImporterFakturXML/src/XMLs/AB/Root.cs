/*
 * Maps the AB invoice XML onto plain classes for XmlSerializer. Root holds Invoices, which holds
 * one Invoice per element, and each Invoice carries a seller, a shipping address and a Contents
 * list of Line items. Every leaf is a string, so the serializer parses no numbers or dates, and an
 * oddly formatted amount cannot make deserialization fail. An element that is absent from the file
 * leaves the matching property null.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace NexoImporterFakturXML.XMLs.AB
{
    /// <summary>
    /// XmlRoot on a nested class only matters when that class is deserialized on its own. Inside
    /// Root, the XmlElement names on the parent properties decide what is matched.
    /// </summary>
    [XmlRoot(ElementName = "Line")]
    public class Line
    {
        [XmlElement(ElementName = "Vendor_pn")]
        public string Vendor_pn { get; set; }
        [XmlElement(ElementName = "Product_name")]
        public string Product_name { get; set; }
        [XmlElement(ElementName = "Qty")]
        public string Qty { get; set; }
        /// <summary>
        /// Element names are matched case-sensitively, so the file's element must match this
        /// spelling exactly or the property stays null.
        /// </summary>
        [XmlElement(ElementName = "Price_netto")]
        public string Price_netto { get; set; }
        [XmlElement(ElementName = "Vat")]
        public string Vat { get; set; }
        [XmlElement(ElementName = "Price_netto_total")]
        public string Price_netto_total { get; set; }
        [XmlElement(ElementName = "Price_brutto_total")]
        public string Price_brutto_total { get; set; }
    }

    [XmlRoot(ElementName = "Contents")]
    public class Contents
    {
        /// <summary>
        /// Because XmlElement sits on a List with no wrapper element, each repeated Line directly
        /// under Contents becomes one entry, in document order.
        /// </summary>
        [XmlElement(ElementName = "Line")]
        public List<Line> Line { get; set; }
    }

    /// <summary>
    /// Seller and Shipping_address share this shape; the shipping address has no Vat_code.
    /// </summary>
    [XmlRoot(ElementName = "Seller")]
    public class Seller
    {
        [XmlElement(ElementName = "Name")]
        public string Name { get; set; }
        [XmlElement(ElementName = "Vat_code")]
        public string Vat_code { get; set; }
        [XmlElement(ElementName = "Addr_line1")]
        public string Addr_line1 { get; set; }
        [XmlElement(ElementName = "Zip")]
        public string Zip { get; set; }
        [XmlElement(ElementName = "City")]
        public string City { get; set; }
        [XmlElement(ElementName = "Country")]
        public string Country { get; set; }
    }

    /// <summary>
    /// All values are text; the converter parses dates and amounts.
    /// </summary>
    [XmlRoot(ElementName = "Invoice")]
    public class Invoice
    {
        [XmlElement(ElementName = "Nbr")]
        public string Nbr { get; set; }
        [XmlElement(ElementName = "Inv_date")]
        public string Inv_date { get; set; }
        [XmlElement(ElementName = "Pay_date")]
        public string Pay_date { get; set; }
        [XmlElement(ElementName = "Currency")]
        public string Currency { get; set; }
        [XmlElement(ElementName = "Total_netto")]
        public string Total_netto { get; set; }
        [XmlElement(ElementName = "Total_brutto")]
        public string Total_brutto { get; set; }
        [XmlElement(ElementName = "Seller")]
        public Seller Seller { get; set; }
        [XmlElement(ElementName = "Shipping_address")]
        public Seller Shipping_address { get; set; }
        [XmlElement(ElementName = "Contents")]
        public Contents Contents { get; set; }
    }

    [XmlRoot(ElementName = "Invoices")]
    public class Invoices
    {
        [XmlElement(ElementName = "Invoice")]
        public List<Invoice> Invoice { get; set; }
    }

    /// <summary>
    /// Invoice elements repeat under Invoices, so one file can carry several invoices.
    /// </summary>
    [XmlRoot(ElementName = "Root")]
    public class Root
    {
        [XmlElement(ElementName = "Invoices")]
        public Invoices Invoices { get; set; }
    }
}
