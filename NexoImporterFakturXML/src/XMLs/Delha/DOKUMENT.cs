/*
 * Maps a DOKUMENT with a header (number, date, net value, supplier NIP) and a list of POZYCJA
 * lines. It mixes both parsing styles. Prices, discount, date and net value are typed and
 * converted by XmlSerializer, so their bad text fails the load. The VAT rate is kept as text and
 * parsed on each read through Funkcje.PobierzDecimal, and the quantity stays raw text.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using zenrilor.PreEncjeERP;

namespace NexoImporterFakturXML.XMLs.Delha
{
    [XmlRoot(ElementName = "POZYCJA")]
    public class POZYCJA
    {
        [XmlElement(ElementName = "KOD_KRESKOWY")]
        public string KOD_KRESKOWY { get; set; }
        [XmlElement(ElementName = "NAZWA")]
        public string NAZWA { get; set; }

        /// <summary>
        /// The typed fields are parsed by XmlSerializer with a dot separator. CENA_NET reads as 0
        /// when missing, the nullable ones as null.
        /// </summary>
        [XmlElement(ElementName = "CENA_NET")]
        public decimal CENA_NET { get; set; }
        [XmlElement(ElementName = "CENA_NETT")]
        public decimal? CENA_NETTField { get; set; }
        [XmlElement(ElementName = "PROC_VAT")]
        public string PROC_VAT { get; set; }

        /// <summary>
        /// The rate is recomputed from PROC_VAT on every read, so unusual rate text cannot break
        /// the load; what comes out is whatever PobierzDecimal yields.
        /// </summary>
        [XmlIgnore]
        public decimal? PROC_VATField => Funkcje.PobierzDecimal(PROC_VAT);

        [XmlElement(ElementName = "PROC_RABAT")]
        public decimal? PROC_RABATField { get; set; }
        /// <summary>
        /// ILOSC has no parsed companion, so the quantity reaches the converter exactly as written.
        /// </summary>
        [XmlElement(ElementName = "ILOSC")]
        public string ILOSC { get; set; }
    }

    [XmlRoot(ElementName = "POZYCJE")]
    public class POZYCJE
    {
        [XmlElement(ElementName = "POZYCJA")]
        public List<POZYCJA> POZYCJA { get; set; }
    }

    [XmlRoot(ElementName = "NAGLOWEK")]
    public class NAGLOWEK
    {
        [XmlElement(ElementName = "NR_DOKUMENTU")]
        public string NR_DOKUMENTU { get; set; }

        /// <summary>
        /// An XML date (yyyy-MM-dd); a missing element reads as null.
        /// </summary>
        [XmlElement(ElementName = "DATA_DOKUMENTU")]
        public DateTime? DATA_DOKUMENTUField { get; set; }
        /// <summary>
        /// An absent WART_NET gives null, but an empty WART_NET element fails the load, as with
        /// every typed field here.
        /// </summary>
        [XmlElement(ElementName = "WART_NET")]
        public decimal? WART_NETField { get; set; }
        [XmlElement(ElementName = "NIP_DOSTAWCY")]
        public string NIP_DOSTAWCY { get; set; }
    }

    [XmlRoot(ElementName = "DOKUMENT")]
    public class DOKUMENT
    {
        [XmlElement(ElementName = "NAGLOWEK")]
        public NAGLOWEK NAGLOWEK { get; set; }
        [XmlElement(ElementName = "POZYCJE")]
        public POZYCJE POZYCJE { get; set; }
    }
}
