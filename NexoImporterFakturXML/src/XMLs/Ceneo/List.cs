/*
 * Maps a product catalogue. Each Product carries IndexCatalogue, name, description and a list of
 * unit names. Its net base price and VAT code are kept as text, and its VAT rate is parsed through
 * Funkcje.PobierzDecimal. It also has free name/value Attributes and a stock count. Only
 * AvailabilityCountField is typed for XmlSerializer, so it is the one value whose bad text stops
 * the load.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using zenrilor.PreEncjeERP;

namespace NexoImporterFakturXML.XMLs.Ceneo
{
    [XmlRoot(ElementName = "Attribute")]
    public class Attribute
    {
        [XmlElement(ElementName = "Name")]
        public string Name { get; set; }
        [XmlElement(ElementName = "Value")]
        public string Value { get; set; }
    }

    [XmlRoot(ElementName = "Attributes")]
    public class Attributes
    {
        [XmlElement(ElementName = "Attribute")]
        public List<Attribute> Attribute { get; set; }
    }

    [XmlRoot(ElementName = "Unit")]
    public class Unit
    {
        /// <summary>
        /// Each Unit element carries its value as its own text, which XmlText maps to Text. For
        /// example, a Unit element whose text is szt yields Text szt.
        /// </summary>
        [XmlText]
        public string Text { get; set; }
    }

    [XmlRoot(ElementName = "Units")]
    public class Units
    {
        [XmlElement(ElementName = "Unit")]
        public List<Unit> Unit { get; set; }
    }

    [XmlRoot(ElementName = "Product")]
    public class Product
    {
        [XmlElement(ElementName = "IndexCatalogue")]
        public string IndexCatalogue { get; set; }
        [XmlElement(ElementName = "Name")]
        public string Name { get; set; }
        [XmlElement(ElementName = "Description")]
        public string Description { get; set; }
        [XmlElement(ElementName = "Units")]
        public Units Units { get; set; }
        /// <summary>
        /// BasePriceNet has no parsed companion here, so its number format is left entirely to the
        /// converter.
        /// </summary>
        [XmlElement(ElementName = "BasePriceNet")]
        public string BasePriceNet { get; set; }
        [XmlElement(ElementName = "VatCode")]
        public string VatCode { get; set; }
        [XmlElement(ElementName = "VatRate")]
        public string VatRate { get; set; }

        /// <summary>
        /// The rate is recomputed from VatRate on every read, and it stays nullable so that a rate
        /// PobierzDecimal cannot read reaches the converter as null rather than 0.
        /// </summary>
        [XmlIgnore]
        public decimal? VatRateField => Funkcje.PobierzDecimal(VatRate);

        [XmlElement(ElementName = "Attributes")]
        public Attributes Attributes { get; set; }

        /// <summary>
        /// Parsed by XmlSerializer with a dot separator; a missing element reads as null.
        /// </summary>
        [XmlElement(ElementName = "AvailabilityCount")]
        public decimal? AvailabilityCountField { get; set; }
    }

    /// <summary>
    /// A product list rather than an invoice: Product elements repeat directly under the root.
    /// </summary>
    [XmlRoot(ElementName = "List")]
    public class List
    {
        /// <summary>
        /// List&lt;Product&gt; still resolves to the generic collection inside a class named List,
        /// because this List class takes no type argument.
        /// </summary>
        [XmlElement(ElementName = "Product")]
        public List<Product> Product { get; set; }
    }
}
