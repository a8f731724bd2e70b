/*
 * Maps a purchase order document. Document wraps one Order holding a header (number, issue and
 * delivery dates, currency code, payment method code), the buyer with address and contact, a list
 * of Item lines and a net total. XmlSerializer fills only strings and nested objects. Every number
 * and date is exposed through an [XmlIgnore] ...Field property that calls Funkcje on each read, so
 * odd text never aborts deserialization. Dates use PobierzDate and stay nullable, while amounts
 * use PobierzDecimal_NotNull and are plain decimals.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using zenrilor.PreEncjeERP;

namespace NexoImporterFakturXML.XMLs.DocumentOrder
{
    [XmlRoot(ElementName = "Document")]
    public class Document
    {
        [XmlElement(ElementName = "Order")]
        public Order Order { get; set; }
    }

    [XmlRoot(ElementName = "Order")]
    public class Order
    {
        [XmlElement(ElementName = "OrderHeader")]
        public OrderHeader OrderHeader { get; set; }

        [XmlElement(ElementName = "OrderParty")]
        public OrderParty OrderParty { get; set; }

        [XmlElement(ElementName = "OrderDetail")]
        public OrderDetail OrderDetail { get; set; }

        [XmlElement(ElementName = "OrderSummary")]
        public OrderSummary OrderSummary { get; set; }
    }

    /// <summary>
    /// Dates are read as text; each ...Field gives the parsed date, or null when the text is
    /// missing or unparsable.
    /// </summary>
    [XmlRoot(ElementName = "OrderHeader")]
    public class OrderHeader
    {
        [XmlElement(ElementName = "OrderNumber")]
        public string OrderNumber { get; set; }

        [XmlElement(ElementName = "OrderIssueDate")]
        public string OrderIssueDate { get; set; }

        /// <summary>
        /// Nothing is cached: every read parses OrderIssueDate again, so the result always matches
        /// the current string.
        /// </summary>
        [XmlIgnore]
        public DateTime? OrderIssueDateField => Funkcje.PobierzDate(OrderIssueDate);

        [XmlElement(ElementName = "RequestedDeliveryByDate")]
        public string RequestedDeliveryByDate { get; set; }

        [XmlIgnore]
        public DateTime? RequestedDeliveryByDateField => Funkcje.PobierzDate(RequestedDeliveryByDate);

        /// <summary>
        /// The currency code is kept as text and has no parsed companion.
        /// </summary>
        [XmlElement(ElementName = "OrderCurrencyCoded")]
        public string OrderCurrencyCoded { get; set; }

        /// <summary>
        /// A missing PaymentMethod element leaves this null, so reading Code needs a null check
        /// first.
        /// </summary>
        [XmlElement(ElementName = "PaymentMethod")]
        public PaymentMethod PaymentMethod { get; set; }
    }

    [XmlRoot(ElementName = "PaymentMethod")]
    public class PaymentMethod
    {
        [XmlElement(ElementName = "Code")]
        public string Code { get; set; }
    }

    [XmlRoot(ElementName = "OrderParty")]
    public class OrderParty
    {
        [XmlElement(ElementName = "BuyerParty")]
        public BuyerParty BuyerParty { get; set; }
    }

    [XmlRoot(ElementName = "BuyerParty")]
    public class BuyerParty
    {
        [XmlElement(ElementName = "Name")]
        public string Name { get; set; }

        [XmlElement(ElementName = "Street")]
        public string Street { get; set; }

        [XmlElement(ElementName = "PostalCode")]
        public string PostalCode { get; set; }

        [XmlElement(ElementName = "City")]
        public string City { get; set; }

        [XmlElement(ElementName = "Country")]
        public string Country { get; set; }

        /// <summary>
        /// Contact is a nested element, so a buyer without one has Contact null while its own
        /// address fields may still be filled.
        /// </summary>
        [XmlElement(ElementName = "Contact")]
        public Contact Contact { get; set; }
    }

    [XmlRoot(ElementName = "Contact")]
    public class Contact
    {
        [XmlElement(ElementName = "Person")]
        public string Person { get; set; }

        [XmlElement(ElementName = "Mail")]
        public string Mail { get; set; }

        [XmlElement(ElementName = "Tel")]
        public string Tel { get; set; }
    }

    [XmlRoot(ElementName = "OrderDetail")]
    public class OrderDetail
    {
        /// <summary>
        /// Each Item element directly under OrderDetail becomes one list entry, in document order.
        /// </summary>
        [XmlElement(ElementName = "Item")]
        public List<Item> Item { get; set; }
    }

    /// <summary>
    /// Prices and quantity are read as text; missing or unparsable ones read as 0.
    /// </summary>
    [XmlRoot(ElementName = "Item")]
    public class Item
    {
        [XmlElement(ElementName = "SellerItemID")]
        public string SellerItemID { get; set; }

        [XmlElement(ElementName = "EAN")]
        public string EAN { get; set; }

        [XmlElement(ElementName = "Name")]
        public string Name { get; set; }

        [XmlElement(ElementName = "Description")]
        public string Description { get; set; }

        [XmlElement(ElementName = "UnitOfMeasure")]
        public string UnitOfMeasure { get; set; }

        [XmlElement(ElementName = "QuantityValue")]
        public string QuantityValue { get; set; }

        /// <summary>
        /// Because this is a plain decimal, the converter cannot tell an absent quantity from an
        /// explicit 0.
        /// </summary>
        [XmlIgnore]
        public decimal QuantityValueField => Funkcje.PobierzDecimal_NotNull(QuantityValue);

        [XmlElement(ElementName = "UnitPriceValue")]
        public string UnitPriceValue { get; set; }

        [XmlIgnore]
        public decimal UnitPriceValueField => Funkcje.PobierzDecimal_NotNull(UnitPriceValue);

        /// <summary>
        /// The discounted price is read from its own element and parsed on its own; it is never
        /// derived from UnitPriceValue here.
        /// </summary>
        [XmlElement(ElementName = "UnitDiscountedPriceValue")]
        public string UnitDiscountedPriceValue { get; set; }

        [XmlIgnore]
        public decimal UnitDiscountedPriceValueField => Funkcje.PobierzDecimal_NotNull(UnitDiscountedPriceValue);
    }

    [XmlRoot(ElementName = "OrderSummary")]
    public class OrderSummary
    {
        [XmlElement(ElementName = "TotalNetAmount")]
        public string TotalNetAmount { get; set; }

        /// <summary>
        /// The total is parsed from its own element and is not computed from the Item lines, so it
        /// can differ from their sum.
        /// </summary>
        [XmlIgnore]
        public decimal TotalNetAmountField => Funkcje.PobierzDecimal_NotNull(TotalNetAmount);
    }
}
