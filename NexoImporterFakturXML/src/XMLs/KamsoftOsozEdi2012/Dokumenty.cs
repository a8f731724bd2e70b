/*
 * Describes an EDI document set for XmlSerializer, readable either from a Dokumenty root or from a
 * Stylesheet root that wraps the same Dokumenty. Contractors and products are each listed once,
 * and every Faktura's header and lines point at them by ID text. A converter therefore
 * deserializes the whole set first and then resolves those IDs against Kontrahenci and Towary.
 * Numeric and ID values are kept as the raw text from the file. Paired [XmlIgnore] properties pass
 * that text to Funkcje.PobierzInt or Funkcje.PobierzDecimal on every read, and nothing parsed is
 * ever stored back.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using zenrilor.PreEncjeERP;

namespace NexoImporterFakturXML.XMLs.KamsoftOsozEdi2012
{
    /// <summary>
    /// The same document set wrapped in a Stylesheet root.
    /// </summary>
    [XmlRoot(ElementName = "Stylesheet")]
    public class Stylesheet
    {
        /// <summary>
        /// Null when the Stylesheet root has no Dokumenty child; deserialization raises no error
        /// for that.
        /// </summary>
        [XmlElement(ElementName = "Dokumenty")]
        public Dokumenty Dokumenty { get; set; }
    }

    /// <summary>
    /// Invoices refer by ID to the contractors and products listed once for the whole file.
    /// </summary>
    [XmlRoot(ElementName = "Dokumenty")]
    public class Dokumenty
    {
        [XmlElement(ElementName = "Kontrahenci")]
        public Kontrahenci Kontrahenci { get; set; }

        [XmlElement(ElementName = "Towary")]
        public Towary Towary { get; set; }

        [XmlElement(ElementName = "Faktury")]
        public Faktury Faktury { get; set; }
    }

    [XmlRoot(ElementName = "Kontrahenci")]
    public class Kontrahenci
    {
        /// <summary>
        /// Every Kontrahent element under Kontrahenci, in file order. Duplicate Idknt values stay
        /// as separate entries, so a lookup by ID can find more than one.
        /// </summary>
        [XmlElement(ElementName = "Kontrahent")]
        public List<Kontrahent> Kontrahent { get; set; }
    }

    [XmlRoot(ElementName = "Kontrahent")]
    public class Kontrahent
    {
        [XmlElement(ElementName = "Idknt")]
        public string Idknt { get; set; }

        /// <summary>
        /// Computed from Idknt on each read, with the same int? type as
        /// Naglowek.IdkntsprzedawcyField and IdkntnabywcyField so the two can be matched directly.
        /// Under == two nulls compare equal, so a header without a parsable ID would match a
        /// contractor without one.
        /// </summary>
        [XmlIgnore]
        public int? IdkntField => Funkcje.PobierzInt(Idknt);

        [XmlElement(ElementName = "Nazwa")]
        public string Nazwa { get; set; }

        [XmlElement(ElementName = "Nip")]
        public string Nip { get; set; }

        [XmlElement(ElementName = "Ulica")]
        public string Ulica { get; set; }

        /// <summary>
        /// Ulica, Nrdomu and Nrlokalu stay separate elements, so a single address line has to be
        /// assembled from all three.
        /// </summary>
        [XmlElement(ElementName = "Nrdomu")]
        public string Nrdomu { get; set; }

        [XmlElement(ElementName = "Nrlokalu")]
        public string Nrlokalu { get; set; }

        [XmlElement(ElementName = "Kodpocztowy")]
        public string Kodpocztowy { get; set; }

        [XmlElement(ElementName = "Miejscowosc")]
        public string Miejscowosc { get; set; }

        [XmlElement(ElementName = "Kraj")]
        public string Kraj { get; set; }

        [XmlElement(ElementName = "Email")]
        public string Email { get; set; }

        [XmlElement(ElementName = "Telefon")]
        public string Telefon { get; set; }
    }

    [XmlRoot(ElementName = "Towary")]
    public class Towary
    {
        [XmlElement(ElementName = "Towar")]
        public List<Towar> Towar { get; set; }
    }

    [XmlRoot(ElementName = "Towar")]
    public class Towar
    {
        [XmlElement(ElementName = "Idtowaru")]
        public string Idtowaru { get; set; }

        /// <summary>
        /// Computed from Idtowaru on each read, with the same int? type as Pozycja.IdtowaruField,
        /// which is what ties a line to its product.
        /// </summary>
        [XmlIgnore]
        public int? IdtowaruField => Funkcje.PobierzInt(Idtowaru);

        [XmlElement(ElementName = "Nazwa")]
        public string Nazwa { get; set; }

        [XmlElement(ElementName = "Pkwiu")]
        public string Pkwiu { get; set; }

        [XmlElement(ElementName = "Kodcn")]
        public string Kodcn { get; set; }

        [XmlElement(ElementName = "Podmiotodpowiedzialnynazwa")]
        public string Podmiotodpowiedzialnynazwa { get; set; }

        [XmlElement(ElementName = "Opakowanie")]
        public string Opakowanie { get; set; }
    }

    [XmlRoot(ElementName = "Faktury")]
    public class Faktury
    {
        /// <summary>
        /// An array, so a file without Faktura leaves it null and the converter rejects it
        /// (a List is always created); the converter reads Faktura below.
        /// </summary>
        [XmlElement(ElementName = "Faktura")]
        public Faktura[] FakturaTablica { get; set; }

        /// <summary>
        /// Builds a new list from the array on every read, so adding to or removing from the
        /// returned list leaves FakturaTablica unchanged. It is null when the array is null.
        /// </summary>
        [XmlIgnore]
        public List<Faktura> Faktura => FakturaTablica?.ToList();
    }

    [XmlRoot(ElementName = "Faktura")]
    public class Faktura
    {
        [XmlElement(ElementName = "Naglowek")]
        public Naglowek Naglowek { get; set; }

        /// <summary>
        /// Null when a Faktura has no Pozycje element, which is not the same as a Pozycje whose
        /// list is empty.
        /// </summary>
        [XmlElement(ElementName = "Pozycje")]
        public Pozycje Pozycje { get; set; }
    }

    /// <summary>
    /// Dates stay text. Amounts and contractor IDs are read as text; each ...Field gives the
    /// parsed value, or null when the text is missing or unparsable.
    /// </summary>
    [XmlRoot(ElementName = "Naglowek")]
    public class Naglowek
    {
        [XmlElement(ElementName = "Nrfaktury")]
        public string Nrfaktury { get; set; }

        /// <summary>
        /// The issue date, sale date and payment term are passed on as text with no parsing here,
        /// so their format is whatever the file holds.
        /// </summary>
        [XmlElement(ElementName = "Datawystawienia")]
        public string Datawystawienia { get; set; }

        [XmlElement(ElementName = "Datasprzedazy")]
        public string Datasprzedazy { get; set; }

        [XmlElement(ElementName = "Terminplatnosci")]
        public string Terminplatnosci { get; set; }

        [XmlElement(ElementName = "Idkntsprzedawcy")]
        public string Idkntsprzedawcy { get; set; }

        [XmlIgnore]
        public int? IdkntsprzedawcyField => Funkcje.PobierzInt(Idkntsprzedawcy);

        [XmlElement(ElementName = "Idkntnabywcy")]
        public string Idkntnabywcy { get; set; }

        [XmlIgnore]
        public int? IdkntnabywcyField => Funkcje.PobierzInt(Idkntnabywcy);

        /// <summary>
        /// The header net and gross totals keep their text next to the decimal? views, so a missing
        /// total (null) can be told apart from a real zero.
        /// </summary>
        [XmlElement(ElementName = "Wartoscnetto")]
        public string Wartoscnetto { get; set; }

        [XmlIgnore]
        public decimal? WartoscnettoField => Funkcje.PobierzDecimal(Wartoscnetto);

        [XmlElement(ElementName = "Wartoscbrutto")]
        public string Wartoscbrutto { get; set; }

        [XmlIgnore]
        public decimal? WartoscbruttoField => Funkcje.PobierzDecimal(Wartoscbrutto);
    }

    [XmlRoot(ElementName = "Pozycje")]
    public class Pozycje
    {
        [XmlElement(ElementName = "Pozycja")]
        public List<Pozycja> Pozycja { get; set; }
    }

    [XmlRoot(ElementName = "Pozycja")]
    public class Pozycja
    {
        /// <summary>
        /// Links this line to a Towar by its Idtowaru. Kodkreskowy and Seria are carried on each
        /// line rather than on the product.
        /// </summary>
        [XmlElement(ElementName = "Idtowaru")]
        public string Idtowaru { get; set; }

        [XmlIgnore]
        public int? IdtowaruField => Funkcje.PobierzInt(Idtowaru);

        [XmlElement(ElementName = "Kodkreskowy")]
        public string Kodkreskowy { get; set; }

        [XmlElement(ElementName = "Seria")]
        public string Seria { get; set; }

        [XmlElement(ElementName = "Jednostkamiary")]
        public string Jednostkamiary { get; set; }

        [XmlElement(ElementName = "Ilosc")]
        public string Ilosc { get; set; }

        [XmlIgnore]
        public decimal? IloscField => Funkcje.PobierzDecimal(Ilosc);

        [XmlElement(ElementName = "Cenanetto")]
        public string Cenanetto { get; set; }

        [XmlIgnore]
        public decimal? CenanettoField => Funkcje.PobierzDecimal(Cenanetto);

        /// <summary>
        /// Cenanetto and Cenanettobu are two separate prices from the file. Each has its own
        /// decimal? view, and neither is derived from the other here.
        /// </summary>
        [XmlElement(ElementName = "Cenanettobu")]
        public string Cenanettobu { get; set; }

        [XmlIgnore]
        public decimal? CenanettobuField => Funkcje.PobierzDecimal(Cenanettobu);

        [XmlElement(ElementName = "Stawkavat")]
        public string Stawkavat { get; set; }

        [XmlIgnore]
        public decimal? StawkavatField => Funkcje.PobierzDecimal(Stawkavat);

        [XmlElement(ElementName = "Wartoscnetto")]
        public string Wartoscnetto { get; set; }

        [XmlIgnore]
        public decimal? WartoscnettoField => Funkcje.PobierzDecimal(Wartoscnetto);

        [XmlElement(ElementName = "Wartoscbrutto")]
        public string Wartoscbrutto { get; set; }

        /// <summary>
        /// Line totals are taken as given: nothing here checks that WartoscnettoField equals
        /// IloscField times CenanettoField.
        /// </summary>
        [XmlIgnore]
        public decimal? WartoscbruttoField => Funkcje.PobierzDecimal(Wartoscbrutto);
    }
}
