/*
 * Wraps NexoHelper enum values in display objects for lists and combo boxes, maps English column
 * keys to Polish names, collects business-object validation errors into one shared string, and
 * loads and saves a list of unit-of-measure pairs as XML. Each wrapper class keeps its choices as
 * static readonly instances, returns its Nazwa from ToString so bound controls show the Polish
 * label, and offers Lista methods that build a fresh list of those same instances in display
 * order. The error helpers and the unit dictionary both keep static state that persists for the
 * life of the process. The unit dictionary's Pozycje should be filled by Wczytaj before it is
 * read, and Zapisz writes back whatever Pozycje holds at that moment.
 */
using InsERT.Mox.ObiektyBiznesowe;
using InsERT.Mox.BusinessObjects;
using InsERT.Mox.Validation;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace NexoImporterFakturXML
{
    /// <summary>
    /// Pairs a Polish display label with a NexoHelper.ERodzajAsor value; code that needs the enum
    /// reads Typ, while any control showing the object gets the label through ToString.
    /// </summary>
    public sealed class RodzajAsor
    {
        public static readonly RodzajAsor Towar = new RodzajAsor("Dodaj jako Towar", NexoHelper.ERodzajAsor.Towar);
        public static readonly RodzajAsor Komplet = new RodzajAsor("Dodaj jako Komplet", NexoHelper.ERodzajAsor.Komplet);
        public static readonly RodzajAsor Opakowanie = new RodzajAsor("Dodaj jako Opakowanie", NexoHelper.ERodzajAsor.Opakowanie);
        public static readonly RodzajAsor Usluga = new RodzajAsor("Dodaj jako Usługa", NexoHelper.ERodzajAsor.Usluga);
        public static readonly RodzajAsor Oplata = new RodzajAsor("Dodaj jako Opłata", NexoHelper.ERodzajAsor.Oplata);
        /// <summary>
        /// Brak is an ordinary choice whose label reads "Nie dodawaj", backed by its own
        /// ERodzajAsor.Brak value.
        /// </summary>
        public static readonly RodzajAsor Brak = new RodzajAsor("Nie dodawaj", NexoHelper.ERodzajAsor.Brak);

        public string Nazwa { get; set; }
        public NexoHelper.ERodzajAsor Typ { get; set; }

        /// <summary>
        /// With this constructor Nazwa stays null and Typ takes the enum's default value, so
        /// ToString returns null until Nazwa is set.
        /// </summary>
        public RodzajAsor() { }
        public RodzajAsor(string nazwa, NexoHelper.ERodzajAsor typ)
        {
            this.Nazwa = nazwa;
            this.Typ = typ;
        }

        public override string ToString() { return Nazwa; }

        /// <summary>
        /// Each call returns a new list, but its items are the shared static instances, so a
        /// selected item can be compared by reference with Towar, Brak and so on; changing Nazwa
        /// through its setter would change the label in every list.
        /// </summary>
        public static List<RodzajAsor> Lista()
        {
            return new List<RodzajAsor>() { Towar,Komplet,Opakowanie,Usluga, Oplata,Brak };
        }
    }

    public class SlownikNazwKolumn
    {
        /// <summary>
        /// Builds a new dictionary on every call, keyed by English names with the Polish name as
        /// the value, for example "UnitPrice" gives "CenaNetto". Dictionary.Add throws
        /// ArgumentException on a repeated key, so every key added here must be unique, and lookups
        /// use the default case-sensitive string comparison.
        /// </summary>
        public Dictionary<string, string> Pobierz()
        {
            Dictionary<string, string> kolumny = new Dictionary<string, string>();

            //## Atrybuty dokumentu
            kolumny.Add("DocumentType", "TypDokumentu");
            kolumny.Add("Number", "Numer");
            kolumny.Add("NumberFull", "NumerPelny");
            kolumny.Add("NumberExternal", "NumerZewnetrzny");
            kolumny.Add("VatTransactionType", "TransakcjaVAT");
            // Key and value are the same text here, so a lookup for "VAT_OSS" returns "VAT_OSS"
            // unchanged.
            kolumny.Add("VAT_OSS", "VAT_OSS");
            kolumny.Add("VAT_OSS_ShippingStartCountry", "VAT_OSS_KrajRozpoczecia");
            kolumny.Add("VAT_OSS_ShippingDeliveryCountry", "VAT_OSS_KrajKonsumpcji");
            kolumny.Add("VAT_OSS_AdditionalInformation", "VAT_OSS_DodatkoweInformacje");
            kolumny.Add("Subtitle", "Podtytul");
            kolumny.Add("Category", "Kategoria");
            kolumny.Add("Warehouse", "Magazyn");
            kolumny.Add("CreationDate", "DataUtworzenia");
            kolumny.Add("DeliveryDate", "DataDostarczenia");
            kolumny.Add("Currency", "Waluta");
            kolumny.Add("CurrencyRate", "WalutaKurs");
            kolumny.Add("PaymentTypeName", "RodzajPlatnosci");
            kolumny.Add("PaymentDueDate", "TerminPlatnosci");
            kolumny.Add("Carrier", "SposobDostawy");
            kolumny.Add("CarrierTrackingCode", "NumerPrzesylki");
            kolumny.Add("Description", "Uwagi");
            kolumny.Add("Summary_Subtotal", "WartoscNettoDokumentu");
            kolumny.Add("Summary_TotalWithTax", "WartoscBruttoDokumentu");

            //## Atrybuty kontrahentów
            //Adres nabywcy
            kolumny.Add("Buyer_Reference", "Kupujacy_Symbol");
            // Each party group follows one pattern: the English key uses the party prefix plus an
            // underscore, and the Polish value uses the matching Polish prefix, e.g. "Buyer_City"
            // gives "Kupujacy_Miejscowosc".
            kolumny.Add("Buyer_CompanyName", "Kupujacy_Nazwa");
            kolumny.Add("Buyer_TaxID", "Kupujacy_NIP");
            kolumny.Add("Buyer_Street", "Kupujacy_Ulica");
            kolumny.Add("Buyer_StreetNumber", "Kupujacy_UlicaNumer");
            kolumny.Add("Buyer_City", "Kupujacy_Miejscowosc");
            kolumny.Add("Buyer_PostCode", "Kupujacy_KodPocztowy");
            kolumny.Add("Buyer_Country", "Kupujacy_Panstwo");
            kolumny.Add("Buyer_Email", "Kupujacy_Email");
            kolumny.Add("Buyer_Phone", "Kupujacy_Telefon");
            //Adres dostawy
            kolumny.Add("DeliveryAddress_CompanyName", "AdresDostawy_Nazwa");
            kolumny.Add("DeliveryAddress_TaxID", "AdresDostawy_NIP");
            kolumny.Add("DeliveryAddress_Street", "AdresDostawy_Ulica");
            kolumny.Add("DeliveryAddress_StreetNumber", "AdresDostawy_UlicaNumer");
            kolumny.Add("DeliveryAddress_City", "AdresDostawy_Miejscowosc");
            kolumny.Add("DeliveryAddress_PostCode", "AdresDostawy_KodPocztowy");
            kolumny.Add("DeliveryAddress_Country", "AdresDostawy_Panstwo");
            kolumny.Add("DeliveryAddress_Email", "AdresDostawy_Email");
            kolumny.Add("DeliveryAddress_Phone", "AdresDostawy_Telefon");
            //Adres płatnika
            kolumny.Add("Payer_CompanyName", "Platnik_Nazwa");
            kolumny.Add("Payer_TaxID", "Platnik_NIP");
            kolumny.Add("Payer_Reference", "Platnik_Symbol");
            kolumny.Add("Payer_Street", "Platnik_Ulica");
            kolumny.Add("Payer_StreetNumber", "Platnik_UlicaNumer");
            kolumny.Add("Payer_City", "Platnik_Miejscowosc");
            kolumny.Add("Payer_PostCode", "Platnik_KodPocztowy");
            kolumny.Add("Payer_Country", "Platnik_Panstwo");
            kolumny.Add("Payer_Email", "Platnik_Email");
            kolumny.Add("Payer_Phone", "Platnik_Telefon");
            //Adres sprzedawcy
            kolumny.Add("Seller_CompanyName", "Sprzedawca_Nazwa");
            kolumny.Add("Seller_TaxID", "Sprzedawca_NIP");
            kolumny.Add("Seller_Reference", "Sprzedawca_Symbol");
            kolumny.Add("Seller_Street", "Sprzedawca_Ulica");
            kolumny.Add("Seller_StreetNumber", "Sprzedawca_UlicaNumer");
            kolumny.Add("Seller_City", "Sprzedawca_Miejscowosc");
            kolumny.Add("Seller_PostCode", "Sprzedawca_KodPocztowy");
            kolumny.Add("Seller_Country", "Sprzedawca_Panstwo");
            kolumny.Add("Seller_Email", "Sprzedawca_Email");
            kolumny.Add("Seller_Phone", "Sprzedawca_Telefon");

            //## Elementy dokumentu
            kolumny.Add("SKU", "Symbol");
            // Line-item keys carry no party prefix, so "Name" maps to "Nazwa" and "Amount" to
            // "WartoscNetto", alongside the prefixed document and party keys.
            kolumny.Add("EAN", "KodKreskowy");
            kolumny.Add("CodeCN", "KodCN");
            kolumny.Add("CodeGTU", "KodGTU");
            kolumny.Add("Name", "Nazwa");
            kolumny.Add("UnitOfMeasure", "JednostkaMiary");
            kolumny.Add("Quantity", "Ilosc");
            kolumny.Add("UnitPrice", "CenaNetto");
            kolumny.Add("UnitPriceWithTax", "CenaBrutto");
            kolumny.Add("TaxRate", "StawkaVat");
            kolumny.Add("TaxCode", "StawkaVatSymbol");
            kolumny.Add("Amount", "WartoscNetto");
            kolumny.Add("AmountWithTax", "WartoscBrutto");
            kolumny.Add("ItemDescription", "OpisPozycji");
            kolumny.Add("ItemType", "Rodzaj");

            // These three keys are grouped apart from the other item keys; "SerialNumber" maps to
            // "KodDostawy" and "ExpirationDate" to "TerminWaznosci".
            kolumny.Add("SerialNumber", "KodDostawy");
            kolumny.Add("SeriesDescription", "OpisDostawy");
            kolumny.Add("ExpirationDate", "TerminWaznosci");



            return kolumny;
        }
    }

    /// <summary>
    /// One class carries statuses from four different enums; each constructor sets Nazwa and at
    /// most one of the four nullable status properties, so a reader can tell the document kind by
    /// which property is non-null.
    /// </summary>
    public sealed class StatusDokumentu
    {
        public static readonly StatusDokumentu Wykonany = new StatusDokumentu("Wykonany", NexoHelper.EStatusDokumentu.Wykonany);
        public static readonly StatusDokumentu Odlozony = new StatusDokumentu("Odłożony", NexoHelper.EStatusDokumentu.Odlozony);

        /// <summary>
        /// The SP_ and ZK_ groups share some labels (both have "R-Pełna rezerwacja" and
        /// "C-Częściowa rezerwacja"), so instances must be told apart by reference or by the status
        /// property they set, not by Nazwa.
        /// </summary>
        public static readonly StatusDokumentu SP_Wydany = new StatusDokumentu("W-Wydany", NexoHelper.EStatusDokumentuSp.Wydany);
        public static readonly StatusDokumentu SP_PelnaRezerwacja = new StatusDokumentu("R-Pełna rezerwacja", NexoHelper.EStatusDokumentuSp.PelnaRezerwacja);
        public static readonly StatusDokumentu SP_CzesciowaRezerwacja = new StatusDokumentu("C-Częściowa rezerwacja", NexoHelper.EStatusDokumentuSp.CzesciowaRezerwacja);
        public static readonly StatusDokumentu SP_Odlozony = new StatusDokumentu("O-Odłożone wydanie", NexoHelper.EStatusDokumentuSp.Odlozone);
        public static readonly StatusDokumentu SP_Blokada = new StatusDokumentu("W-Blokada", NexoHelper.EStatusDokumentuSp.Blokada);

        public static readonly StatusDokumentu ZAK_Przyjety = new StatusDokumentu("P-Przyjęty", NexoHelper.EStatusDokumentuZak.Przyjety);
        public static readonly StatusDokumentu ZAK_Odlozony = new StatusDokumentu("O-Odłożenie przyjęcia", NexoHelper.EStatusDokumentuZak.Odlozony);
        public static readonly StatusDokumentu ZAK_Blokada = new StatusDokumentu("B-Blokada", NexoHelper.EStatusDokumentuZak.Blokada);

        public static readonly StatusDokumentu ZK_BezRezerwacji = new StatusDokumentu("B-Bez rezerwacji", NexoHelper.EStatusDokumentuZk.BezRezerwacji);
        public static readonly StatusDokumentu ZK_PelnaRezerwacja = new StatusDokumentu("R-Pełna rezerwacja", NexoHelper.EStatusDokumentuZk.PelnaRezerwacja);
        public static readonly StatusDokumentu ZK_CzesciowaRezerwacja = new StatusDokumentu("C-Częściowa rezerwacja", NexoHelper.EStatusDokumentuZk.CzesciowaRezerwacja);
        public static readonly StatusDokumentu ZK_RezerwacjaStanu = new StatusDokumentu("S-Rezerwacja stanu", NexoHelper.EStatusDokumentuZk.RezerwacjaStanu);
        public static readonly StatusDokumentu ZK_Zrealizowane = new StatusDokumentu("Z-Zrealizowane", NexoHelper.EStatusDokumentuZk.Zrealizowane);
        public static readonly StatusDokumentu ZK_Anulowane = new StatusDokumentu("A-Anulowane", NexoHelper.EStatusDokumentuZk.Anulowane);

        /// <summary>
        /// Automatyczny is built with the name-only constructor, so all four status properties stay
        /// null.
        /// </summary>
        public static readonly StatusDokumentu Automatyczny = new StatusDokumentu("Automatyczny");

        public string Nazwa { get; set; }
        /// <summary>
        /// Null means the instance holds no value of this enum, which is the case for every
        /// instance built with a constructor for another enum and for Automatyczny.
        /// </summary>
        public NexoHelper.EStatusDokumentu? Status { get; set; } = null;
        public NexoHelper.EStatusDokumentuSp? StatusSp { get; set; } = null;
        public NexoHelper.EStatusDokumentuZak? StatusZak { get; set; } = null;
        public NexoHelper.EStatusDokumentuZk? StatusZk { get; set; } = null;

        public StatusDokumentu() { }
        public StatusDokumentu(string nazwa) { this.Nazwa = nazwa; }
        public StatusDokumentu(string nazwa, NexoHelper.EStatusDokumentu status) { this.Nazwa = nazwa; this.Status = status; }
        public StatusDokumentu(string nazwa, NexoHelper.EStatusDokumentuSp status) { this.Nazwa = nazwa; this.StatusSp = status; }
        public StatusDokumentu(string nazwa, NexoHelper.EStatusDokumentuZak status) { this.Nazwa = nazwa; this.StatusZak = status; }
        public StatusDokumentu(string nazwa, NexoHelper.EStatusDokumentuZk status) { this.Nazwa = nazwa; this.StatusZk = status; }

        public override string ToString() { return Nazwa; }

        /// <summary>
        /// Unlike the other list methods this one has no Automatyczny entry and returns only
        /// Wykonany and Odlozony.
        /// </summary>
        public static List<StatusDokumentu> Lista()
        {
            return new List<StatusDokumentu>() { Wykonany, Odlozony };
        }
        /// <summary>
        /// With the default true, Automatyczny is placed first, so ListaSp() returns 6 items and
        /// ListaSp(false) returns the 5 SP_ statuses.
        /// </summary>
        public static List<StatusDokumentu> ListaSp(bool dodajNieokreslony = true)
        {
            List<StatusDokumentu> lista = new List<StatusDokumentu>();
            if (dodajNieokreslony) lista.Add(Automatyczny);
            lista.Add(SP_Wydany);
            lista.Add(SP_PelnaRezerwacja);
            lista.Add(SP_CzesciowaRezerwacja);
            lista.Add(SP_Odlozony);
            lista.Add(SP_Blokada);
            return lista;
        }
        /// <summary>
        /// Same pattern as ListaSp: ListaZak() gives 4 items with Automatyczny first,
        /// ListaZak(false) gives the 3 ZAK_ statuses.
        /// </summary>
        public static List<StatusDokumentu> ListaZak(bool dodajNieokreslony = true)
        {
            List<StatusDokumentu> lista = new List<StatusDokumentu>();
            if (dodajNieokreslony) lista.Add(Automatyczny);
            lista.Add(ZAK_Przyjety);
            lista.Add(ZAK_Odlozony);
            lista.Add(ZAK_Blokada);
            return lista;
        }
        /// <summary>
        /// ListaZk() gives 7 items with Automatyczny first; ListaZk(false) gives the 6 ZK_
        /// statuses.
        /// </summary>
        public static List<StatusDokumentu> ListaZk(bool dodajNieokreslony = true)
        {
            List<StatusDokumentu> lista = new List<StatusDokumentu>();
            if (dodajNieokreslony) lista.Add(Automatyczny);
            lista.Add(ZK_BezRezerwacji);
            lista.Add(ZK_PelnaRezerwacja);
            lista.Add(ZK_CzesciowaRezerwacja);
            lista.Add(ZK_RezerwacjaStanu);
            lista.Add(ZK_Zrealizowane);
            lista.Add(ZK_Anulowane);
            return lista;
        }
    }

    /// <summary>
    /// Display wrapper for the contractor matching criterion.
    /// </summary>
    public sealed class RozpoznajKontrahentaWg
    {
        public static readonly RozpoznajKontrahentaWg Symbol = new RozpoznajKontrahentaWg("Symbol", NexoHelper.ERozpoznajKontrahentaWg.Symbol);
        public static readonly RozpoznajKontrahentaWg NazwaKontrahenta = new RozpoznajKontrahentaWg("Nazwa", NexoHelper.ERozpoznajKontrahentaWg.Nazwa);
        public static readonly RozpoznajKontrahentaWg NIP = new RozpoznajKontrahentaWg("NIP", NexoHelper.ERozpoznajKontrahentaWg.NIP);
        public static readonly RozpoznajKontrahentaWg EMail = new RozpoznajKontrahentaWg("E-mail", NexoHelper.ERozpoznajKontrahentaWg.Email);
        /// <summary>
        /// The label is "Dowolny" while the backing enum member is ERozpoznajKontrahentaWg.Dowolne.
        /// </summary>
        public static readonly RozpoznajKontrahentaWg Dowolny = new RozpoznajKontrahentaWg("Dowolny", NexoHelper.ERozpoznajKontrahentaWg.Dowolne);

        public string Nazwa { get; set; }
        public NexoHelper.ERozpoznajKontrahentaWg Typ { get; set; }

        public RozpoznajKontrahentaWg() { }
        public RozpoznajKontrahentaWg(string nazwa, NexoHelper.ERozpoznajKontrahentaWg typ)
        {
            this.Nazwa = nazwa;
            this.Typ = typ;
        }

        public override string ToString() { return Nazwa; }

        /// <summary>
        /// Returns the five criteria in declaration order, with Dowolny last.
        /// </summary>
        public static List<RozpoznajKontrahentaWg> Lista()
        {
            return new List<RozpoznajKontrahentaWg>() { Symbol,NazwaKontrahenta,NIP,EMail,Dowolny }; 
        }
    }
    /// <summary>
    /// Display wrapper for the product matching criterion, following the same label-plus-enum
    /// pattern; its Typ is an ERozpoznajTowaryWg value.
    /// </summary>
    public sealed class RozpoznajTowarWg
    {
        public static readonly RozpoznajTowarWg Symbol = new RozpoznajTowarWg("Symbol", NexoHelper.ERozpoznajTowaryWg.Symbol);
        public static readonly RozpoznajTowarWg NazwaTowaru = new RozpoznajTowarWg("Nazwa", NexoHelper.ERozpoznajTowaryWg.Nazwa);
        public static readonly RozpoznajTowarWg KodKreskowy = new RozpoznajTowarWg("Kod Kreskowy", NexoHelper.ERozpoznajTowaryWg.KodKreskowy);
        public static readonly RozpoznajTowarWg SymbolUDostawcy = new RozpoznajTowarWg("Symbol u dostawcy", NexoHelper.ERozpoznajTowaryWg.SymbolUDostawcy);
        public static readonly RozpoznajTowarWg Opis = new RozpoznajTowarWg("Opis", NexoHelper.ERozpoznajTowaryWg.Opis);
        public static readonly RozpoznajTowarWg Uwagi = new RozpoznajTowarWg("Uwagi", NexoHelper.ERozpoznajTowaryWg.Uwagi);
        public static readonly RozpoznajTowarWg PW1 = new RozpoznajTowarWg("Pole własne 1", NexoHelper.ERozpoznajTowaryWg.PW1);
        public static readonly RozpoznajTowarWg PW2 = new RozpoznajTowarWg("Pole własne 2", NexoHelper.ERozpoznajTowaryWg.PW2);
        public static readonly RozpoznajTowarWg PW3 = new RozpoznajTowarWg("Pole własne 3", NexoHelper.ERozpoznajTowaryWg.PW3);
        public static readonly RozpoznajTowarWg PW4 = new RozpoznajTowarWg("Pole własne 4", NexoHelper.ERozpoznajTowaryWg.PW4);
        public static readonly RozpoznajTowarWg PW5 = new RozpoznajTowarWg("Pole własne 5", NexoHelper.ERozpoznajTowaryWg.PW5);
        public static readonly RozpoznajTowarWg PW6 = new RozpoznajTowarWg("Pole własne 6", NexoHelper.ERozpoznajTowaryWg.PW6);
        public static readonly RozpoznajTowarWg PW7 = new RozpoznajTowarWg("Pole własne 7", NexoHelper.ERozpoznajTowaryWg.PW7);
        public static readonly RozpoznajTowarWg PW8 = new RozpoznajTowarWg("Pole własne 8", NexoHelper.ERozpoznajTowaryWg.PW8);
        public static readonly RozpoznajTowarWg PW_Dowolne = new RozpoznajTowarWg("Pole własne dowolne", NexoHelper.ERozpoznajTowaryWg.PW_Dowolne);
        public static readonly RozpoznajTowarWg Dowolne = new RozpoznajTowarWg("Dowolne pole", NexoHelper.ERozpoznajTowaryWg.Dowolne);

        public string Nazwa { get; set; }
        public NexoHelper.ERozpoznajTowaryWg Typ { get; set; }

        public RozpoznajTowarWg() { }
        public RozpoznajTowarWg(string nazwa, NexoHelper.ERozpoznajTowaryWg typ)
        {
            this.Nazwa = nazwa;
            this.Typ = typ;
        }

        public override string ToString() { return Nazwa; }

        public static List<RozpoznajTowarWg> Lista()
        {
            // The list order differs from the declaration order: SymbolUDostawcy comes second and
            // Uwagi before Opis, followed by PW1 to PW8, PW_Dowolne and Dowolne, 16 entries in
            // all.
            return new List<RozpoznajTowarWg>() { Symbol,SymbolUDostawcy,NazwaTowaru,KodKreskowy,Uwagi,Opis,PW1,PW2,PW3,PW4,PW5,PW6,PW7,PW8,PW_Dowolne,Dowolne };
        }
    }

    
    public static class Rozszerzenia
    {

        /// <summary>
        /// Shared by every caller and starts as null; appending with += to a null string treats it
        /// as empty, so the first append works. The methods here only append to it, so text from
        /// earlier calls stays in it.
        /// </summary>
        public static string bledy = null;
        /// <summary>
        /// No-op delegate used by Refresh; its body does nothing, and only the dispatcher call it
        /// rides on matters.
        /// </summary>
        static System.Action EmptyDelegate = delegate () { };

       /// <summary>
       /// Writes the object's own errors, then casts it to IGetUnitOfWork and walks every other
       /// IBusinessObject participant of the same unit of work, skipping the object itself, so
       /// errors on related objects are collected too. Either cast throws InvalidCastException if
       /// the object lacks that interface, and the method returns true whether or not errors were
       /// found.
       /// </summary>
       internal static bool WypiszBledy(this IObiektBiznesowy obiektBiznesowy)
        {
            WypiszBledy((IBusinessObject)obiektBiznesowy);
            foreach(var inne in ((IGetUnitOfWork)obiektBiznesowy).UnitOfWork.Participants.OfType<IBusinessObject>().Where(bo => bo != obiektBiznesowy))
                WypiszBledy(inne);
            return true;
        }
        /// <summary>
        /// For each entity with invalid data, first appends each whole-entity error followed by "
        /// na encjach:" and the entity's type name, then each member error group. For a group whose
        /// key is error E over members "Nazwa" and "NIP" on type T, it appends E, "\nNa polach: ",
        /// then "T: Nazwa, T: NIP". A null object appends nothing, and the result is true in every
        /// case.
        /// </summary>
        internal static bool WypiszBledy(this IBusinessObject obiektBiznesowy)
        {
            if (obiektBiznesowy != null)
            {
                foreach (ITypedDataErrorInfo encjaZBledami in obiektBiznesowy.InvalidData)
                {
                    foreach (IDataError error in encjaZBledami.Errors)
                    {
                        bledy += error.ToString();
                        bledy += " na encjach:" + encjaZBledami.GetType().Name;
                    }
                    foreach (IGrouping<IDataError, string> blad in encjaZBledami.MemberErrors)
                    {
                        bledy += blad.Key.ToString();
                        bledy += "\nNa polach: ";
                        bledy += string.Join(", ", blad.Select(b => encjaZBledami.GetType().Name + ": " + b));
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Returns the accumulated text, which is still null if no error has been appended.
        /// </summary>
        internal static string getBledy()
        {
            return bledy;
        }

        /// <summary>
        /// Dispatcher.Invoke runs synchronously at Render priority, so it returns only after the
        /// dispatcher has processed queued work of Render priority and above. Calling it between
        /// steps of long work on the UI thread lets pending layout and drawing show. Called from
        /// another thread, it blocks until the UI thread runs the no-op.
        /// </summary>
        public static void Refresh(this System.Windows.UIElement uiElement)
        {
            uiElement.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, EmptyDelegate);
        }

    }

    /// <summary>
    /// Keeps unit-of-measure pairs in a static list and persists them as an XML-serialized List of
    /// PozycjaSlownikaKonwersjiJm in a folder under the user's roaming application data directory.
    /// </summary>
    public static class SlownikKonwersjiJednostekMiar
    {
        /// <summary>
        /// The folder path ends with a backslash, so appending NazwaPliku directly yields the full
        /// file path.
        /// </summary>
        static readonly string SciezkaFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "\\ZENRILOR\\Imp_XML_Nexo\\";
        static readonly string NazwaPliku = "slownik.xml";
        static readonly string Sciezka = SciezkaFolder + NazwaPliku;

        /// <summary>
        /// Starts as an empty list so it can be read before Wczytaj runs; Wczytaj and callers of
        /// the setter replace the instance, so a reference taken to the old list does not see later
        /// loads.
        /// </summary>
        public static List<PozycjaSlownikaKonwersjiJm> Pozycje { get; set; } = new List<PozycjaSlownikaKonwersjiJm>();

        /// <summary>
        /// When the file is missing the dictionary becomes an empty list rather than keeping
        /// earlier entries. When it exists, Pozycje is first reset to an empty list, so if
        /// Deserialize throws the exception propagates and Pozycje is left empty instead of holding
        /// stale entries.
        /// </summary>
        public static void Wczytaj()
        {
            if (File.Exists(Sciezka))
            {
                Pozycje = new List<PozycjaSlownikaKonwersjiJm>();
                System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(List<PozycjaSlownikaKonwersjiJm>));
                using (FileStream fileStream = new FileStream(Sciezka, FileMode.Open))
                {
                    Pozycje = (List<PozycjaSlownikaKonwersjiJm>)serializer.Deserialize(fileStream);
                }
            }
            else
            {
                Pozycje = new List<PozycjaSlownikaKonwersjiJm>();
            }

        }

        /// <summary>
        /// CreateDirectory does nothing when the folder already exists, and it has to run first
        /// because FileMode.Create fails if the folder is missing. FileMode.Create truncates an
        /// existing file, so the file afterwards holds exactly the current Pozycje.
        /// </summary>
        public static void Zapisz()
        {
            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(List<PozycjaSlownikaKonwersjiJm>));
            Directory.CreateDirectory(Path.GetDirectoryName(Sciezka));
            using (FileStream fileStream = new FileStream(Sciezka, FileMode.Create))
            {
                serializer.Serialize(fileStream, Pozycje);
            }
        }
    }

    /// <summary>
    /// One pair of the unit-of-measure dictionary; the implicit parameterless constructor and the
    /// public read/write properties are what XmlSerializer uses to read and write each entry.
    /// </summary>
    public class PozycjaSlownikaKonwersjiJm
    {
        public string JmPlik { get; set; }
        public string JmNexo { get; set; }
    }
}
