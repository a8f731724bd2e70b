using System.Collections.Generic;
using System.Xml.Serialization;
using zenrilor.PreEncjeERP;

namespace NexoImporterFakturXML.XMLs.DokPozycjaBezKh
{
    /// <summary>
    /// Prices and the quantity are kept as text and read through the typed ...Field properties,
    /// which accept both a comma and a dot; a blank or unreadable value reads as 0.
    /// </summary>
    [XmlRoot(ElementName = "POZYCJA")]
    public class POZYCJA
    {
        [XmlElement(ElementName = "KOD")]
        public string KOD { get; set; }
        [XmlElement(ElementName = "EAN")]
        public string EAN { get; set; }
        [XmlElement(ElementName = "NAZWA")]
        public string NAZWA { get; set; }
        [XmlElement(ElementName = "JM")]
        public string JM { get; set; }
        [XmlElement(ElementName = "PKWIU")]
        public string PKWIU { get; set; }
        [XmlElement(ElementName = "VAT")]
        public string VAT { get; set; }
        [XmlElement(ElementName = "CENAN")]
        public string CENAN { get; set; }
        [XmlElement(ElementName = "CENAB")]
        public string CENAB { get; set; }
        [XmlElement(ElementName = "IL")]
        public string IL { get; set; }

        [XmlIgnore]
        public decimal CENANField => Funkcje.PobierzDecimal_NotNull(CENAN);
        [XmlIgnore]
        public decimal CENABField => Funkcje.PobierzDecimal_NotNull(CENAB);
        [XmlIgnore]
        public decimal ILField => Funkcje.PobierzDecimal_NotNull(IL);
    }

    /// <summary>
    /// A document without a client: only the number, a yyyyMMdd date and the lines, which sit
    /// directly under DOK with no wrapper element.
    /// </summary>
    [XmlRoot(ElementName = "DOK")]
    public class DOK
    {
        [XmlElement(ElementName = "Faktura")]
        public string Faktura { get; set; }
        [XmlElement(ElementName = "Data")]
        public string Data { get; set; }
        /// <summary>
        /// An array, so a file without POZYCJA leaves it null and the converter rejects it.
        /// </summary>
        [XmlElement(ElementName = "POZYCJA")]
        public POZYCJA[] POZYCJA { get; set; }
    }
}
