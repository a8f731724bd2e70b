/*
 * Maps a DOKUMENT wrapped in a root element named like the class. The DOKUMENT holds a header with
 * number, issue and operation dates, gross total and seller with address, a payment due date, and
 * a list of POZYCJA lines. Typed members are converted while XmlSerializer reads, with no Funkcje
 * helpers and no text fallbacks. The converter therefore receives ready DateTime and decimal
 * values, but a single malformed value aborts the whole document. Only the number, names, codes,
 * address parts, JM and ILOSC stay strings.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace NexoImporterFakturXML.XMLs.ComarchOptimaBezNameSpace
{
    /// <summary>
    /// Same element names as the ComarchOptima layout, but dates, amounts, prices and the rate are
    /// parsed by XmlSerializer (XML dates, dot separator), so empty text fails the whole load.
    /// </summary>
    [XmlRoot(ElementName = "ComarchOptimaBezNameSpace")]
    public class ComarchOptimaBezNameSpace
    {
        [XmlElement(ElementName = "DOKUMENT")]
        public DOKUMENT DOKUMENT { get; set; }
    }

    [XmlRoot(ElementName = "DOKUMENT")]
    public class DOKUMENT
    {
        [XmlElement(ElementName = "NAGLOWEK")]
        public NAGLOWEK NAGLOWEK { get; set; }

        [XmlElement(ElementName = "PLATNOSCI")]
        public PLATNOSCI PLATNOSCI { get; set; }

        [XmlElement(ElementName = "POZYCJE")]
        public POZYCJE POZYCJE { get; set; }
    }

    [XmlRoot(ElementName = "NAGLOWEK")]
    public class NAGLOWEK
    {
        [XmlElement(ElementName = "NUMER_PELNY")]
        public string NUMER_PELNY { get; set; }

        /// <summary>
        /// DATA_WYSTAWIENIA and DATA_OPERACJI are non-nullable, so an absent element shows up as
        /// DateTime.MinValue rather than null. Any check for a missing date has to compare against
        /// that value.
        /// </summary>
        [XmlElement(ElementName = "DATA_WYSTAWIENIA")]
        public DateTime DATA_WYSTAWIENIA { get; set; }

        [XmlElement(ElementName = "DATA_OPERACJI")]
        public DateTime DATA_OPERACJI { get; set; }

        [XmlElement(ElementName = "KWOTY")]
        public KWOTY KWOTY { get; set; }

        [XmlElement(ElementName = "SPRZEDAWCA")]
        public SPRZEDAWCA SPRZEDAWCA { get; set; }
    }

    [XmlRoot(ElementName = "KWOTY")]
    public class KWOTY
    {
        /// <summary>
        /// An absent RAZEM_BRUTTO leaves 0. The text 1234.50 reads as 1234.50, while 1234,50 with a
        /// comma fails the load.
        /// </summary>
        [XmlElement(ElementName = "RAZEM_BRUTTO")]
        public decimal RAZEM_BRUTTO { get; set; }
    }

    [XmlRoot(ElementName = "SPRZEDAWCA")]
    public class SPRZEDAWCA
    {
        [XmlElement(ElementName = "NAZWA")]
        public string NAZWA { get; set; }

        [XmlElement(ElementName = "NIP")]
        public string NIP { get; set; }

        [XmlElement(ElementName = "ADRES")]
        public ADRES ADRES { get; set; }
    }

    [XmlRoot(ElementName = "ADRES")]
    public class ADRES
    {
        [XmlElement(ElementName = "KOD_POCZTOWY")]
        public string KOD_POCZTOWY { get; set; }

        [XmlElement(ElementName = "MIASTO")]
        public string MIASTO { get; set; }

        [XmlElement(ElementName = "ULICA")]
        public string ULICA { get; set; }

        [XmlElement(ElementName = "KRAJ")]
        public string KRAJ { get; set; }
    }

    [XmlRoot(ElementName = "PLATNOSCI")]
    public class PLATNOSCI
    {
        [XmlElement(ElementName = "PLATNOSC")]
        public PLATNOSC PLATNOSC { get; set; }
    }

    [XmlRoot(ElementName = "PLATNOSC")]
    public class PLATNOSC
    {
        /// <summary>
        /// The due date follows the same rule: an absent TERMIN means DateTime.MinValue, and empty
        /// text fails the load.
        /// </summary>
        [XmlElement(ElementName = "TERMIN")]
        public DateTime TERMIN { get; set; }
    }

    [XmlRoot(ElementName = "POZYCJE")]
    public class POZYCJE
    {
        [XmlElement(ElementName = "POZYCJA")]
        public List<POZYCJA> POZYCJA { get; set; }
    }

    /// <summary>
    /// The quantity stays text and is parsed by the converter.
    /// </summary>
    [XmlRoot(ElementName = "POZYCJA")]
    public class POZYCJA
    {
        [XmlElement(ElementName = "TOWAR")]
        public TOWAR TOWAR { get; set; }

        /// <summary>
        /// JM is read from POZYCJA itself, as a sibling of TOWAR, CENY and STAWKA_VAT.
        /// </summary>
        [XmlElement(ElementName = "JM")]
        public string JM { get; set; }

        [XmlElement(ElementName = "CENY")]
        public CENY CENY { get; set; }

        [XmlElement(ElementName = "STAWKA_VAT")]
        public STAWKA_VAT STAWKA_VAT { get; set; }

        [XmlElement(ElementName = "ILOSC")]
        public string ILOSC { get; set; }
    }

    [XmlRoot(ElementName = "TOWAR")]
    public class TOWAR
    {
        [XmlElement(ElementName = "KOD")]
        public string KOD { get; set; }

        [XmlElement(ElementName = "NAZWA")]
        public string NAZWA { get; set; }

        [XmlElement(ElementName = "OPIS")]
        public string OPIS { get; set; }

        [XmlElement(ElementName = "EAN")]
        public string EAN { get; set; }
    }

    [XmlRoot(ElementName = "CENY")]
    public class CENY
    {
        /// <summary>
        /// All three prices are typed decimals. An empty price element in any line fails the load,
        /// while an absent one reads as 0.
        /// </summary>
        [XmlElement(ElementName = "PO_RABACIE_PLN")]
        public decimal PO_RABACIE_PLN { get; set; }

        [XmlElement(ElementName = "POCZATKOWA_WAL_DOKUMENTU")]
        public decimal POCZATKOWA_WAL_DOKUMENTU { get; set; }

        [XmlElement(ElementName = "PO_RABACIE_WAL_DOKUMENTU")]
        public decimal PO_RABACIE_WAL_DOKUMENTU { get; set; }
    }

    [XmlRoot(ElementName = "STAWKA_VAT")]
    public class STAWKA_VAT
    {
        /// <summary>
        /// STAWKA is a decimal, so a non-numeric rate makes the load fail instead of arriving as
        /// null.
        /// </summary>
        [XmlElement(ElementName = "STAWKA")]
        public decimal STAWKA { get; set; }
    }
}
