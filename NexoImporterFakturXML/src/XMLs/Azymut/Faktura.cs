/*
 * Maps an invoice document whose Faktura root holds NrAzymut, Data_dok and a Linie element that
 * repeats LiniaF lines. XmlSerializer fills these classes, and the converter reads the strings
 * afterwards. Because nothing here is typed, a malformed amount or date cannot abort
 * deserialization; it only shows up when the converter parses that value.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace NexoImporterFakturXML.XMLs.Azymut
{
    /// <summary>
    /// Every field is kept as text; amounts and quantities are converted afterwards.
    /// </summary>
    [XmlRoot(ElementName = "LiniaF")]
    public class LiniaF
    {
        [XmlElement(ElementName = "Indeks")]
        public string Indeks { get; set; }
        [XmlElement(ElementName = "Ean")]
        public string Ean { get; set; }
        [XmlElement(ElementName = "Tytul")]
        public string Tytul { get; set; }
        [XmlElement(ElementName = "Autor")]
        public string Autor { get; set; }
        [XmlElement(ElementName = "Wydawca")]
        public string Wydawca { get; set; }
        [XmlElement(ElementName = "Vat")]
        public string Vat { get; set; }
        [XmlElement(ElementName = "CenaDet")]
        public string CenaDet { get; set; }
        [XmlElement(ElementName = "Cena")]
        public string Cena { get; set; }
        /// <summary>
        /// IloscZreal is raw text like the other line fields, so a value with either a dot or a
        /// comma separator loads unchanged and its reading is left to the converter.
        /// </summary>
        [XmlElement(ElementName = "IloscZreal")]
        public string IloscZreal { get; set; }
        [XmlElement(ElementName = "WartoscNetto")]
        public string WartoscNetto { get; set; }
        [XmlElement(ElementName = "WartoscBrutto")]
        public string WartoscBrutto { get; set; }
    }

    [XmlRoot(ElementName = "Linie")]
    public class Linie
    {
        /// <summary>
        /// An array, so a Linie without LiniaF leaves it null and the converter throws on it.
        /// </summary>
        [XmlElement(ElementName = "LiniaF")]
        public LiniaF[] LiniaF { get; set; }
    }

    /// <summary>
    /// Faktura is the document root. The XmlRoot attributes on LiniaF and Linie only take effect if
    /// one of those classes is deserialized on its own as the top element.
    /// </summary>
    [XmlRoot(ElementName = "Faktura")]
    public class Faktura
    {
        [XmlElement(ElementName = "NrAzymut")]
        public string NrAzymut { get; set; }
        /// <summary>
        /// Data_dok is kept as text, so any date format in the file loads and the converter decides
        /// how to read it.
        /// </summary>
        [XmlElement(ElementName = "Data_dok")]
        public string Data_dok { get; set; }
        [XmlElement(ElementName = "Linie")]
        public Linie Linie { get; set; }
    }
}
