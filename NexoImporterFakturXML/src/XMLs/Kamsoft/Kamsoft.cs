using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace NexoImporterFakturXML.XMLs.Kamsoft
{
    /// <summary>
    /// The invoice lines refer to products and the seller kept in separate lists of the same file.
    /// </summary>
    [XmlRoot(ElementName = "Kamsoft")]
    public class Kamsoft
    {
        [XmlElement(ElementName = "Faktury")]
        public Faktury Faktury { get; set; }

        [XmlElement(ElementName = "Kontrahenci")]
        public Kontrahenci Kontrahenci { get; set; }

        [XmlElement(ElementName = "Towary")]
        public Towary Towary { get; set; }
    }

    /// <summary>
    /// A single Faktura is mapped, so only the first invoice of the file is read.
    /// </summary>
    [XmlRoot(ElementName = "Faktury")]
    public class Faktury
    {
        [XmlElement(ElementName = "Faktura")]
        public Faktura Faktura { get; set; }
    }

    [XmlRoot(ElementName = "Faktura")]
    public class Faktura
    {
        [XmlElement(ElementName = "Naglowek")]
        public Naglowek Naglowek { get; set; }

        [XmlElement(ElementName = "Pozycje")]
        public Pozycje Pozycje { get; set; }
    }

    /// <summary>
    /// Dates and the total are parsed by XmlSerializer (XML dates, dot separator), so empty text
    /// fails the whole load; a missing due date stays null.
    /// </summary>
    [XmlRoot(ElementName = "Naglowek")]
    public class Naglowek
    {
        [XmlElement(ElementName = "Nrfaktury")]
        public string Nrfaktury { get; set; }

        [XmlElement(ElementName = "Datawystawienia")]
        public DateTime Datawystawienia { get; set; }

        [XmlElement(ElementName = "Datasprzedazy")]
        public DateTime Datasprzedazy { get; set; }

        [XmlElement(ElementName = "Terminplatnosci")]
        public DateTime? Terminplatnosci { get; set; }

        [XmlElement(ElementName = "Wartoscbrutto")]
        public decimal Wartoscbrutto { get; set; }
    }

    /// <summary>
    /// A line names its product by Idtowaru and carries no price: the net unit price is the net
    /// value over the quantity.
    /// </summary>
    [XmlRoot(ElementName = "Pozycja")]
    public class Pozycja
    {
        [XmlElement(ElementName = "Idtowaru")]
        public string Idtowaru { get; set; }

        [XmlElement(ElementName = "Kodkreskowy")]
        public string Kodkreskowy { get; set; }

        [XmlElement(ElementName = "Jednostkamiary")]
        public string Jednostkamiary { get; set; }

        [XmlElement(ElementName = "Ilosc")]
        public decimal Ilosc { get; set; }

        [XmlElement(ElementName = "Wartoscnetto")]
        public decimal Wartoscnetto { get; set; }

        [XmlElement(ElementName = "Stawkavat")]
        public string Stawkavat { get; set; }
    }

    [XmlRoot(ElementName = "Pozycje")]
    public class Pozycje
    {
        [XmlElement(ElementName = "Pozycja")]
        public List<Pozycja> Pozycja { get; set; }
    }

    [XmlRoot(ElementName = "Kontrahent")]
    public class Kontrahent
    {
        [XmlElement(ElementName = "Nazwa")]
        public string Nazwa { get; set; }

        [XmlElement(ElementName = "Nip")]
        public string Nip { get; set; }

        [XmlElement(ElementName = "Ulica")]
        public string Ulica { get; set; }

        [XmlElement(ElementName = "Kodpocztowy")]
        public string Kodpocztowy { get; set; }

        [XmlElement(ElementName = "Miejscowosc")]
        public string Miejscowosc { get; set; }
    }

    /// <summary>
    /// Only the first Kontrahent is read; it becomes the client.
    /// </summary>
    [XmlRoot(ElementName = "Kontrahenci")]
    public class Kontrahenci
    {
        [XmlElement(ElementName = "Kontrahent")]
        public List<Kontrahent> Kontrahent { get; set; }
    }

    [XmlRoot(ElementName = "Towar")]
    public class Towar
    {
        [XmlElement(ElementName = "Idtowaru")]
        public string Idtowaru { get; set; }

        [XmlElement(ElementName = "Nazwa")]
        public string Nazwa { get; set; }

        [XmlElement(ElementName = "Stawkavat")]
        public string Stawkavat { get; set; }
    }

    [XmlRoot(ElementName = "Towary")]
    public class Towary
    {
        [XmlElement(ElementName = "Towar")]
        public List<Towar> Towar { get; set; }
    }
}
