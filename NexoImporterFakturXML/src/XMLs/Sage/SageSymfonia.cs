using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace NexoImporterFakturXML.XMLs.Sage
{
    /// <summary>
    /// A single DokumentHandlowy is mapped, so only the first document of the file is read.
    /// </summary>
    [XmlRoot(ElementName = "SageSymfonia")]
    public class SageSymfonia
    {
        [XmlElement(ElementName = "DokumentHandlowy")]
        public DokumentHandlowy DokumentHandlowy { get; set; }
    }

    /// <summary>
    /// Dates and amounts are parsed by XmlSerializer (XML dates, dot separator), so empty text
    /// fails the whole load.
    /// </summary>
    [XmlRoot(ElementName = "DokumentHandlowy")]
    public class DokumentHandlowy
    {
        [XmlElement(ElementName = "NumerDokumentu")]
        public string NumerDokumentu { get; set; }

        [XmlElement(ElementName = "DataWystawienia")]
        public DateTime DataWystawienia { get; set; }

        [XmlElement(ElementName = "DataSprzedazy")]
        public DateTime DataSprzedazy { get; set; }

        [XmlElement(ElementName = "DataPlatnosci")]
        public DateTime DataPlatnosci { get; set; }

        [XmlElement(ElementName = "Wystawca")]
        public Wystawca Wystawca { get; set; }

        [XmlElement(ElementName = "PozycjaDokumentu")]
        public List<PozycjaDokumentu> PozycjaDokumentu { get; set; }

        [XmlElement(ElementName = "Stopka")]
        public Stopka Stopka { get; set; }
    }

    /// <summary>
    /// The issuer, that is the seller. Street, house number and flat number are separate.
    /// </summary>
    [XmlRoot(ElementName = "Wystawca")]
    public class Wystawca
    {
        [XmlElement(ElementName = "Nazwa")]
        public string Nazwa { get; set; }

        [XmlElement(ElementName = "NIP")]
        public string NIP { get; set; }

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
    }

    /// <summary>
    /// The net price of a line; the rate is text such as "23".
    /// </summary>
    [XmlRoot(ElementName = "PozycjaDokumentu")]
    public class PozycjaDokumentu
    {
        [XmlElement(ElementName = "Towar")]
        public Towar Towar { get; set; }

        [XmlElement(ElementName = "Ilosc")]
        public decimal Ilosc { get; set; }

        [XmlElement(ElementName = "Cena")]
        public decimal Cena { get; set; }

        [XmlElement(ElementName = "StawkaVAT")]
        public string StawkaVAT { get; set; }
    }

    [XmlRoot(ElementName = "Towar")]
    public class Towar
    {
        [XmlElement(ElementName = "Kod")]
        public string Kod { get; set; }

        [XmlElement(ElementName = "KodPaskowy")]
        public string KodPaskowy { get; set; }

        [XmlElement(ElementName = "Nazwa")]
        public Nazwa Nazwa { get; set; }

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

    /// <summary>
    /// A single KwotaVAT is mapped, so the totals of the first rate only are read.
    /// </summary>
    [XmlRoot(ElementName = "Stopka")]
    public class Stopka
    {
        [XmlElement(ElementName = "KwotaVAT")]
        public KwotaVAT KwotaVAT { get; set; }
    }

    [XmlRoot(ElementName = "KwotaVAT")]
    public class KwotaVAT
    {
        [XmlElement(ElementName = "Netto")]
        public decimal Netto { get; set; }

        [XmlElement(ElementName = "VAT")]
        public decimal VAT { get; set; }
    }
}
