/*
 * Maps a single-invoice XML made of a header with number, dates and seller, a Pozycje list of
 * lines, and a Razem block with net and gross totals. Dates and amounts arrive as text, and
 * [XmlIgnore] properties convert them on every read. Dates go through DateTime.TryParse, and
 * amounts go through decimal.TryParse after each dot is turned into a comma, both under the
 * current culture. Failed conversions never throw: dates fall back to null and amounts to 0.
 * Through the ...Field properties alone, a zero amount therefore cannot be told from a missing
 * one.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace NexoImporterFakturXML.XMLs.Mistral
{
    [XmlRoot(ElementName = "Faktura")]
    public class Faktura
    {
        [XmlElement(ElementName = "Naglowek")]
        public Naglowek Naglowek { get; set; }

        [XmlElement(ElementName = "Pozycje")]
        public Pozycje Pozycje { get; set; }

        [XmlElement(ElementName = "Razem")]
        public Razem Razem { get; set; }
    }

    /// <summary>
    /// Dates are kept as text; each ...Field reads its text and gives null when it is empty or
    /// unreadable.
    /// </summary>
    [XmlRoot(ElementName = "Naglowek")]
    public class Naglowek
    {
        [XmlElement(ElementName = "Numer")]
        public string Numer { get; set; }

        [XmlElement(ElementName = "Data")]
        public string Data { get; set; }

        [XmlIgnore]
        public DateTime? DataField => DateTime.TryParse(Data, out DateTime wynik) ? wynik : (DateTime?)null;

        [XmlElement(ElementName = "Termin_platnosci")]
        public string Termin_platnosci { get; set; }

        [XmlIgnore]
        public DateTime? Termin_platnosciField => DateTime.TryParse(Termin_platnosci, out DateTime wynik) ? wynik : (DateTime?)null;

        /// <summary>
        /// The seller sits inside the header. The class binds no buyer element, so only seller data
        /// is read from this format.
        /// </summary>
        [XmlElement(ElementName = "Sprzedawca")]
        public Sprzedawca Sprzedawca { get; set; }
    }

    [XmlRoot(ElementName = "Sprzedawca")]
    public class Sprzedawca
    {
        [XmlElement(ElementName = "Nazwa")]
        public string Nazwa { get; set; }

        [XmlElement(ElementName = "NIP")]
        public string NIP { get; set; }

        [XmlElement(ElementName = "Adres")]
        public string Adres { get; set; }

        [XmlElement(ElementName = "Kod")]
        public string Kod { get; set; }

        [XmlElement(ElementName = "Miejscowosc")]
        public string Miejscowosc { get; set; }
    }

    /// <summary>
    /// The name may run on into NazwaCD; both are joined. Amounts are kept as text; each ...Field
    /// reads its text with a dot or comma separator and gives 0 when it is empty or unreadable.
    /// </summary>
    [XmlRoot(ElementName = "Pozycja")]
    public class Pozycja
    {
        [XmlElement(ElementName = "Indeks")]
        public string Indeks { get; set; }

        [XmlElement(ElementName = "EAN")]
        public string EAN { get; set; }

        [XmlElement(ElementName = "Nazwa")]
        public string Nazwa { get; set; }

        [XmlElement(ElementName = "NazwaCD")]
        public string NazwaCD { get; set; }

        [XmlElement(ElementName = "Jednostka")]
        public string Jednostka { get; set; }

        [XmlElement(ElementName = "Ilosc")]
        public string Ilosc { get; set; }

        /// <summary>
        /// Example: Ilosc "2.5" becomes "2,5" and parses as 2.5 under a comma-decimal culture. A
        /// null Ilosc stays null through ?., TryParse returns false, and the result is 0.
        /// </summary>
        [XmlIgnore]
        public decimal IloscField => decimal.TryParse(Ilosc?.Replace(".", ","), out decimal wynik) ? wynik : 0;

        [XmlElement(ElementName = "Cena_netto_przed_rabatem")]
        public string Cena_netto_przed_rabatem { get; set; }

        /// <summary>
        /// The price before discount and Cena_netto are separate values. The discount itself is not
        /// stored; it shows only as the difference between them.
        /// </summary>
        [XmlIgnore]
        public decimal Cena_netto_przed_rabatemField => decimal.TryParse(Cena_netto_przed_rabatem?.Replace(".", ","), out decimal wynik) ? wynik : 0;

        [XmlElement(ElementName = "Cena_netto")]
        public string Cena_netto { get; set; }

        [XmlIgnore]
        public decimal Cena_nettoField => decimal.TryParse(Cena_netto?.Replace(".", ","), out decimal wynik) ? wynik : 0;

        /// <summary>
        /// KodVat is left as text; its mapping to a rate is not made in this class.
        /// </summary>
        [XmlElement(ElementName = "KodVat")]
        public string KodVat { get; set; }
    }

    [XmlRoot(ElementName = "Pozycje")]
    public class Pozycje
    {
        [XmlElement(ElementName = "Pozycja")]
        public List<Pozycja> Pozycja { get; set; }
    }

    [XmlRoot(ElementName = "Razem")]
    public class Razem
    {
        [XmlElement(ElementName = "Wartosc_netto")]
        public string Wartosc_netto { get; set; }

        /// <summary>
        /// Razem totals are taken as given; nothing here checks them against the sum of the line
        /// amounts.
        /// </summary>
        [XmlIgnore]
        public decimal Wartosc_nettoField => decimal.TryParse(Wartosc_netto?.Replace(".", ","), out decimal wynik) ? wynik : 0;

        [XmlElement(ElementName = "Wartosc_brutto")]
        public string Wartosc_brutto { get; set; }

        [XmlIgnore]
        public decimal Wartosc_bruttoField => decimal.TryParse(Wartosc_brutto?.Replace(".", ","), out decimal wynik) ? wynik : 0;
    }
}
