/*
 * Maps an invoice XML onto nested types for XmlSerializer: a single Nag header and repeated Poz
 * lines sit directly under the root, with element names taken from the property names. Every value
 * is a string, so number formats never fail the load.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace NexoImporterFakturXML.XMLs
{
    /// <summary>
    /// Every field is kept as text; dates and amounts are parsed by the converter. Each Poz
    /// element under the root is one line.
    /// </summary>
    [XmlRoot(ElementName = "InterCars")]
    public class InterCars
    {
        public Naglowek Nag { get; set; }

        /// <summary>
        /// XmlElement puts each Poz directly under the root with no wrapper. An element named
        /// Pozycja would not bind.
        /// </summary>
        [XmlElement(ElementName = "Poz")]
        public List<Pozycja> Poz { get; set; }

        public class Naglowek
        {
            public string Numer { get; set; }
            public string Dat_pl { get; set; }
            public string Dat_w { get; set; }
            public string War_b { get; set; }
            public string Wal_kod { get; set; }
            public string Sprzedawca_naz { get; set; }
            public string Sprzedawca_nip { get; set; }
        }

        public class Pozycja
        {
            public string Indeks { get; set; }
            public string Tow_kod { get; set; }
            public string Nazwa { get; set; }
            public string Opis { get; set; }
            /// <summary>
            /// Cendet and Cenadet are distinct elements, and both are kept as text.
            /// </summary>
            public string Cendet { get; set; }
            public string Cenadet { get; set; }
            public string Cena { get; set; }
            public string Ilosc { get; set; }
            public string Vat { get; set; }
            public string Kod_kre { get; set; }
            public string Cn { get; set; }
            public string Gtu { get; set; }
        }
    }
}
