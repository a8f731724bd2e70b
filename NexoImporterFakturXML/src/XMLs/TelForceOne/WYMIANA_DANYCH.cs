/*
 * Maps a WYMIANA_DANYCH XML onto classes for XmlSerializer: a NAGLOWEK header and POZYCJA lines
 * inside POZYCJE. Every value is read as text, and the ...Field properties convert it through
 * Funkcje on each read. They use PobierzDecimal_NotNull where a plain decimal is wanted, and
 * PobierzDecimal or PobierzDate where null must stay possible.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using zenrilor.PreEncjeERP;

namespace NexoImporterFakturXML.XMLs.TelForceOne
{
    [XmlRoot(ElementName = "WYMIANA_DANYCH")]
    public class WYMIANA_DANYCH
    {
        /// <summary>
        /// A missing NAGLOWEK or POZYCJE leaves null here; each is a single element, so a repeated
        /// one is skipped.
        /// </summary>
        [XmlElement(ElementName = "NAGLOWEK")]
        public NAGLOWEK NAGLOWEK { get; set; }

        [XmlElement(ElementName = "POZYCJE")]
        public POZYCJE POZYCJE { get; set; }
    }

    /// <summary>
    /// Dates and the total are read as text. A missing or unparsable date gives null, a missing
    /// total reads as 0.
    /// </summary>
    [XmlRoot(ElementName = "NAGLOWEK")]
    public class NAGLOWEK
    {
        [XmlElement(ElementName = "NUMER_DOKUMENTU")]
        public string NUMER_DOKUMENTU { get; set; }

        [XmlElement(ElementName = "DATA")]
        public string DATA { get; set; }

        /// <summary>
        /// Both dates are parsed anew from their text on every read; nothing is cached.
        /// </summary>
        [XmlIgnore]
        public DateTime? DATAField => Funkcje.PobierzDate(DATA);

        [XmlElement(ElementName = "PLATNOSC_TERMIN")]
        public string PLATNOSC_TERMIN { get; set; }

        [XmlIgnore]
        public DateTime? PLATNOSC_TERMINField => Funkcje.PobierzDate(PLATNOSC_TERMIN);

        [XmlElement(ElementName = "WARTOSC")]
        public string WARTOSC { get; set; }

        [XmlIgnore]
        public decimal WARTOSCField => Funkcje.PobierzDecimal_NotNull(WARTOSC);

        [XmlElement(ElementName = "NADAWCA")]
        public NADAWCA NADAWCA { get; set; }
    }

    [XmlRoot(ElementName = "POZYCJE")]
    public class POZYCJE
    {
        /// <summary>
        /// POZYCJA elements sit directly under POZYCJE, one entry each in file order; a POZYCJE
        /// without any gives an empty list.
        /// </summary>
        [XmlElement(ElementName = "POZYCJA")]
        public List<POZYCJA> POZYCJA { get; set; }
    }

    /// <summary>
    /// Prices and quantity are read as text; missing or unparsable ones read as 0.
    /// </summary>
    [XmlRoot(ElementName = "POZYCJA")]
    public class POZYCJA
    {
        [XmlElement(ElementName = "SYMBOL")]
        public string SYMBOL { get; set; }

        [XmlElement(ElementName = "NAZWA_TOWARU")]
        public string NAZWA_TOWARU { get; set; }

        [XmlElement(ElementName = "KOD_KRESKOWY")]
        public string KOD_KRESKOWY { get; set; }

        [XmlElement(ElementName = "J_EW")]
        public string J_EW { get; set; }

        [XmlElement(ElementName = "CENA")]
        public string CENA { get; set; }

        /// <summary>
        /// Each _NotNull Field gives a plain decimal, so a missing CENA cannot be told apart from a
        /// 0 written in the file.
        /// </summary>
        [XmlIgnore]
        public decimal CENAField => Funkcje.PobierzDecimal_NotNull(CENA);

        [XmlElement(ElementName = "CENA_PO_UPUSCIE")]
        public string CENA_PO_UPUSCIE { get; set; }

        [XmlIgnore]
        public decimal CENA_PO_UPUSCIEField => Funkcje.PobierzDecimal_NotNull(CENA_PO_UPUSCIE);

        [XmlElement(ElementName = "STAWKA_VAT")]
        public string STAWKA_VAT { get; set; }

        /// <summary>
        /// Nullable, unlike the other line values, so a missing STAWKA_VAT can be kept apart from a
        /// written 0.
        /// </summary>
        [XmlIgnore]
        public decimal? STAWKA_VATField => Funkcje.PobierzDecimal(STAWKA_VAT);

        [XmlElement(ElementName = "ILOSC")]
        public string ILOSC { get; set; }

        [XmlIgnore]
        public decimal ILOSCField => Funkcje.PobierzDecimal_NotNull(ILOSC);
    }
}
