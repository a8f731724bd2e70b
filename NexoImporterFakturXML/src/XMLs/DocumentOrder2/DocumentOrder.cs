/*
 * Maps an order XML document onto plain objects for XmlSerializer: the DocumentOrder root holds a
 * header, the buyer and seller, and a list of lines, each line wrapping one LineItem. Every leaf
 * is a string, so a malformed date or quantity never fails the load, and parsing is left to
 * whoever uses the object. An absent element leaves its property null. XmlSerializer skips
 * elements that have no matching property, so these classes need only name the fields that are
 * used.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace NexoImporterFakturXML.XMLs.DocumentOrder2
{
    /// <summary>
    /// Every value is text.
    /// </summary>
    [XmlRoot(ElementName = "DocumentOrder")]
    public class DocumentOrder
    {
        [XmlElement(ElementName = "OrderHeader")]
        public OrderHeader OrderHeader { get; set; }

        [XmlElement(ElementName = "OrderParties")]
        public OrderParties OrderParties { get; set; }

        [XmlElement(ElementName = "OrderLines")]
        public OrderLines OrderLines { get; set; }
    }

    /// <summary>
    /// XmlRoot here matters only when OrderHeader is itself the root being read. When it is nested
    /// under DocumentOrder, the element name comes from the XmlElement on the parent's property.
    /// </summary>
    [XmlRoot(ElementName = "OrderHeader")]
    public class OrderHeader
    {
        [XmlElement(ElementName = "OrderNumber")]
        public string OrderNumber { get; set; }

        [XmlElement(ElementName = "OrderDate")]
        public string OrderDate { get; set; }

        [XmlElement(ElementName = "ExpectedDeliveryDate")]
        public string ExpectedDeliveryDate { get; set; }
    }

    [XmlRoot(ElementName = "OrderParties")]
    public class OrderParties
    {
        [XmlElement(ElementName = "Buyer")]
        public Buyer Buyer { get; set; }

        [XmlElement(ElementName = "Seller")]
        public Seller Seller { get; set; }
    }

    [XmlRoot(ElementName = "Buyer")]
    public class Buyer
    {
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

    [XmlRoot(ElementName = "Seller")]
    public class Seller
    {
        [XmlElement(ElementName = "ILN")]
        public string ILN { get; set; }

        [XmlElement(ElementName = "Name")]
        public string Name { get; set; }
    }

    [XmlRoot(ElementName = "OrderLines")]
    public class OrderLines
    {
        /// <summary>
        /// XmlElement on a list makes each Line a direct child of OrderLines with no extra wrapper.
        /// There is one entry per element, in document order.
        /// </summary>
        [XmlElement(ElementName = "Line")]
        public List<Line> Line { get; set; }
    }

    [XmlRoot(ElementName = "Line")]
    public class Line
    {
        [XmlElement(ElementName = "LineItem")]
        public LineItem LineItem { get; set; }
    }

    [XmlRoot(ElementName = "LineItem")]
    public class LineItem
    {
        [XmlElement(ElementName = "EAN")]
        public string EAN { get; set; }

        [XmlElement(ElementName = "SupplierItemCode")]
        public string SupplierItemCode { get; set; }

        [XmlElement(ElementName = "ItemDescription")]
        public string ItemDescription { get; set; }

        /// <summary>
        /// The quantity is kept as written, e.g. "10.000", with whatever decimal separator the file
        /// uses, so the consumer must parse it.
        /// </summary>
        [XmlElement(ElementName = "OrderedQuantity")]
        public string OrderedQuantity { get; set; }

        [XmlElement(ElementName = "UnitOfMeasure")]
        public string UnitOfMeasure { get; set; }
    }
}
