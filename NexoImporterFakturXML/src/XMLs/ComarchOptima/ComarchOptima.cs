using System.Collections.Generic;
using System.Xml.Serialization;

namespace NexoImporterFakturXML.XMLs
{
    /// <summary>
    /// Declared directly in XMLs, as the converter names it, so the child classes are nested here
    /// under names that differ from the element names. Every value is kept as text and parsed by
    /// the converter, so empty elements do not fail the load.
    /// </summary>
    [XmlRoot(ElementName = "ComarchOptima")]
    public class ComarchOptima
    {
        [XmlElement(ElementName = "DOKUMENT")]
        public Dokument DOKUMENT { get; set; }

        public class Dokument
        {
            [XmlElement(ElementName = "NAGLOWEK")]
            public Naglowek NAGLOWEK { get; set; }

            [XmlElement(ElementName = "PLATNOSCI")]
            public Platnosci PLATNOSCI { get; set; }

            [XmlElement(ElementName = "POZYCJE")]
            public Pozycje POZYCJE { get; set; }
        }

        public class Naglowek
        {
            [XmlElement(ElementName = "NUMER_PELNY")]
            public string NUMER_PELNY { get; set; }

            [XmlElement(ElementName = "DATA_WYSTAWIENIA")]
            public string DATA_WYSTAWIENIA { get; set; }

            [XmlElement(ElementName = "DATA_OPERACJI")]
            public string DATA_OPERACJI { get; set; }

            [XmlElement(ElementName = "KWOTY")]
            public Kwoty KWOTY { get; set; }

            [XmlElement(ElementName = "SPRZEDAWCA")]
            public Kontrahent SPRZEDAWCA { get; set; }

            [XmlElement(ElementName = "ODBIORCA")]
            public Kontrahent ODBIORCA { get; set; }

            [XmlElement(ElementName = "PLATNIK")]
            public Kontrahent PLATNIK { get; set; }
        }

        public class Kwoty
        {
            [XmlElement(ElementName = "RAZEM_BRUTTO")]
            public string RAZEM_BRUTTO { get; set; }
        }

        /// <summary>
        /// Seller, recipient and payer share this shape.
        /// </summary>
        public class Kontrahent
        {
            [XmlElement(ElementName = "NAZWA")]
            public string NAZWA { get; set; }

            [XmlElement(ElementName = "NIP")]
            public string NIP { get; set; }

            [XmlElement(ElementName = "ADRES")]
            public Adres ADRES { get; set; }
        }

        public class Adres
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

        public class Platnosci
        {
            [XmlElement(ElementName = "PLATNOSC")]
            public Platnosc PLATNOSC { get; set; }
        }

        public class Platnosc
        {
            [XmlElement(ElementName = "TERMIN")]
            public string TERMIN { get; set; }
        }

        public class Pozycje
        {
            [XmlElement(ElementName = "POZYCJA")]
            public List<POZYCJA> POZYCJA { get; set; }
        }
    }

    /// <summary>
    /// A line of the ComarchOptima layout, declared directly in XMLs because the converter names it
    /// by its simple name.
    /// </summary>
    [XmlRoot(ElementName = "POZYCJA")]
    public class POZYCJA
    {
        [XmlElement(ElementName = "TOWAR")]
        public Towar TOWAR { get; set; }

        [XmlElement(ElementName = "JM")]
        public string JM { get; set; }

        [XmlElement(ElementName = "CENY")]
        public Ceny CENY { get; set; }

        [XmlElement(ElementName = "STAWKA_VAT")]
        public StawkaVat STAWKA_VAT { get; set; }

        [XmlElement(ElementName = "ILOSC")]
        public string ILOSC { get; set; }

        [XmlElement(ElementName = "WARTOSC_NETTO")]
        public string WARTOSC_NETTO { get; set; }

        [XmlElement(ElementName = "WARTOSC_BRUTTO")]
        public string WARTOSC_BRUTTO { get; set; }

        public class Towar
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

        /// <summary>
        /// The discounted PLN price goes to the product card; the initial document-currency price
        /// is the line price.
        /// </summary>
        public class Ceny
        {
            [XmlElement(ElementName = "PO_RABACIE_PLN")]
            public string PO_RABACIE_PLN { get; set; }

            [XmlElement(ElementName = "POCZATKOWA_WAL_DOKUMENTU")]
            public string POCZATKOWA_WAL_DOKUMENTU { get; set; }
        }

        public class StawkaVat
        {
            [XmlElement(ElementName = "STAWKA")]
            public string STAWKA { get; set; }
        }
    }
}
