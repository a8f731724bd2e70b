/*
 * Maps an invoice with a header holding number, invoice, sale and due dates, a gross total, the
 * seller with address, and a list of lines, all as nested classes of ComarchXL. Only Line has an
 * explicit element name. Everywhere else XmlSerializer takes the element name from the property
 * name, not the class name, so the header element is InvoiceHeader, not Naglowek.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace NexoImporterFakturXML.XMLs
{
    /// <summary>
    /// Every field is kept as text, so blank dates or amounts do not fail the load; the converter
    /// parses them.
    /// </summary>
    [XmlRoot(ElementName = "ComarchXL")]
    public class ComarchXL
    {
        /// <summary>
        /// Renaming any of these properties changes the element it reads, because the property name
        /// is the element name.
        /// </summary>
        public Naglowek InvoiceHeader { get; set; }
        public Podsumowanie InvoiceSummary { get; set; }
        public Strony InvoiceParties { get; set; }
        public Linie InvoiceLines { get; set; }

        public class Naglowek
        {
            public string InvoiceNumber { get; set; }
            public string InvoiceDate { get; set; }
            public string SalesDate { get; set; }
            public string InvoicePaymentDueDate { get; set; }
        }

        public class Podsumowanie
        {
            public string TotalGrossAmount { get; set; }
        }

        public class Strony
        {
            public Sprzedawca Seller { get; set; }
        }

        public class Sprzedawca
        {
            public string Name { get; set; }
            public string TaxID { get; set; }
            public string PostalCode { get; set; }
            public string CityName { get; set; }
            public string StreetAndNumber { get; set; }
            public string Country { get; set; }
        }

        public class Linie
        {
            /// <summary>
            /// XmlElement makes Line elements sit directly under InvoiceLines. Without it,
            /// XmlSerializer would expect a Line wrapper element containing elements named Linia.
            /// </summary>
            [XmlElement(ElementName = "Line")]
            public List<Linia> Line { get; set; }
        }

        public class Linia
        {
            /// <summary>
            /// Each line's data comes from a LineItem element, named after the property, although
            /// its type is Towar.
            /// </summary>
            public Towar LineItem { get; set; }
        }

        public class Towar
        {
            public string Index { get; set; }
            public string SupplierItemCode { get; set; }
            public string ItemDescription { get; set; }
            public string EAN { get; set; }
            public string UnitOfMeasure { get; set; }
            public string InvoiceUnitNetPrice { get; set; }
            public string InvoiceQuantity { get; set; }
            public string TaxRate { get; set; }
        }
    }
}
