/*
 * Maps a FormatXML file holding one or more DokumentHandlowy documents onto classes for
 * XmlSerializer. Each document has Waluta, Wystawca, Odbiorca and PozycjaDokumentu lines. The
 * serializer fills the root array, and DokumentHandlowy exposes it as a list for the reader. Line
 * amounts stay text, and their ...Field properties call Funkcje.PobierzDecimal on each read. The
 * texts of the goods sit one level deeper, in Nazwa and JednostkaMiary.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using zenrilor.PreEncjeERP;

namespace NexoImporterFakturXML.XMLs.SymfoniaEFaktura
{
    /// <summary>
    /// Every DokumentHandlowy of the file is kept, in file order.
    /// </summary>
    [XmlRoot(ElementName = "FormatXML")]
    public class FormatXML
    {
        /// <summary>
        /// An array, so a file without DokumentHandlowy leaves it null and the converter rejects it
        /// (a List is always created); the converter reads DokumentHandlowy below.
        /// </summary>
        [XmlElement(ElementName = "DokumentHandlowy")]
        public DokumentHandlowy[] DokumentHandlowyTablica { get; set; }

        [XmlIgnore]
        public List<DokumentHandlowy> DokumentHandlowy => DokumentHandlowyTablica?.ToList();
    }

    /// <summary>
    /// Dates stay text; they go to the EDocument as written.
    /// </summary>
    [XmlRoot(ElementName = "DokumentHandlowy")]
    public class DokumentHandlowy
    {
        /// <summary>
        /// Kept as text for every DokumentHandlowy, so documents of any Typ load; choosing among
        /// them is left to the reader.
        /// </summary>
        [XmlElement(ElementName = "Typ")]
        public string Typ { get; set; }

        [XmlElement(ElementName = "NumerDokumentu")]
        public string NumerDokumentu { get; set; }

        [XmlElement(ElementName = "DataWystawienia")]
        public string DataWystawienia { get; set; }

        [XmlElement(ElementName = "DataSprzedazy")]
        public string DataSprzedazy { get; set; }

        [XmlElement(ElementName = "DataPlatnosci")]
        public string DataPlatnosci { get; set; }

        /// <summary>
        /// Waluta is an element with Kod inside, not a plain text value; if missing, it leaves
        /// null.
        /// </summary>
        [XmlElement(ElementName = "Waluta")]
        public Waluta Waluta { get; set; }

        [XmlElement(ElementName = "Wystawca")]
        public Podmiot Wystawca { get; set; }

        [XmlElement(ElementName = "Odbiorca")]
        public Podmiot Odbiorca { get; set; }

        /// <summary>
        /// PozycjaDokumentu elements sit directly under DokumentHandlowy, one entry each in file
        /// order.
        /// </summary>
        [XmlElement(ElementName = "PozycjaDokumentu")]
        public List<PozycjaDokumentu> PozycjaDokumentu { get; set; }
    }

    [XmlRoot(ElementName = "Waluta")]
    public class Waluta
    {
        [XmlElement(ElementName = "Kod")]
        public string Kod { get; set; }
    }

    /// <summary>
    /// Wystawca and Odbiorca share this shape.
    /// </summary>
    public class Podmiot
    {
        [XmlElement(ElementName = "Nazwa")]
        public string Nazwa { get; set; }

        [XmlElement(ElementName = "NIP")]
        public string NIP { get; set; }

        /// <summary>
        /// Ulica, NumerDomu and NumerLokalu are separate elements, each null when absent and an
        /// empty string when written empty.
        /// </summary>
        [XmlElement(ElementName = "Ulica")]
        public string Ulica { get; set; }

        [XmlElement(ElementName = "NumerDomu")]
        public string NumerDomu { get; set; }

        [XmlElement(ElementName = "NumerLokalu")]
        public string NumerLokalu { get; set; }

        [XmlElement(ElementName = "KodPocztowy")]
        public string KodPocztowy { get; set; }

        [XmlElement(ElementName = "Miejscowosc")]
        public string Miejscowosc { get; set; }

        [XmlElement(ElementName = "Kraj")]
        public string Kraj { get; set; }

        [XmlElement(ElementName = "Email")]
        public string Email { get; set; }

        [XmlElement(ElementName = "Telefon1")]
        public string Telefon1 { get; set; }
    }

    /// <summary>
    /// Amounts are read as text; each ...Field gives the parsed value, or null when the text is
    /// missing or unparsable.
    /// </summary>
    [XmlRoot(ElementName = "PozycjaDokumentu")]
    public class PozycjaDokumentu
    {
        [XmlElement(ElementName = "Towar")]
        public Towar Towar { get; set; }

        [XmlElement(ElementName = "Ilosc")]
        public string Ilosc { get; set; }

        /// <summary>
        /// Computed from the current Ilosc text on every read, so setting Ilosc changes it; nothing
        /// is cached.
        /// </summary>
        [XmlIgnore]
        public decimal? IloscField => Funkcje.PobierzDecimal(Ilosc);

        [XmlElement(ElementName = "Cena")]
        public string Cena { get; set; }

        [XmlIgnore]
        public decimal? CenaField => Funkcje.PobierzDecimal(Cena);

        [XmlElement(ElementName = "Wartosc")]
        public string Wartosc { get; set; }

        [XmlIgnore]
        public decimal? WartoscField => Funkcje.PobierzDecimal(Wartosc);

        [XmlElement(ElementName = "WartoscVAT")]
        public string WartoscVAT { get; set; }

        [XmlIgnore]
        public decimal? WartoscVATField => Funkcje.PobierzDecimal(WartoscVAT);
    }

    [XmlRoot(ElementName = "Towar")]
    public class Towar
    {
        [XmlElement(ElementName = "Kod")]
        public string Kod { get; set; }

        /// <summary>
        /// The text is nested as Nazwa/Opis. A missing Nazwa leaves this property null, so Opis
        /// cannot be read through it.
        /// </summary>
        [XmlElement(ElementName = "Nazwa")]
        public Nazwa Nazwa { get; set; }

        [XmlElement(ElementName = "KodPaskowy")]
        public string KodPaskowy { get; set; }

        /// <summary>
        /// Kept as text with no Field, so no conversion is done for it here.
        /// </summary>
        [XmlElement(ElementName = "StawkaVAT")]
        public string StawkaVAT { get; set; }

        [XmlElement(ElementName = "PKWiU")]
        public string PKWiU { get; set; }

        [XmlElement(ElementName = "CN")]
        public string CN { get; set; }

        /// <summary>
        /// The text is nested as JednostkaMiary/Ewidencyjna, with the same null rule as Nazwa.
        /// </summary>
        [XmlElement(ElementName = "JednostkaMiary")]
        public JednostkaMiary JednostkaMiary { get; set; }
    }

    [XmlRoot(ElementName = "Nazwa")]
    public class Nazwa
    {
        [XmlElement(ElementName = "Opis")]
        public string Opis { get; set; }
    }

    [XmlRoot(ElementName = "JednostkaMiary")]
    public class JednostkaMiary
    {
        [XmlElement(ElementName = "Ewidencyjna")]
        public string Ewidencyjna { get; set; }
    }
}
