using System.Collections.Generic;
using System.Xml.Serialization;
using zenrilor.PreEncjeERP;

namespace NexoImporterFakturXML.XMLs.CeneoOffers
{
    /// <summary>
    /// One offer attribute: its name is an XML attribute, its value the element text.
    /// </summary>
    [XmlRoot(ElementName = "A")]
    public class A
    {
        [XmlAttribute(AttributeName = "Name")]
        public string Name { get; set; }
        [XmlText]
        public string Text { get; set; }
    }

    [XmlRoot(ElementName = "Attrs")]
    public class Attrs
    {
        [XmlElement(ElementName = "A")]
        public List<A> A { get; set; }
    }

    [XmlRoot(ElementName = "O")]
    public class O
    {
        [XmlElement(ElementName = "Attrs")]
        public Attrs Attrs { get; set; }
        [XmlElement(ElementName = "Name")]
        public string Name { get; set; }
        [XmlElement(ElementName = "Desc")]
        public string Desc { get; set; }
        [XmlElement(ElementName = "Price")]
        public string Price { get; set; }

        [XmlIgnore]
        public decimal? PriceField => Funkcje.PobierzDecimal(Price);

        /// <summary>
        /// Parsed by XmlSerializer with a dot separator; a missing element reads as null.
        /// </summary>
        [XmlElement(ElementName = "Stock")]
        public decimal? StockField { get; set; }
    }

    [XmlRoot(ElementName = "Offers")]
    public class Offers
    {
        [XmlElement(ElementName = "O")]
        public List<O> O { get; set; }
    }
}
