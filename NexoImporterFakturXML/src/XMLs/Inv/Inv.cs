/*
 * Maps an invoice XML onto objects for XmlSerializer: Inv groups the head with its dates, a
 * summation of net and gross, the seller piece and the list of elements. Dates and amounts are
 * read as strings. Beside each one, an XmlIgnore property converts it through Funkcje when it is
 * read, so callers get DateTime? or decimal? values. Text fields such as names, the tax number and
 * the VAT rate are used as given.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using zenrilor.PreEncjeERP;

namespace NexoImporterFakturXML.XMLs.Inv
{
    [XmlRoot(ElementName = "Inv")]
    public class Inv
    {
        [XmlElement(ElementName = "InvHead")]
        public InvHead InvHead { get; set; }

        [XmlElement(ElementName = "InvSummation")]
        public InvSummation InvSummation { get; set; }

        /// <summary>
        /// InvPiece only wraps SellerPiece, and no buyer block is mapped.
        /// </summary>
        [XmlElement(ElementName = "InvPiece")]
        public InvPiece InvPiece { get; set; }

        [XmlElement(ElementName = "InvElements")]
        public InvElements InvElements { get; set; }
    }

    /// <summary>
    /// Dates are read as text; each ...Field gives the parsed date, or null when the text is
    /// missing or unparsable, so a bad date never fails the load.
    /// </summary>
    [XmlRoot(ElementName = "InvHead")]
    public class InvHead
    {
        [XmlElement(ElementName = "InvNr")]
        public string InvNr { get; set; }

        [XmlElement(ElementName = "InvDate")]
        public string InvDate { get; set; }

        /// <summary>
        /// The value is computed from InvDate on each access and never stored, so changing InvDate
        /// changes it too.
        /// </summary>
        [XmlIgnore]
        public DateTime? InvDateField => Funkcje.PobierzDate(InvDate);

        [XmlElement(ElementName = "InvSellDate")]
        public string InvSellDate { get; set; }

        [XmlIgnore]
        public DateTime? InvSellDateField => Funkcje.PobierzDate(InvSellDate);

        [XmlElement(ElementName = "InvPayDate")]
        public string InvPayDate { get; set; }

        [XmlIgnore]
        public DateTime? InvPayDateField => Funkcje.PobierzDate(InvPayDate);
    }

    [XmlRoot(ElementName = "InvSummation")]
    public class InvSummation
    {
        [XmlElement(ElementName = "Net")]
        public string Net { get; set; }

        /// <summary>
        /// A null NetField or GrossField can mean either an absent element or text that would not
        /// parse. The raw string tells the two apart.
        /// </summary>
        [XmlIgnore]
        public decimal? NetField => Funkcje.PobierzDecimal(Net);

        [XmlElement(ElementName = "Gross")]
        public string Gross { get; set; }

        [XmlIgnore]
        public decimal? GrossField => Funkcje.PobierzDecimal(Gross);
    }

    [XmlRoot(ElementName = "InvPiece")]
    public class InvPiece
    {
        [XmlElement(ElementName = "SellerPiece")]
        public SellerPiece SellerPiece { get; set; }
    }

    [XmlRoot(ElementName = "SellerPiece")]
    public class SellerPiece
    {
        [XmlElement(ElementName = "Name")]
        public string Name { get; set; }

        [XmlElement(ElementName = "TaxNr")]
        public string TaxNr { get; set; }

        /// <summary>
        /// Postal code, town and street arrive as separate elements.
        /// </summary>
        [XmlElement(ElementName = "ZIP")]
        public string ZIP { get; set; }

        [XmlElement(ElementName = "Town")]
        public string Town { get; set; }

        [XmlElement(ElementName = "Address")]
        public string Address { get; set; }

        [XmlElement(ElementName = "Country")]
        public string Country { get; set; }
    }

    [XmlRoot(ElementName = "InvElements")]
    public class InvElements
    {
        /// <summary>
        /// Each Element child of InvElements becomes one list entry, in document order.
        /// </summary>
        [XmlElement(ElementName = "Element")]
        public List<Element> Element { get; set; }
    }

    [XmlRoot(ElementName = "Element")]
    public class Element
    {
        [XmlElement(ElementName = "EAN")]
        public string EAN { get; set; }

        [XmlElement(ElementName = "UName")]
        public string UName { get; set; }

        [XmlElement(ElementName = "Measure")]
        public string Measure { get; set; }

        [XmlElement(ElementName = "NetPrice")]
        public string NetPrice { get; set; }

        [XmlIgnore]
        public decimal? NetPriceField => Funkcje.PobierzDecimal(NetPrice);

        /// <summary>
        /// The VAT rate has no parsed companion and stays text.
        /// </summary>
        [XmlElement(ElementName = "VAT")]
        public string VAT { get; set; }

        [XmlElement(ElementName = "NumberUnits")]
        public string NumberUnits { get; set; }

        /// <summary>
        /// Quantity, unit price and net value are each parsed on their own, and nothing here ties
        /// NetValue to NetPrice times NumberUnits.
        /// </summary>
        [XmlIgnore]
        public decimal? NumberUnitsField => Funkcje.PobierzDecimal(NumberUnits);

        [XmlElement(ElementName = "NetValue")]
        public string NetValue { get; set; }

        [XmlIgnore]
        public decimal? NetValueField => Funkcje.PobierzDecimal(NetValue);
    }
}
