/*
 * Supplies the partial PreDokumentConverter with helpers and defines the XmlSerializer model of an
 * ArrayOfInvoice document. The helpers turn text from imported files or DataRow cells into an
 * enum, decimals, a VAT rate and dates. Depending on the helper, bad input throws an Exception
 * with a Polish message or falls back to null or zero. Invoice keeps some fields as raw strings
 * for serialization and exposes typed wrappers that reparse them on every read, giving null
 * instead of failing.
 */
using erpLinker_EDI_XML;
using NexoImporterFakturXML.XMLs.Also;
using NexoImporterFakturXML.XMLs.Ceneo;
using NexoImporterFakturXML.XMLs.CeneoOffers;
using NexoImporterFakturXML.XMLs.TelForceOne;
using NexoImporterFakturXML.XMLs.WortmannInvoice;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;


namespace NexoImporterFakturXML.XMLs
{
	public static partial class PreDokumentConverter
	{
		/// <summary>
		/// Blank input means no transaction type and yields null, and text that Enum.TryParse
		/// rejects throws. Enum.TryParse also accepts numeric strings, so a number with no named
		/// member comes back as is.
		/// </summary>
		private static EDocumentVatTransactionType? GetTransakcjaHandlowa(string wartosc)
		{ 
			if(string.IsNullOrWhiteSpace(wartosc))
				return null;

			if(Enum.TryParse(wartosc, out EDocumentVatTransactionType transakcja))
				return transakcja;

            throw new Exception("Nieprawidłowa wartość dla rodzaju transakcji VAT (" + wartosc + ") - sprawdź dokumentacje");
        }

        /// <summary>
        /// Returns a fraction, not a percent: netto "100.00" and brutto "123.00" give 123/100 - 1 =
        /// 0.23, and rounding is banker's, so 0.225 becomes 0.22. Null text, zero netto and
        /// unparsable text all land in the catch, which rewraps the message.
        /// </summary>
        private static decimal WyliczStawkeVat(string nettoStr, string bruttoStr)
        {          
			try
            {
				decimal netto = decimal.MinusOne;
				if(!decimal.TryParse(nettoStr.Trim().Replace(".", ","), out netto))
					throw new Exception("Wartość netto nie była liczbą");

				decimal brutto = decimal.MinusOne;
				if(!decimal.TryParse(bruttoStr.Trim().Replace(".", ","), out brutto))
					throw new Exception("Wartość brutto nie była liczbą");

				var vat = brutto/netto;
				return Math.Round(vat - 1, 2);
			}
            catch (Exception e)
            {
				throw new Exception("Błąd podczas wyliczania stawki VAT towaru z pliku - " + e.Message);
            }
		}

		/// <summary>
		/// Null or blank input returns zero. Otherwise spaces and "PLN" are stripped and dots and
		/// percent signs become commas, so " 1 234.50 PLN" becomes "1234,50" before a
		/// culture-dependent TryParse. On failure the message names the field when nazwaPola is
		/// given.
		/// </summary>
		private static decimal PobierzDecimal(string input, string nazwaPola = null)
		{
			if(!string.IsNullOrWhiteSpace(input) )
			{
				input = input.Trim()
				.Replace("%", ",")
				.Replace(".", ",")
				.Replace("PLN", "")
				.Replace(" ", "");

				if (decimal.TryParse(input, out decimal result))
					return result;

				var pole = "";
				if(!string.IsNullOrWhiteSpace(nazwaPola))
					pole = " w polu \"" + nazwaPola + "\"";

                throw new Exception("Wartość " + input + " " + pole + " nie jest liczbą");
			}
			return decimal.Zero;
        }

