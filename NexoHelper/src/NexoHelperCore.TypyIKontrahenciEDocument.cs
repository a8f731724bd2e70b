/*
 * Supports importing electronic documents into the ERP data model. It maps ERP document types to
 * EDocumentType, answers per-type questions (customer required, payments, delivery method), picks
 * a document number, and looks for an existing document with the same external number, customer
 * and warehouse. It also finds a customer from address data using the strategy chosen in
 * Ustawienia, and creates or updates customers. Writes go through an editable customer object that
 * is disposed before the saved entity is re-read by Id from the shared managerPodmiotow. All
 * lookups use static managers held by the partial class, so they see the same database state.
 */
using InsERT.Moria.ModelDanych;
using zenrilor.PreEncjeERP;
using System;
using System.Linq;
using erpLinker_EDI_XML;
using dbObl = InsERT.Moria.ModelDanych;

namespace NexoHelper
{
    public static partial class NexoHelperCore
    {
        /// <summary>
        /// Picks a display name by trying the delivery address before the main one, with the
        /// company name ahead of the person's name in each. Example: delivery CompanyName blank,
        /// FirstName "X", LastName null gives "X " and then "X" after Trim. Both addresses may be
        /// null, and the result is "" when nothing usable is found.
        /// </summary>
        private static string PobierzDostawaNazwa(AddressData addressDostawy, AddressData addressGlowny)
        {
            if (!string.IsNullOrWhiteSpace(addressDostawy?.CompanyName))
            {
                return addressDostawy.CompanyName;
            }
            if (!string.IsNullOrWhiteSpace(addressDostawy?.FirstName) || !string.IsNullOrWhiteSpace(addressDostawy?.LastName))
            {
                return $"{addressDostawy?.FirstName} {addressDostawy?.LastName}".Trim();
            }
            if (!string.IsNullOrWhiteSpace(addressGlowny?.CompanyName))
            {
                return addressGlowny.CompanyName;
            }
            if (!string.IsNullOrWhiteSpace(addressGlowny?.FirstName) || !string.IsNullOrWhiteSpace(addressGlowny?.LastName))
            {
                return $"{addressGlowny?.FirstName} {addressGlowny?.LastName}".Trim();
            }
            return "";
        }

