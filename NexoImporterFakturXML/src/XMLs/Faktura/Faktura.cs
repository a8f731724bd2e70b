/*
 * Maps an invoice XML with Polish element names onto objects for XmlSerializer: Faktura holds a
 * header with the seller, a payment block and the list of lines. Dates and amounts are read as
 * strings. The XmlIgnore properties beside them convert through Funkcje each time they are read,
 * so a bad value shows up when it is used rather than failing the load. Consumers read the
 * ...Field properties for typed values and the raw strings for everything else.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using zenrilor.PreEncjeERP;

namespace NexoImporterFakturXML.XMLs.Faktura
{
    [XmlRoot(ElementName = "Faktura")]
    public class Faktura
    {
        [XmlElement(ElementName = "Naglowek")]
        public Naglowek Naglowek { get; set; }

        [XmlElement(ElementName = "Platnosci")]
        public Platnosci Platnosci { get; set; }

        [XmlElement(ElementName = "Pozycje")]
        public Pozycje Pozycje { get; set; }
    }

    /// <summary>
    /// Dates and amounts are read as text; each ...Field gives the parsed value, or null when the
    /// text is missing or unparsable.
    /// </summary>
    [XmlRoot(ElementName = "Naglowek")]
    public class Naglowek
    {
        [XmlElement(ElementName = "Numer")]
        public string Numer { get; set; }

        [XmlElement(ElementName = "Data_w")]
        public string Data_w { get; set; }

        /// <summary>
        /// This getter stores no value: every read calls Funkcje.PobierzDate again, so it always
        /// follows the current Data_w text.
        /// </summary>
        [XmlIgnore]
        public DateTime? Data_wField => Funkcje.PobierzDate(Data_w);

        [XmlElement(ElementName = "Data_s")]
        public string Data_s { get; set; }

        [XmlIgnore]
        public DateTime? Data_sField => Funkcje.PobierzDate(Data_s);

        [XmlElement(ElementName = "Brutto")]
        public string Brutto { get; set; }

        [XmlIgnore]
        public decimal? BruttoField => Funkcje.PobierzDecimal(Brutto);

        [XmlElement(ElementName = "Sprzedawca")]
        public Sprzedawca Sprzedawca { get; set; }
    }

    /// <summary>
    /// Miejscowość holds the postal code and the city together, e.g. "00-001 Warszawa".
    /// </summary>
    [XmlRoot(ElementName = "Sprzedawca")]
    public class Sprzedawca
    {
        [XmlElement(ElementName = "Firma")]
        public string Firma { get; set; }

        [XmlElement(ElementName = "NIP")]
        public string NIP { get; set; }

        [XmlElement(ElementName = "Adres")]
        public string Adres { get; set; }

        /// <summary>
        /// The element name contains the letter ś and must match exactly, so a file that writes
        /// Miejscowosc leaves this property null.
        /// </summary>
        [XmlElement(ElementName = "Miejscowość")]
        public string Miejscowość { get; set; }
    }

    [XmlRoot(ElementName = "Platnosci")]
    public class Platnosci
    {
        /// <summary>
        /// A single Platnosc, not a list, carries the payment term.
        /// </summary>
        [XmlElement(ElementName = "Platnosc")]
        public Platnosc Platnosc { get; set; }
    }

    [XmlRoot(ElementName = "Platnosc")]
    public class Platnosc
    {
        [XmlElement(ElementName = "Termin")]
        public string Termin { get; set; }

        [XmlIgnore]
        public DateTime? TerminField => Funkcje.PobierzDate(Termin);
    }

    [XmlRoot(ElementName = "Pozycje")]
    public class Pozycje
    {
        /// <summary>
        /// Each Pozycja element directly under Pozycje becomes one list entry, in document order.
        /// </summary>
        [XmlElement(ElementName = "Pozycja")]
        public List<Pozycja> Pozycja { get; set; }
    }

    [XmlRoot(ElementName = "Pozycja")]
    public class Pozycja
    {
        [XmlElement(ElementName = "Kod")]
        public string Kod { get; set; }

        [XmlElement(ElementName = "EAN")]
        public string EAN { get; set; }

        [XmlElement(ElementName = "Nazwa")]
        public string Nazwa { get; set; }

        [XmlElement(ElementName = "Jm")]
        public string Jm { get; set; }

        [XmlElement(ElementName = "PKWiU")]
        public string PKWiU { get; set; }

        [XmlElement(ElementName = "Cena_jedn")]
        public string Cena_jedn { get; set; }

        /// <summary>
        /// Unit price, quantity and line value are parsed separately, and nothing here checks that
        /// Wartosc equals Cena_jedn times Ilosc.
        /// </summary>
        [XmlIgnore]
        public decimal? Cena_jednField => Funkcje.PobierzDecimal(Cena_jedn);

        /// <summary>
        /// The VAT rate stays text with no parsed companion, unlike the price, quantity and value.
        /// </summary>
        [XmlElement(ElementName = "St_VAT")]
        public string St_VAT { get; set; }

        [XmlElement(ElementName = "Ilosc")]
        public string Ilosc { get; set; }

        [XmlIgnore]
        public decimal? IloscField => Funkcje.PobierzDecimal(Ilosc);

        [XmlElement(ElementName = "Wartosc")]
        public string Wartosc { get; set; }

        [XmlIgnore]
        public decimal? WartoscField => Funkcje.PobierzDecimal(Wartosc);
    }
}
