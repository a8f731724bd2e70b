/*
 * Maps a purchase order: DocumentOrder holds a header with number and dates, the buyer and
 * delivery-point names, a list of Line elements each wrapping one LineItem, and a net total.
 * Unlike most layouts here, the quantity, net total and dates are typed and parsed by
 * XmlSerializer itself. Malformed text in any of them makes the whole Deserialize call throw
 * InvalidOperationException. The unit net price is kept as text and parsed afterwards through
 * Funkcje.PobierzDecimal.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using zenrilor.PreEncjeERP;

namespace NexoImporterFakturXML.XMLs.Carrefour
{
    [XmlRoot(ElementName = "LineItem")]
    public class LineItem
    {
        [XmlElement(ElementName = "EAN")]
        public string EAN { get; set; }
        [XmlElement(ElementName = "BuyerItemCode")]
        public string BuyerItemCode { get; set; }
        [XmlElement(ElementName = "SupplierItemCode")]
        public string SupplierItemCode { get; set; }
        [XmlElement(ElementName = "ItemDescription")]
        public string ItemDescription { get; set; }

        /// <summary>
        /// Parsed by XmlSerializer with a dot separator; a missing element reads as 0.
        /// </summary>
        [XmlElement(ElementName = "OrderedQuantity")]
        public decimal OrderedQuantityField { get; set; }
        [XmlElement(ElementName = "UnitOfMeasure")]
        public string UnitOfMeasure { get; set; }
        [XmlElement(ElementName = "OrderedUnitNetPrice")]
        public string OrderedUnitNetPrice { get; set; }

        /// <summary>
        /// OrderedUnitNetPrice parsed as a number; 0 when blank or not a number.
        /// </summary>
        [XmlIgnore]
        public decimal OrderedUnitNetPriceField => Funkcje.PobierzDecimal(OrderedUnitNetPrice) ?? 0;
    }

    [XmlRoot(ElementName = "Line")]
    public class Line
    {
        [XmlElement(ElementName = "LineItem")]
        public LineItem LineItem { get; set; }
    }

    [XmlRoot(ElementName = "OrderLines")]
    public class OrderLines
    {
        /// <summary>
        /// Each Line element under OrderLines becomes one entry in document order, and each Line
        /// carries a single LineItem property.
        /// </summary>
        [XmlElement(ElementName = "Line")]
        public List<Line> Line { get; set; }
    }

    /// <summary>
    /// Buyer and DeliveryPoint share this shape; only the name is read.
    /// </summary>
    public class Party
    {
        [XmlElement(ElementName = "Name")]
        public string Name { get; set; }
    }

    [XmlRoot(ElementName = "OrderParties")]
    public class OrderParties
    {
        [XmlElement(ElementName = "Buyer")]
        public Party Buyer { get; set; }
        [XmlElement(ElementName = "DeliveryPoint")]
        public Party DeliveryPoint { get; set; }
    }

    [XmlRoot(ElementName = "OrderSummary")]
    public class OrderSummary
    {
        /// <summary>
        /// The total is typed as decimal, so text with a dot separator such as 1234.56 loads. A
        /// comma separator or an empty element fails the whole load, while a missing element leaves
        /// 0.
        /// </summary>
        [XmlElement(ElementName = "TotalNetAmount")]
        public decimal TotalNetAmountField { get; set; }
    }

    /// <summary>
    /// The dates are XML dates (yyyy-MM-dd). A missing OrderDate leaves DateTime.MinValue, a
    /// missing ExpectedDeliveryDate null.
    /// </summary>
    [XmlRoot(ElementName = "OrderHeader")]
    public class OrderHeader
    {
        [XmlElement(ElementName = "OrderNumber")]
        public string OrderNumber { get; set; }
        /// <summary>
        /// Empty text in either date element fails the whole load; only an element that is missing
        /// altogether falls back to the defaults described above.
        /// </summary>
        [XmlElement(ElementName = "OrderDate")]
        public DateTime OrderDateField { get; set; }
        [XmlElement(ElementName = "ExpectedDeliveryDate")]
        public DateTime? ExpectedDeliveryDateField { get; set; }
    }

    [XmlRoot(ElementName = "DocumentOrder")]
    public class DocumentOrder
    {
        [XmlElement(ElementName = "OrderHeader")]
        public OrderHeader OrderHeader { get; set; }
        [XmlElement(ElementName = "OrderParties")]
        public OrderParties OrderParties { get; set; }
        [XmlElement(ElementName = "OrderLines")]
        public OrderLines OrderLines { get; set; }
        [XmlElement(ElementName = "OrderSummary")]
        public OrderSummary OrderSummary { get; set; }
    }
}
