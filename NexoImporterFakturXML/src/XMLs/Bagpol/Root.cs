/*
 * Maps an invoice whose Root holds one DOKUMENT: a header with number, dates, gross total and
 * seller with address, a payment due date, and a list of POZYCJA lines. XmlSerializer fills only
 * the string properties. The [XmlIgnore] ...Field properties are computed from those strings
 * through Funkcje, so the converter gets parsed values without deserialization ever failing on odd
 * text. Dates go through PobierzDate, and the gross total and document-currency prices go through
 * PobierzDecimal_NotNull. The VAT rate goes through PobierzDecimal and stays nullable.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using zenrilor.PreEncjeERP;

namespace NexoImporterFakturXML.XMLs.Bagpol
{
    /// <summary>
    /// This class alone serves as the document root; the XmlRoot names on the nested classes matter
    /// only if one of them is deserialized on its own.
    /// </summary>
    [XmlRoot(ElementName = "Root")]
    public class Root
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

    /// <summary>
    /// Dates are read as text; each ...Field gives the parsed date, or null when the text is
    /// missing or unparsable.
    /// </summary>
    [XmlRoot(ElementName = "NAGLOWEK")]
    public class NAGLOWEK
    {
        [XmlElement(ElementName = "NUMER_PELNY")]
        public string NUMER_PELNY { get; set; }

        [XmlElement(ElementName = "DATA_WYSTAWIENIA")]
        public string DATA_WYSTAWIENIA { get; set; }

        /// <summary>
        /// The property is expression-bodied, so nothing is cached. Each read parses
        /// DATA_WYSTAWIENIA again, and assigning a new string changes the result at once.
        /// </summary>
        [XmlIgnore]
        public DateTime? DATA_WYSTAWIENIAField => Funkcje.PobierzDate(DATA_WYSTAWIENIA);

        [XmlElement(ElementName = "DATA_OPERACJI")]
        public string DATA_OPERACJI { get; set; }

        [XmlIgnore]
        public DateTime? DATA_OPERACJIField => Funkcje.PobierzDate(DATA_OPERACJI);

        [XmlElement(ElementName = "KWOTY")]
        public KWOTY KWOTY { get; set; }

        [XmlElement(ElementName = "SPRZEDAWCA")]
        public SPRZEDAWCA SPRZEDAWCA { get; set; }
    }

    /// <summary>
    /// Missing or unparsable amounts read as 0.
    /// </summary>
    [XmlRoot(ElementName = "KWOTY")]
    public class KWOTY
    {
        [XmlElement(ElementName = "RAZEM_BRUTTO")]
        public string RAZEM_BRUTTO { get; set; }

        /// <summary>
        /// The result is a plain decimal, unlike STAWKAField, so the converter always gets a number
        /// for the total and never a null.
        /// </summary>
        [XmlIgnore]
        public decimal RAZEM_BRUTTOField => Funkcje.PobierzDecimal_NotNull(RAZEM_BRUTTO);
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
        [XmlElement(ElementName = "TERMIN")]
        public string TERMIN { get; set; }

        [XmlIgnore]
        public DateTime? TERMINField => Funkcje.PobierzDate(TERMIN);
    }

    [XmlRoot(ElementName = "POZYCJE")]
    public class POZYCJE
    {
        /// <summary>
        /// Each POZYCJA element directly under POZYCJE becomes one list entry, in document order,
        /// with no wrapper element between them.
        /// </summary>
        [XmlElement(ElementName = "POZYCJA")]
        public List<POZYCJA> POZYCJA { get; set; }
    }

    [XmlRoot(ElementName = "POZYCJA")]
    public class POZYCJA
    {
        [XmlElement(ElementName = "TOWAR")]
        public TOWAR TOWAR { get; set; }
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

        /// <summary>
        /// The line's unit, prices, rate and quantity are reached only through this element. If
        /// TOWAR or STAWKA_VAT is absent, its property is null and the path to the amounts ends
        /// there.
        /// </summary>
        [XmlElement(ElementName = "STAWKA_VAT")]
        public STAWKA_VAT STAWKA_VAT { get; set; }
    }

    /// <summary>
    /// Unit, prices, rate and quantity of the line sit under the product's STAWKA_VAT element.
    /// </summary>
    [XmlRoot(ElementName = "STAWKA_VAT")]
    public class STAWKA_VAT
    {
        [XmlElement(ElementName = "JM")]
        public string JM { get; set; }

        [XmlElement(ElementName = "CENY")]
        public CENY CENY { get; set; }

        [XmlElement(ElementName = "STAWKA")]
        public string STAWKA { get; set; }

        /// <summary>
        /// The rate stays nullable, unlike the prices and the total, so when PobierzDecimal yields
        /// no value the converter receives null rather than 0.
        /// </summary>
        [XmlIgnore]
        public decimal? STAWKAField => Funkcje.PobierzDecimal(STAWKA);

        /// <summary>
        /// ILOSC has no parsed companion here; the quantity stays text until the converter reads
        /// it.
        /// </summary>
        [XmlElement(ElementName = "ILOSC")]
        public string ILOSC { get; set; }
    }

    /// <summary>
    /// Missing or unparsable document-currency prices read as 0.
    /// </summary>
    [XmlRoot(ElementName = "CENY")]
    public class CENY
    {
        /// <summary>
        /// PO_RABACIE_PLN is mapped as text only and has no parsed companion, unlike the two
        /// document-currency prices below it.
        /// </summary>
        [XmlElement(ElementName = "PO_RABACIE_PLN")]
        public string PO_RABACIE_PLN { get; set; }

        [XmlElement(ElementName = "POCZATKOWA_WAL_DOKUMENTU")]
        public string POCZATKOWA_WAL_DOKUMENTU { get; set; }

        [XmlIgnore]
        public decimal POCZATKOWA_WAL_DOKUMENTUield => Funkcje.PobierzDecimal_NotNull(POCZATKOWA_WAL_DOKUMENTU);

        [XmlElement(ElementName = "PO_RABACIE_WAL_DOKUMENTU")]
        public string PO_RABACIE_WAL_DOKUMENTU { get; set; }

        [XmlIgnore]
        public decimal PO_RABACIE_WAL_DOKUMENTUField => Funkcje.PobierzDecimal_NotNull(PO_RABACIE_WAL_DOKUMENTU);
    }
}
