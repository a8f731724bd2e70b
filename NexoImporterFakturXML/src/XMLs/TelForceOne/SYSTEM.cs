/*
 * Describes parts of an export document for XmlSerializer: a SYSTEM block of descriptive elements,
 * three party types that carry name, address and NIP as attributes, and a list of name-value pairs
 * of extra document information. All values stay strings, so dates and numbers are not checked
 * here.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace NexoImporterFakturXML.XMLs.TelForceOne
{
    /// <summary>
    /// An XmlRoot name applies only when a class is the document root. When the class is nested,
    /// the parent's XmlElement name is what gets matched.
    /// </summary>
    [XmlRoot(ElementName = "SYSTEM")]
    public class SYSTEM
    {
        [XmlElement(ElementName = "NAZWA")]
        public string NAZWA { get; set; }
        [XmlElement(ElementName = "WERSJA")]
        public string WERSJA { get; set; }
        [XmlElement(ElementName = "WERSJAXML")]
        public string WERSJAXML { get; set; }
        [XmlElement(ElementName = "DATA_EKSPORTU")]
        public string DATA_EKSPORTU { get; set; }
        [XmlElement(ElementName = "WYSTAWIAJACY")]
        public string WYSTAWIAJACY { get; set; }
    }

    /// <summary>
    /// The three party types share one shape, with their data in attributes such as &lt;NADAWCA
    /// NAZWA="..." NIP="..."/&gt; rather than in child elements.
    /// </summary>
    [XmlRoot(ElementName = "NADAWCA")]
    public class NADAWCA
    {
        [XmlAttribute(AttributeName = "NAZWA")]
        public string NAZWA { get; set; }
        [XmlAttribute(AttributeName = "ADRES")]
        public string ADRES { get; set; }
        [XmlAttribute(AttributeName = "NIP")]
        public string NIP { get; set; }
    }

    [XmlRoot(ElementName = "PLATNIK")]
    public class PLATNIK
    {
        [XmlAttribute(AttributeName = "NAZWA")]
        public string NAZWA { get; set; }
        [XmlAttribute(AttributeName = "ADRES")]
        public string ADRES { get; set; }
        [XmlAttribute(AttributeName = "NIP")]
        public string NIP { get; set; }
    }

    [XmlRoot(ElementName = "ODBIORCA")]
    public class ODBIORCA
    {
        [XmlAttribute(AttributeName = "NAZWA")]
        public string NAZWA { get; set; }
        [XmlAttribute(AttributeName = "ADRES")]
        public string ADRES { get; set; }
        [XmlAttribute(AttributeName = "NIP")]
        public string NIP { get; set; }
    }

    [XmlRoot(ElementName = "DOK_INFORMACJA_DODATKOWA")]
    public class DOK_INFORMACJA_DODATKOWA
    {
        [XmlAttribute(AttributeName = "NAZWA")]
        public string NAZWA { get; set; }
        [XmlAttribute(AttributeName = "WARTOSC")]
        public string WARTOSC { get; set; }
    }

    [XmlRoot(ElementName = "DOK_INFORMACJE_DODATKOWE")]
    public class DOK_INFORMACJE_DODATKOWE
    {
        /// <summary>
        /// With XmlElement on a list, each DOK_INFORMACJA_DODATKOWA sits directly inside
        /// DOK_INFORMACJE_DODATKOWE with no extra wrapper element.
        /// </summary>
        [XmlElement(ElementName = "DOK_INFORMACJA_DODATKOWA")]
        public List<DOK_INFORMACJA_DODATKOWA> DOK_INFORMACJA_DODATKOWA { get; set; }
    }
   
}
