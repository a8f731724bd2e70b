// Replacement for the maker's EDI document library (erpLinker_EDI_XML), written from the project's
// callers: documents with their parties, items, shipping and totals. XML-serializable: MainWindow
// reads them from files and the export writes them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Serialization;

namespace erpLinker_EDI_XML
{
    public class ErpLinkerDocuments
    {
        public List<EDocument> Documents { get; set; } = new List<EDocument>();
    }

    public class EDocument
    {
        /// <summary>
        /// Null means the type chosen in the settings.
        /// </summary>
        public EDocumentType? Type { get; set; }
        public int? Number { get; set; }
        public string NumberFull { get; set; }
        public string NumberExternal { get; set; }

        public string CreationDate { get; set; }
        public string DeliveryDate { get; set; }
        public string PaymentDueDate { get; set; }

        /// <summary>
        /// CreationDate read with the current culture; today when blank or not a date.
        /// </summary>
        [XmlIgnore]
        public DateTime CreationDateField
        {
            get { return CzytajDate(CreationDate) ?? DateTime.Today; }
        }

        [XmlIgnore]
        public DateTime? DeliveryDateField
        {
            get { return CzytajDate(DeliveryDate); }
        }

        [XmlIgnore]
        public DateTime? PaymentDueDateField
        {
            get { return CzytajDate(PaymentDueDate); }
        }

        public string Currency { get; set; }
        public decimal? CurrencyExchangeRate { get; set; }
        public string Description { get; set; }
        public string Subtitle { get; set; }
        public string Category { get; set; }
        public string Warehouse { get; set; }
        public string PaymentTypeName { get; set; }
        public bool? CashMethod { get; set; }
        public bool? SplitPayment { get; set; }
        public EDocumentVatTransactionType? VatTransactionType { get; set; }
        public bool VAT_OSS { get; set; }
        public string VAT_OSS_ShippingStartCountry { get; set; }
        public string VAT_OSS_ShippingDeliveryCountry { get; set; }
        public string VAT_OSS_AdditionalInformation { get; set; }

        public AddressData Buyer { get; set; }
        public AddressData Seller { get; set; }
        public AddressData Payer { get; set; }
        public AddressData DeliveryAddress { get; set; }
        public Shipping Shipping { get; set; }
        public DocumentSummary Summary { get; set; } = new DocumentSummary();
        public List<DocumentItem> Items { get; set; } = new List<DocumentItem>();

        private static DateTime? CzytajDate(string tekst)
        {
            if (!string.IsNullOrWhiteSpace(tekst)
                && (DateTime.TryParse(tekst, CultureInfo.CurrentCulture, DateTimeStyles.None, out DateTime data)
                    || DateTime.TryParse(tekst, CultureInfo.InvariantCulture, DateTimeStyles.None, out data)))
                return data;
            return null;
        }
    }

    public class DocumentSummary
    {
        public decimal? Subtotal { get; set; }
        public decimal? Tax { get; set; }
        public decimal? TotalWithTax { get; set; }
    }

    public class AddressData
    {
        public string CompanyName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string TaxID { get; set; }
        public string Reference { get; set; }
        public string Street { get; set; }
        public string StreetNumber { get; set; }
        public string City { get; set; }
        public string PostCode { get; set; }
        public string Country { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string BankAccount_Number { get; set; }
        public string BankAccount_Name { get; set; }
        public string BankAccount_BIC { get; set; }

        private IEnumerable<string> Pola()
        {
            return new[] { CompanyName, FirstName, LastName, TaxID, Reference, Street, StreetNumber, City, PostCode, Country,
                Email, Phone, BankAccount_Number, BankAccount_Name, BankAccount_BIC };
        }

        /// <summary>
        /// True when every field is blank.
        /// </summary>
        public bool IsEmpty()
        {
            foreach (string pole in Pola())
                if (!string.IsNullOrWhiteSpace(pole))
                    return false;
            return true;
        }

        /// <summary>
        /// Trims every field and turns blank ones into null.
        /// </summary>
        public void ClearData()
        {
            foreach (var w in GetType().GetProperties())
                if (w.PropertyType == typeof(string))
                {
                    string wartosc = ((string)w.GetValue(this))?.Trim();
                    w.SetValue(this, string.IsNullOrEmpty(wartosc) ? null : wartosc);
                }
        }
    }

    public class DocumentItem
    {
        public EDocumentItemType? Type { get; set; }
        public string SKU { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string EAN { get; set; }
        public string TaxCode { get; set; }
        public string PKWiU { get; set; }
        public string CodeCN { get; set; }
        public string CodeGTU { get; set; }
        public string Producer { get; set; }
        public string SerialNumber { get; set; }
        public string SeriesDescription { get; set; }
        public string UnitOfMeasure { get; set; }
        public decimal? Quantity { get; set; }
        public decimal? Amount { get; set; }
        public decimal? AmountWithTax { get; set; }
        public decimal? UnitPrice { get; set; }
        public decimal? UnitPriceAfterDiscount { get; set; }
        public decimal? UnitPriceWithTax { get; set; }
        public decimal? UnitPriceWithTaxAfterDiscount { get; set; }
        public decimal? TaxRate { get; set; }
        public decimal? Height { get; set; }
        public decimal? Width { get; set; }
        public decimal? Depth { get; set; }
        public decimal? Weight { get; set; }
        public DateTime? ExpirationDate { get; set; }
    }

    public class Shipping
    {
        public decimal? Costs { get; set; }
        public string Carrier { get; set; }
        public string TrackingCode { get; set; }
    }
}