        /// <summary>
        /// Returns the full internal signature of an already stored document whose external number
        /// matches this e-document, or null when none is found.
        /// </summary>
        public static string SprawdzCzyIstniejeDokument(EDocument eDocument, dbObl.Podmiot podmiot, Magazyn magazyn)
        {
            // Lower-casing and trimming here, and on the stored number in each query, makes the
            // match ignore case and outer spaces, so " FV/12 " matches "fv/12".
            // PodajNumerEDocument returns "" rather than null, which fails the check below.
            string numerDok = PodajNumerEDocument(eDocument)?.ToLower()?.Trim();

            // Without a number, warehouse or (except for ZM, which needs none) customer there is
            // nothing to compare against, so null is returned and no duplicate is reported.
            if (string.IsNullOrWhiteSpace(numerDok) || (podmiot == null && eDocument.Type != EDocumentType.ZM) || magazyn == null)
                return null;

            // Type must have a value here; .Value throws when it is null.
            switch (eDocument.Type.Value)
            {

                // ZZ and ZM share spDokManager, and ZS and PZ_ZS share zkManager. Each case keeps
                // the first match only.
                case EDocumentType.ZZ:
                    var encjaDokZZ = spDokManager.Dane.Wszystkie()
                        .Where(x => 
                        x.Podmiot.Id == podmiot.Id && 
                        x.MagazynId == magazyn.Id && 
                        x.NumerZewnetrzny.ToLower().Trim() == numerDok).FirstOrDefault();
                    return encjaDokZZ?.NumerWewnetrzny.PelnaSygnatura;
                case EDocumentType.ZM:
                    // For ZM, podmiot may be null, so the Id is read with ?. and the filter
                    // compares PodmiotId with that nullable value instead of dereferencing
                    // podmiot.
                    int? podId = podmiot?.Id;
                    var encjaDokZM = spDokManager.Dane.Wszystkie()
                        .Where(x =>
                        x.PodmiotId == podId &&
                        x.MagazynId == magazyn.Id &&
                        x.NumerZewnetrzny.ToLower().Trim() == numerDok).FirstOrDefault();
                    return encjaDokZM?.NumerWewnetrzny.PelnaSygnatura;
                case EDocumentType.ZZK:
                    var encjaDokZZK = zakDokManager.Dane.Wszystkie()
                        .Where(x =>
                        x.Podmiot.Id == podmiot.Id &&
                        x.MagazynId == magazyn.Id &&
                        x.NumerZewnetrzny.ToLower().Trim() == numerDok).FirstOrDefault();
                    return encjaDokZZK?.NumerWewnetrzny.PelnaSygnatura;                    
                case EDocumentType.ZS:
                    var encjaDokZS = zkManager.Dane.Wszystkie()
                        .Where(x =>
                        x.Podmiot.Id == podmiot.Id &&
                        x.MagazynId == magazyn.Id &&
                        x.NumerZewnetrzny.ToLower().Trim() == numerDok).FirstOrDefault();
                    return encjaDokZS?.NumerWewnetrzny.PelnaSygnatura;
                case EDocumentType.PZ_ZS:
                    var encjaDokPZ_ZS = zkManager.Dane.Wszystkie()
                        .Where(x =>
                        x.Podmiot.Id == podmiot.Id &&
                        x.MagazynId == magazyn.Id &&
                        x.NumerZewnetrzny.ToLower().Trim() == numerDok).FirstOrDefault();
                    return encjaDokPZ_ZS?.NumerWewnetrzny.PelnaSygnatura;
                case EDocumentType.PZ_ZM:
                    var encjaDokPZ_ZM = pzManager.Dane.Wszystkie()
                        .Where(x =>
                        x.Podmiot.Id == podmiot.Id &&
                        x.MagazynId == magazyn.Id &&
                        x.NumerZewnetrzny.ToLower().Trim() == numerDok).FirstOrDefault();
                    return encjaDokPZ_ZM?.NumerWewnetrzny.PelnaSygnatura;
                case EDocumentType.PZ_ZZ:
                    var encjaDokPZ_ZZ = zdManager.Dane.Wszystkie()
                        .Where(x =>
                        x.Podmiot.Id == podmiot.Id &&
                        x.MagazynId == magazyn.Id &&
                        x.NumerZewnetrzny.ToLower().Trim() == numerDok).FirstOrDefault();
                    return encjaDokPZ_ZZ?.NumerWewnetrzny.PelnaSygnatura;
               
                // Every type without its own case, such as WZ, MM or PW, is never reported as an
                // existing document.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Several ERP types collapse into one EDocumentType, for example both PZ and PzPw become
        /// PZ_ZM.
        /// </summary>
        public static EDocumentType KonwertujTyp(ETypDokumentu_HandloMag typ)
        {
            if (typ == ETypDokumentu_HandloMag.ZamowienieOdKlienta)
                return EDocumentType.ZS;
            if (typ == ETypDokumentu_HandloMag.Faktura_Sprzedaz_VAT)
                return EDocumentType.ZZ;
            if (typ == ETypDokumentu_HandloMag.Faktura_Zakup_VAT_WPrzyjeciu)
                return EDocumentType.ZZK;
            if (typ == ETypDokumentu_HandloMag.Faktura_SprzedazPrzyszla || typ == ETypDokumentu_HandloMag.UmowaSprzedazyNaDostawy)
                return EDocumentType.ZM;
            if (typ == ETypDokumentu_HandloMag.PZ || typ == ETypDokumentu_HandloMag.PzPw)
                return EDocumentType.PZ_ZM;
            if (typ == ETypDokumentu_HandloMag.PoleceniePobraniaMagazyn || typ == ETypDokumentu_HandloMag.PoleceniePobraniaMagazynPrzedsiebiorstwo)
                return EDocumentType.PW;
            if (typ == ETypDokumentu_HandloMag.Zapotrzebowanie)
                return EDocumentType.PZ_ZZ;
            if (typ == ETypDokumentu_HandloMag.PZ_ZamowieniaDoDostawcow)
                return EDocumentType.PZ_ZS;
            // Any ERP type not listed above stops the import with an exception naming the type.
            throw new Exception("Nierozpoznany typ dokumentu (" + typ.ToString() + ")");

        }

        /// <summary>
        /// NumberFull takes priority over NumberExternal. The result is never null, but eDocument
        /// itself must not be null.
        /// </summary>
        public static string PodajNumerEDocument(EDocument eDocument)
        {
            if (!string.IsNullOrWhiteSpace(eDocument.NumberFull))
            {
                return eDocument.NumberFull;
            }
            else if (!string.IsNullOrWhiteSpace(eDocument.NumberExternal))
            {
                return eDocument.NumberExternal;
            }

            return "";
        }

        /// <summary>
        /// Only ZM, MM, WEW, JDN and any unlisted type return false. Of these,
        /// SprawdzCzyIstniejeDokument lets only ZM through without a customer.
        /// </summary>
        public static bool CzyWymagaPodmiotu(EDocumentType type)
        {
            switch (type)
            {
                case EDocumentType.ZZ:
                    return true;
                case EDocumentType.ZM:
                    return false;
                case EDocumentType.ZZK:
                    return true;
                case EDocumentType.ZTM:
                    return true;
                case EDocumentType.ZS:
                    return true;
                case EDocumentType.WZ:
                    return true;
                case EDocumentType.MM:
                    return false;
                case EDocumentType.PW:
                    return true;
                case EDocumentType.PZ_ZS:
                    return true;
                case EDocumentType.PZ_ZM:
                    return true;
                case EDocumentType.PZ_ZZ:
                    return true;
                case EDocumentType.WEW:
                    return false;
                case EDocumentType.JDN:
                    return false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Defaults to true, so any type not listed, including new ones, is treated as having
        /// payments. Only MM, WEW and JDN return false.
        /// </summary>
        public static bool CzyTypDokMaPlatnosci(EDocumentType type)
        {
            switch (type)
            {
                case EDocumentType.MM:
                    return false;
                case EDocumentType.WEW:
                    return false;
                case EDocumentType.JDN:
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Defaults to false. Only ZZ, PZ_ZS, ZS, WZ and PW return true.
        /// </summary>
        public static bool CzyTypDokMaSposobDostawy(EDocumentType type)
        {
            switch (type)
            {
                case EDocumentType.ZZ:
                    return true;
                case EDocumentType.PZ_ZS:
                    return true;
                case EDocumentType.ZS:
                    return true;
                case EDocumentType.WZ:
                    return true;
                case EDocumentType.PW:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Chooses the matching key from Ustawienia.RozpoznajKontrahentaWg. Single-key modes throw
        /// when their field is empty, while Dowolny tries several keys in turn and may return null.
        /// The lookup result is returned as is.
        /// </summary>
        public static dbObl.Podmiot ZnajdzKontrahenta(AddressData eDocAddress)
        {
            dbObl.Podmiot kontrahent = null;

            switch (Ustawienia.RozpoznajKontrahentaWg)
            {
                case ERozpoznajKontrahentaWg.Symbol:
                    // Reference is the preferred symbol, and TaxID is used as the symbol when
                    // Reference is blank.
                    string symbolKontrahenta = eDocAddress.Reference;
                    if (string.IsNullOrWhiteSpace(symbolKontrahenta))
                    {
                        symbolKontrahenta = eDocAddress.TaxID;
                        
                    }
                    if (!string.IsNullOrWhiteSpace(symbolKontrahenta))
                    {
                        kontrahent = ZnajdzPodmiot(symbolKontrahenta, ERozpoznajKontrahentaWg.Symbol);
                        break;
                    }
                    else
                    {
                        throw new SystemException("Puste pole symbol kontrahenta (TaxId)");
                    }
                case ERozpoznajKontrahentaWg.Nazwa:
                    // IsNullOrEmpty lets a CompanyName made only of spaces count as present. The
                    // person-name fallback needs both FirstName and LastName, joined by one space.
                    if (!string.IsNullOrEmpty(eDocAddress.CompanyName))
                    {
                        kontrahent = ZnajdzPodmiot(eDocAddress.CompanyName, ERozpoznajKontrahentaWg.Nazwa);
                        break;
                    }
                    else if (!string.IsNullOrEmpty(eDocAddress.FirstName) && !string.IsNullOrEmpty(eDocAddress.LastName))
                    {
                        kontrahent = ZnajdzPodmiot($"{eDocAddress.FirstName} {eDocAddress.LastName}", ERozpoznajKontrahentaWg.Nazwa);
                        break;
                    }
                    else
                    {
                        throw new SystemException("Puste pole Nazwa Kontrahenta");
                    }
                case ERozpoznajKontrahentaWg.NIP:
                    if (!string.IsNullOrEmpty(eDocAddress.TaxID))
                    {
                        kontrahent = ZnajdzPodmiot(eDocAddress.TaxID, ERozpoznajKontrahentaWg.NIP);
                    }
                    else
                    {
                        throw new SystemException("Puste pole NIP");
                    }
                    break;
                case ERozpoznajKontrahentaWg.EMail:
                    if (!string.IsNullOrEmpty(eDocAddress.Email))
                    {
                        kontrahent = ZnajdzPodmiot(eDocAddress.Email, ERozpoznajKontrahentaWg.EMail);
                    }
                    else
                    {
                        throw new SystemException("Puste pole E-mail");
                    }
                    break;
                // Tries keys in a fixed order and stops at the first hit: TaxID as a symbol, TaxID
                // as a NIP, e-mail, company name, then full person name. Empty fields are skipped
                // without throwing, so a fully empty address yields null.
                case ERozpoznajKontrahentaWg.Dowolny:
                    if (!string.IsNullOrEmpty(eDocAddress.TaxID))
                    {
                        kontrahent = ZnajdzPodmiot(eDocAddress.TaxID, ERozpoznajKontrahentaWg.Symbol);
                    }                    
                    if(kontrahent == null)
                    {
                        if(!string.IsNullOrEmpty(eDocAddress.TaxID))
                        {
                            kontrahent = ZnajdzPodmiot(eDocAddress.TaxID, ERozpoznajKontrahentaWg.NIP);
                        }
                    }
                    
                    if(kontrahent == null)
                    {
                        if(!string.IsNullOrEmpty(eDocAddress.Email))
                        {
                            kontrahent = ZnajdzPodmiot(eDocAddress.Email, ERozpoznajKontrahentaWg.EMail);
                        }
                    }

                    if(kontrahent == null)
                    {
                        if(!string.IsNullOrEmpty(eDocAddress.CompanyName))
                        {
                            kontrahent = ZnajdzPodmiot(eDocAddress.CompanyName, ERozpoznajKontrahentaWg.Nazwa);
                        }
                    }
                    
                    if(kontrahent == null)
                    {
                        if(!string.IsNullOrEmpty(eDocAddress.FirstName) && !string.IsNullOrEmpty(eDocAddress.LastName))
                        {
                            kontrahent = ZnajdzPodmiot($"{eDocAddress.FirstName} {eDocAddress.LastName}", ERozpoznajKontrahentaWg.Nazwa);
                        }
                    }

                    break;
                // An unrecognised setting returns null instead of throwing.
                default:
                    return null;

            }

            return kontrahent;
        }

        /// <summary>
        /// Creates a company or a person according to CzyFirma, fills it and saves it. It returns
        /// the stored entity read back by its new Id.
        /// </summary>
        public static dbObl.Podmiot DodajPodmiot(AddressData preKontrahent)
        {
            bool czyFirma = CzyFirma(preKontrahent);
            InsERT.Moria.Klienci.IPodmiot klient = czyFirma ? managerPodmiotow.UtworzFirme() : managerPodmiotow.UtworzOsobe();

            if (!string.IsNullOrWhiteSpace(preKontrahent.Reference))
            {
                // The signature is capped at 64 characters. A 70-character Reference keeps its
                // first 64, and TaxID is used only when Reference is blank.
                klient.Dane.Sygnatura.PelnaSygnatura = preKontrahent.Reference.Length > 64 ? preKontrahent.Reference.Substring(0, 64) : preKontrahent.Reference;
            }
            else if (!string.IsNullOrWhiteSpace(preKontrahent.TaxID))
            {
                klient.Dane.Sygnatura.PelnaSygnatura = preKontrahent.TaxID.Length > 64 ? preKontrahent.TaxID.Substring(0, 64) : preKontrahent.TaxID;
            }

            // An address is added before the data is loaded, so WczytajDaneKontrahenta has an
            // address to fill.
            klient.DodajAdres(null);

            // If loading fails, the unsaved object is disposed and the original exception is
            // rethrown unchanged.
            try
            {
                WczytajDaneKontrahenta(preKontrahent, klient.Dane, czyFirma);
            }
            catch
            {
                klient.Dispose();
                throw;
            }

            // On a failed save, the errors are printed and the object is disposed. The exception
            // text then carries the customer name and the collected errors from
            // Rozszerzenia.getBledy.
            if (!klient.Zapisz())
            {
                klient.WypiszBledy();
                klient.Dispose();
                throw new Exception("Błąd podczas dodawania podmiotu " + PobierzNazweAddressData(preKontrahent) + " - " + Rozszerzenia.getBledy());
            }
            // The Id is read before Dispose. The entity is then re-read through managerPodmiotow
            // so the caller does not get data from the disposed object.
            var nowyId = klient.Dane.Id;
            klient.Dispose();
            return managerPodmiotow.Dane.Wszystkie().FirstOrDefault(x => x.Id == nowyId);
        }
        /// <summary>
        /// Reloads the existing customer for editing and overwrites its data from the address.
        /// Unlike DodajPodmiot, it sets no signature and adds no address.
        /// </summary>
        public static dbObl.Podmiot AktualizujPodmiot(AddressData preKontrahent, dbObl.Podmiot encjaPodmitu)
        {
            var klient = managerPodmiotow.Znajdz(encjaPodmitu);
            try
            {
                bool czyFirma = CzyFirma(preKontrahent);

                WczytajDaneKontrahenta(preKontrahent, klient.Dane, czyFirma);
                if (!klient.Zapisz())
                {
                    klient.WypiszBledy();
                    klient.Dispose();
                    throw new Exception("Błąd podczas aktualizacji podmiotu " + PobierzNazweAddressData(preKontrahent) + ": " + Rozszerzenia.getBledy());
                }

                // As in DodajPodmiot, the Id is taken before Dispose and the entity is read back
                // by that Id.
                var nowyId = klient.Dane.Id;
                klient.Dispose();
                return managerPodmiotow.Dane.Wszystkie().FirstOrDefault(x => x.Id == nowyId);
            }
            catch (Exception ex)
            {
                // Errors from Dispose are swallowed so they do not replace the exception being
                // rethrown.
                try { klient.Dispose(); } catch { }
                throw ex;
            }
        }
    }

}
