/*
 * Maps an invoice XML onto GreenMail24 and its nested types for XmlSerializer, with element names
 * taken from the property names. The header, total, seller and positions are read straight into
 * typed properties, so a date or number the serializer cannot parse fails the whole load.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace NexoImporterFakturXML.XMLs
{
    /// <summary>
    /// Element names carry Polish diacritics. Dates and amounts are typed, so they must be written
    /// in XML form (2024-03-01, 12.50); WartośćBrutto stays text for the VAT calculation.
    /// </summary>
    [XmlRoot(ElementName = "GreenMail24")]
    public class GreenMail24
    {
        public string Id { get; set; }
        public string NumerDokumentu { get; set; }
        /// <summary>
        /// This date is nullable, so an absent payment date leaves null. The two dates below are
        /// not nullable, and an absent one stays DateTime.MinValue.
        /// </summary>
        public DateTime? DataPłatności { get; set; }
        public DateTime DataWystawienia { get; set; }
        public DateTime DataSprzedaży { get; set; }
        public Kwota KwotaRazem { get; set; }
        public Kontrahent Sprzedawca { get; set; }
        public ListaPozycji Pozycje { get; set; }

        public class Kwota
        {
            /// <summary>
            /// An absent Brutto element leaves 0.
            /// </summary>
            public decimal Brutto { get; set; }
        }

        public class Kontrahent
        {
            public string Nazwa { get; set; }
            public string Nip { get; set; }
            public string KodPocztowy { get; set; }
            public string Miejscowość { get; set; }
            public string Adres { get; set; }
        }

        public class ListaPozycji
        {
            /// <summary>
            /// The repeated PozycjeDokumentu elements sit directly inside Pozycje.
            /// </summary>
            [XmlElement(ElementName = "PozycjeDokumentu")]
            public List<Pozycja> PozycjeDokumentu { get; set; }
        }

        public class Pozycja
        {
            public string Materiał { get; set; }
            public string NazwaMateriału { get; set; }
            public string EAN { get; set; }
            public string JednostkaSprzedaży { get; set; }
            public decimal CenaNetto { get; set; }
            public decimal WartośćNetto { get; set; }
            public string WartośćBrutto { get; set; }
            public decimal Ilość { get; set; }
        }
    }
}
