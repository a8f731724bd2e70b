using System.Collections.Generic;
using System.Xml.Serialization;
using zenrilor.PreEncjeERP;

namespace NexoImporterFakturXML.XMLs.Liber
{
    [XmlRoot(ElementName = "Towar")]
    public class Towar
    {
        [XmlElement(ElementName = "Ean")]
        public string Ean { get; set; }
        [XmlElement(ElementName = "Nazwa")]
        public string Nazwa { get; set; }
        [XmlElement(ElementName = "Jm")]
        public string Jm { get; set; }
        [XmlElement(ElementName = "Pkwiu")]
        public string Pkwiu { get; set; }
        [XmlElement(ElementName = "CenaSpNetto")]
        public string CenaSpNetto { get; set; }

        /// <summary>
        /// CenaSpNetto parsed as a number; null when blank or not a number.
        /// </summary>
        [XmlIgnore]
        public decimal? CenaSpNettoField => Funkcje.PobierzDecimal(CenaSpNetto);
    }

    [XmlRoot(ElementName = "Pozycja")]
    public class Pozycja
    {
        [XmlElement(ElementName = "Towar")]
        public Towar Towar { get; set; }
        [XmlElement(ElementName = "Vat")]
        public string Vat { get; set; }

        [XmlIgnore]
        public decimal? VatField => Funkcje.PobierzDecimal(Vat);

        /// <summary>
        /// The typed fields are parsed by XmlSerializer with a dot separator. A missing element
        /// reads as null.
        /// </summary>
        [XmlElement(ElementName = "CenaNetto")]
        public decimal? CenaNettoField { get; set; }
        [XmlElement(ElementName = "Ilosc")]
        public decimal? IloscField { get; set; }
    }

    [XmlRoot(ElementName = "Kontrahent")]
    public class Kontrahent
    {
        [XmlElement(ElementName = "Nazwa")]
        public string Nazwa { get; set; }
        [XmlElement(ElementName = "Nip")]
        public string Nip { get; set; }
    }

    [XmlRoot(ElementName = "Platnosc")]
    public class Platnosc
    {
        /// <summary>
        /// Payment term in days after the document date.
        /// </summary>
        [XmlElement(ElementName = "Termin")]
        public int? TerminField { get; set; }
        [XmlElement(ElementName = "Kwota")]
        public decimal? KwotaField { get; set; }
    }

    /// <summary>
    /// Pozycja elements repeat directly under Dokument, with no wrapper element.
    /// </summary>
    [XmlRoot(ElementName = "Dokument")]
    public class Dokument
    {
        [XmlElement(ElementName = "NrDok")]
        public string NrDok { get; set; }
        [XmlElement(ElementName = "DataDok")]
        public string DataDok { get; set; }
        [XmlElement(ElementName = "Platnosc")]
        public Platnosc Platnosc { get; set; }
        [XmlElement(ElementName = "Kontrahent")]
        public Kontrahent Kontrahent { get; set; }
        [XmlElement(ElementName = "Pozycja")]
        public List<Pozycja> Pozycja { get; set; }
    }

    [XmlRoot(ElementName = "Import")]
    public class Import
    {
        [XmlElement(ElementName = "Dokument")]
        public Dokument Dokument { get; set; }
    }
}