		/// <summary>
		/// Any parse failure becomes null, but blank input still returns zero because
		/// PobierzDecimal handles it before parsing.
		/// </summary>
		private static decimal? PobierzDecimalNullable(string input)
		{
			try
			{
				return PobierzDecimal(input);
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Reads the first eight characters as four-digit year, two-digit month and two-digit day,
		/// and ignores the rest. Shorter input or an impossible date is swallowed and yields null.
		/// </summary>
		private static DateTime? PobierzDateStamp(string input)
		{
			if(!string.IsNullOrWhiteSpace(input))
			{
				try
				{
					var year = input.Substring(0, 4);
					var month = input.Substring(4, 2);
					var day = input.Substring(6, 2);

					return DateTime.Parse(year + "-" + month + "-" + day);
                }
				catch (Exception)
				{
                }
			}
			return null;
		}

        /// <summary>
        /// A row is empty when every cell's ToString() is an empty string, which covers DBNull. A
        /// cell holding only spaces makes it non-empty, and a row with no columns counts as empty.
        /// </summary>
        private static bool RowIsEmpy(DataRow row)
        {
            var count = row.ItemArray.Count();
            for (int i = 0; i < count; i++)
            {
                if (row[i].ToString() != "")
                    return false;
            }

            return true;
        }
    }

	[System.Xml.Serialization.XmlRootAttribute(ElementName = "ArrayOfInvoice")]
	public class XmlOne
	{
		public Invoice Invoice { get; set; }
	}

	 public class Invoice
	{
		public uint InvoiceCode { get; set; }
		public string InvoiceNumber { get; set; }
		public string PaymentType { get; set; }
		public DateTime CreatedDate { get; set; }
		public DateTime? DueDate { get; set; }

        /// <summary>
        /// Typed view of PaymentDate: the getter reparses the string on each read with
        /// DateTime.TryParse and the current culture, returning null when it is missing or
        /// unparsable. The setter writes a yyyy-MM-ddTHH:mm:ss string. The XML element named
        /// "PaymentDateField" belongs to PaymentDate, not to this ignored property.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public DateTime? PaymentDateField
        {
            get
            {
                if(DateTime.TryParse(PaymentDate, out DateTime res))
					return res;

				return null;
            }
            set
            {
                PaymentDate = value.HasValue ? 
					value.Value.ToString("yyyy-MM-ddTHH:mm:ss") :
					null;
            }
        }

        [System.Xml.Serialization.XmlElement("PaymentDateField")]
        public string PaymentDate { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        public int? DaysOfDelayField
        {
            get
            {
                if(int.TryParse(DaysOfDelay, out int result))
					return result;

				return null;
            }
            set
            {
                DaysOfDelay = value.HasValue ? 
                    value.Value.ToString() : 
					null;
            }
        }

        [System.Xml.Serialization.XmlElement("DaysOfDelayField")]
        public string DaysOfDelay { get; set; }
		public decimal Total { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        public decimal? PaidField
        {
            get
            {
                // Dots become commas before a culture-dependent parse, and a null Paid reaches
                // TryParse as null, which fails and yields null.
                if(decimal.TryParse(Paid?.Replace(".", ","), out decimal result))
					return result;

				return null;
            }
            set
            {
                Paid = value.HasValue ? 
					value.Value.ToString() : 
					null;
            }
        }

        [System.Xml.Serialization.XmlElement("PaidField")]
        public string Paid { get; set; }
		public Nullable<decimal> RemainingPay { get; set; }
		public Nullable<int> PaymentStatus { get; set; }
		public string Currency { get; set; }
		public string BranchAddress { get; set; }
		public string Evidence { get; set; }
		public Nullable<bool> IsAllowedToCheckInvoices { get; set; }

		public List<InvoiceItem> Items { get; set; }
	}

	/// <summary>
	/// Unlike the string-backed Invoice fields, these decimals are read by XmlSerializer in XML
	/// number format with a dot, so a malformed value fails the whole deserialization.
	/// </summary>
	public class InvoiceItem
	{
		public string Code { get; set; }
		public string Name { get; set; }
		public string Quality { get; set; }
		public decimal Amount { get; set; }
		public string QuantityUnit { get; set; }
		//cena brutto
		public decimal Price { get; set; }
		//cena po rabacie brutto
		public decimal PriceAfterDiscount { get; set; }
		public string Currency { get; set; }
		public decimal Discount { get; set; }
		public decimal DiscountPartner { get; set; }
		public decimal Vat { get; set; }
	}
}
