/*
 * Maps a structured e-invoice. Naglowek gives the creation timestamp, Podmiot1 the seller's
 * identifiers and address, and Fa the invoice fields, its FaWiersz lines and the payment due date.
 * Because every value is a string, nothing here fails on number or date formats. The namespace
 * must match exactly, though: otherwise XmlSerializer rejects the root element with an
 * InvalidOperationException.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace NexoImporterFakturXML.XMLs.Diamond
{
    /// <summary>
    /// The KSeF e-invoice FA(1), in its own XML namespace, which its child elements share. Every
    /// value is text; the converter parses it.
    /// </summary>
    [XmlRoot(ElementName = "Faktura", Namespace = "http://crd.gov.pl/wzor/2021/11/29/11089/")]
    public class Faktura
    {
        /// <summary>
        /// Children are matched in the root's namespace. A file that puts them in no namespace
        /// therefore leaves Naglowek, Podmiot1 and Fa null without raising an error.
        /// </summary>
        [XmlElement(ElementName = "Naglowek")]
        public Naglowek Naglowek { get; set; }

        [XmlElement(ElementName = "Podmiot1")]
        public Podmiot1 Podmiot1 { get; set; }

        [XmlElement(ElementName = "Fa")]
        public Fa Fa { get; set; }
    }

    [XmlRoot(ElementName = "Naglowek")]
    public class Naglowek
    {
        /// <summary>
        /// Only DataWytworzeniaFa is read from the header; XmlSerializer skips the other header
        /// elements.
        /// </summary>
        [XmlElement(ElementName = "DataWytworzeniaFa")]
        public string DataWytworzeniaFa { get; set; }
    }

    /// <summary>
    /// The seller, stored by the converter as the client.
    /// </summary>
    [XmlRoot(ElementName = "Podmiot1")]
    public class Podmiot1
    {
        [XmlElement(ElementName = "DaneIdentyfikacyjne")]
        public DaneIdentyfikacyjne DaneIdentyfikacyjne { get; set; }

        [XmlElement(ElementName = "Adres")]
        public Adres Adres { get; set; }
    }

    [XmlRoot(ElementName = "DaneIdentyfikacyjne")]
    public class DaneIdentyfikacyjne
    {
        [XmlElement(ElementName = "NIP")]
        public string NIP { get; set; }

        [XmlElement(ElementName = "PelnaNazwa")]
        public string PelnaNazwa { get; set; }
    }

    [XmlRoot(ElementName = "Adres")]
    public class Adres
    {
        [XmlElement(ElementName = "AdresPol")]
        public AdresPol AdresPol { get; set; }
    }

    [XmlRoot(ElementName = "AdresPol")]
    public class AdresPol
    {
        [XmlElement(ElementName = "KodKraju")]
        public string KodKraju { get; set; }

        /// <summary>
        /// Ulica and NrDomu are mapped as separate strings and are never joined in this class.
        /// </summary>
        [XmlElement(ElementName = "Ulica")]
        public string Ulica { get; set; }

        [XmlElement(ElementName = "NrDomu")]
        public string NrDomu { get; set; }

        [XmlElement(ElementName = "Miejscowosc")]
        public string Miejscowosc { get; set; }

        [XmlElement(ElementName = "KodPocztowy")]
        public string KodPocztowy { get; set; }
    }

    [XmlRoot(ElementName = "Fa")]
    public class Fa
    {
        /// <summary>
        /// P_2 and P_15 keep their schema names and are stored as text, so any format check is left
        /// to the converter.
        /// </summary>
        [XmlElement(ElementName = "P_2")]
        public string P_2 { get; set; }

        [XmlElement(ElementName = "P_15")]
        public string P_15 { get; set; }

        [XmlElement(ElementName = "FaWiersze")]
        public FaWiersze FaWiersze { get; set; }

        [XmlElement(ElementName = "Platnosc")]
        public Platnosc Platnosc { get; set; }
    }

    [XmlRoot(ElementName = "FaWiersze")]
    public class FaWiersze
    {
        /// <summary>
        /// Each FaWiersz element under FaWiersze becomes one list entry, in document order.
        /// </summary>
        [XmlElement(ElementName = "FaWiersz")]
        public List<FaWiersz> FaWiersz { get; set; }
    }

    /// <summary>
    /// P_7 name, P_8A unit, P_8B quantity, P_9A net unit price, P_11 net value, P_12 VAT rate.
    /// </summary>
    [XmlRoot(ElementName = "FaWiersz")]
    public class FaWiersz
    {
        [XmlElement(ElementName = "P_7")]
        public string P_7 { get; set; }

        [XmlElement(ElementName = "P_8A")]
        public string P_8A { get; set; }

        /// <summary>
        /// Quantity and prices arrive as strings, so a value such as 1.5 reaches the converter
        /// exactly as written.
        /// </summary>
        [XmlElement(ElementName = "P_8B")]
        public string P_8B { get; set; }

        [XmlElement(ElementName = "P_9A")]
        public string P_9A { get; set; }

        [XmlElement(ElementName = "P_11")]
        public string P_11 { get; set; }

        /// <summary>
        /// P_12 has no parsed companion, so reading it as a number is entirely up to the converter.
        /// </summary>
        [XmlElement(ElementName = "P_12")]
        public string P_12 { get; set; }

        [XmlElement(ElementName = "DodatkoweInfo")]
        public string DodatkoweInfo { get; set; }
    }

    [XmlRoot(ElementName = "Platnosc")]
    public class Platnosc
    {
        [XmlElement(ElementName = "TerminyPlatnosci")]
        public TerminyPlatnosci TerminyPlatnosci { get; set; }
    }

    [XmlRoot(ElementName = "TerminyPlatnosci")]
    public class TerminyPlatnosci
    {
        /// <summary>
        /// This is a single string property, so one due-date text is exposed per TerminyPlatnosci
        /// block.
        /// </summary>
        [XmlElement(ElementName = "TerminPlatnosci")]
        public string TerminPlatnosci { get; set; }
    }
}
