/*
 * Maps counterparty data between EDI address records and Nexo subject (Podmiot) entities in both
 * directions. ZnajdzKontrahenta looks up an existing subject according to
 * Ustawienia.RozpoznajKontrahentaWg. DodajPodmiot and AktualizujPodmiot open a subject business
 * object, fill its data through WczytajDaneKontrahenta, save it, dispose it, and return the stored
 * entity fetched again by Id. KonwertujAdresNaEDocument, PobierzEmail, PobierzNumerTelefon and
 * GetStreetNumber build an AddressData from a stored subject. All of them rely on static members
 * shared across NexoHelperCore: managerPodmiotow, managerPanstw, sfera, Ustawienia and the
 * optional Worker used for progress and log messages.
 */
using zenrilor.PreEncjeERP;
using erpLinker_EDI_XML;
using InsERT.Moria.Bank;
using InsERT.Moria.Klienci;
using InsERT.Moria.ModelDanych;
using System;
using System.Linq;

namespace NexoHelper
{
    /// <summary>
    /// Przeładowana klasa pomocnicza zawierająca funkcje do obsługi przekładu dokumentów z różnych formatów na zrozumiałe dla Nexo
    /// </summary>
    public static partial class NexoHelperCore
    {

        #region Prywatne 

        #region Podmioty

        /// <summary>
        /// Funkcja zamienia dane z <see cref="AddressData"/> i wczytuje je do <see cref="Podmiot"/>
        /// </summary>
        /// <param name="preKontrahent"> Kontrahent w formacie z erpLinker_EDI_XML (<see cref="AddressData"/>) </param>
        /// <param name="podmiot"> Subiektowy podmiot </param>
        /// <param name="czyFirma"> Czy Subiektowy Podmiot jest firmą </param>
        private static void WczytajDaneKontrahenta(AddressData preKontrahent, Podmiot podmiot, bool czyFirma )
        {
            // The company branch fills the address name, country and tax number. The person branch
            // fills only first and last name and the street data, so Country and TaxID are ignored
            // for persons. The contact, price-negotiation and bank steps after both branches run
            // for every subject.
            if (czyFirma)
            {
                if (podmiot.AdresPodstawowy == null)
                {
                    podmiot.AdresPodstawowy = new AdresPodmiotu();
                }
                var adres = podmiot.AdresPodstawowy;
                if (!string.IsNullOrWhiteSpace(preKontrahent.CompanyName)) //Ustaw nazwe dla adresu
                {
                    adres.Nazwa = preKontrahent.CompanyName;
                }

                // Szczegoly is replaced by a new empty object on every call, so on an update any
                // earlier detail that the input does not supply, such as NrLokalu or a street
                // missing from the input, is not kept.
                adres.Szczegoly = new AdresSzczegoly();

                if (!string.IsNullOrWhiteSpace(preKontrahent.Street)) //Ustaw Ulice dla adresu
                {
                    adres.Szczegoly.Ulica = preKontrahent.Street;
                }

                if (!string.IsNullOrWhiteSpace(preKontrahent.StreetNumber)) //Ustaw Numer Ulicy dla adresu
                {
                    adres.Szczegoly.NrDomu = preKontrahent.StreetNumber;
                }

                if (!string.IsNullOrWhiteSpace(preKontrahent.PostCode)) //Ustaw Kod Pocztowy dla adresu
                {
                    adres.Szczegoly.KodPocztowy = preKontrahent.PostCode;
                }

                if (!string.IsNullOrWhiteSpace(preKontrahent.City)) //Ustaw Miasto dla adresu
                {
                    adres.Szczegoly.Miejscowosc = preKontrahent.City;
                }

                if (!string.IsNullOrWhiteSpace(preKontrahent.Country))  //Ustaw Państwo
                {
                    // A country that cannot be matched is only logged, and the rest of the data is
                    // still loaded. A VATIN prefix that cannot be matched throws instead.
                    var panstwo = GetPanstwo(preKontrahent.Country);

                    if (panstwo != null)
                    {
                        podmiot.AdresPodstawowy.Panstwo = panstwo;
                    }
                    else
                    {
                        Worker?.ReportProgress(0, new WiadomoscLoga("Błąd ustawiania Państwa dla kontrahenta. Państwo o nazwie \"" + preKontrahent.Country + "\" nie istnieje w bazie Subiekta"));
                    }
                }

                //Obsługa NIP i VATIN
                if (!string.IsNullOrWhiteSpace(preKontrahent.TaxID) && preKontrahent.TaxID.Length > 2)
                {
                    if (Char.IsLetter(preKontrahent.TaxID[0]) && Char.IsLetter(preKontrahent.TaxID[1]))
                    {   //Sprawdzanie czy kontrahent to vatin
                        // Only the first two characters decide the VATIN path, and they are
                        // upper-cased, so a lower-case "de" prefix matches the same country as
                        // "DE".
                        string kod_panstwa = (preKontrahent.TaxID[0] + "" + preKontrahent.TaxID[1])?.ToUpper();
                        // Example: TaxID "DE 12-34" gives kod_panstwa "DE" and nip "1234". If DE
                        // is found, NIPUE becomes "DE1234" and PodatnikUE is set.
                        string nip = preKontrahent.TaxID.Substring(2)?.Replace("-", "")?.Replace(" ", "");
                        // A "PL" prefix is a Polish number written with its country prefix: it
                        // is stored as the NIP, without the prefix.
                        if (kod_panstwa != "PL") //Jesli kolejne dwie literki sa kodem państwa (Vatin uż.)
                        {
                            // The prefix is compared with each country's EU code, upper-cased,
                            // across all countries in the database, and the first match wins.
                            var panstwo = managerPanstw.Dane.Wszystkie().FirstOrDefault(x => x.KodPanstwaUE.ToUpper() == kod_panstwa);

                            if (panstwo != null)
                            {
                                podmiot.PodatnikUE = true;
                                podmiot.PanstwoRejestracji = panstwo;
                                podmiot.NIPUE = kod_panstwa + nip;
                            }
                            else //Nie znaleziono państwa
                            {
                                // This exception is not caught inside this method. DodajPodmiot
                                // and AktualizujPodmiot dispose their business object and rethrow
                                // it, so nothing is saved.
                                throw new Exception($"Nie udało się dodać numeru VATIN, nie znaleziono Państwa o kodzie \"{kod_panstwa}\"");
                            }
                        }
                        else
                        {
                            podmiot.NIP = nip;
                        }
                    }
                    else //Wczytaj NIP zwykły
                    {
                        // A TaxID without two leading letters goes as a whole through
                        // NIP_SameCyfry before being stored as the domestic NIP.
                        podmiot.NIP = NIP_SameCyfry(preKontrahent.TaxID);
                    }
                }

                //Jeśli podmiot jest firmą
                if (!string.IsNullOrWhiteSpace(preKontrahent.CompanyName)) //Dodaj nazwe subiektowi)
                {
                    // The company name is written both as the short name and as the company's own
                    // name, so both stay in step. A blank CompanyName leaves both unchanged.
                    podmiot.NazwaSkrocona = preKontrahent.CompanyName;
                    podmiot.Firma.Nazwa = preKontrahent.CompanyName;
                }
            }
            else
            {
                if (podmiot.AdresPodstawowy == null)
                {
                    podmiot.AdresPodstawowy = new AdresPodmiotu();
                }
                var adres = podmiot.AdresPodstawowy;
                if (!string.IsNullOrWhiteSpace(preKontrahent.FirstName) || !string.IsNullOrWhiteSpace(preKontrahent.LastName)) //Ustaw nazwe dla adresu
                {
                    // Example: FirstName null and LastName "B" give nazwa " B". The address name
                    // is trimmed to "B", but NazwaSkrocona receives the untrimmed " B".
                    var nazwa = preKontrahent.FirstName + " " + preKontrahent.LastName;
                    adres.Nazwa = nazwa.Trim();
                    podmiot.NazwaSkrocona = nazwa;

                    if (!string.IsNullOrWhiteSpace(preKontrahent.FirstName))//Imie kontrahenta
                    {
                        podmiot.Osoba.Imie = preKontrahent.FirstName;
                    }
                    if (!string.IsNullOrWhiteSpace(preKontrahent.LastName))//Nazwisko kontrahenta
                    {
                        podmiot.Osoba.Nazwisko = preKontrahent.LastName;
                    }
                }

                adres.Szczegoly = new AdresSzczegoly();

                if (!string.IsNullOrWhiteSpace(preKontrahent.Street)) //Ustaw Ulice dla adresu
                {
                    adres.Szczegoly.Ulica = preKontrahent.Street;
                }

                if (!string.IsNullOrWhiteSpace(preKontrahent.StreetNumber)) //Ustaw Numer Ulicy dla adresu
                {
                    adres.Szczegoly.NrDomu = preKontrahent.StreetNumber;
                }

                if (!string.IsNullOrWhiteSpace(preKontrahent.PostCode)) //Ustaw Kod Pocztowy dla adresu
                {
                    adres.Szczegoly.KodPocztowy = preKontrahent.PostCode;
                }

                if (!string.IsNullOrWhiteSpace(preKontrahent.City)) //Ustaw Miasto dla adresu
                {
                    adres.Szczegoly.Miejscowosc = preKontrahent.City;
                }
            }

            // Price negotiation is switched on for every subject passing through here, new or
            // updated, whatever the input says.
            podmiot.MozliwoscNegocjacjiCeny = true;

            // The default contact kinds are read once and shared by the e-mail and phone steps
            // below.
            var RodzajeKontaktuDaneDomyslne = sfera.PodajObiektTypu<IRodzajeKontaktu>().DaneDomyslne;

            //Info kontaktowe
            #region Informacje kontaktowe
            try
            {
                #region Email
                // Each contact and bank section has its own try/catch, so a failure is logged and
                // the remaining sections still run.
                if (!String.IsNullOrEmpty(preKontrahent.Email))
                {
                    // Duplicate check: existing contacts whose kind is named "e-mail" are compared
                    // with all spaces removed on both sides. This only works if the default e-mail
                    // kind carries that same name.
                    if (podmiot.Kontakty.Where(k => k.Rodzaj.Nazwa == "e-mail" && k.Wartosc.Replace(" ", "") == preKontrahent.Email.Replace(" ", "")).FirstOrDefault() == null)
                    {
                        var kontakt = new Kontakt();
                        // The contact is added to the collection before its kind and value are
                        // set.
                        podmiot.Kontakty.Add(kontakt);
                        kontakt.Rodzaj = RodzajeKontaktuDaneDomyslne.Email;
                        kontakt.Wartosc = preKontrahent.Email.Replace(" ", "");

                        // The new address becomes primary only when no e-mail contact is already
                        // primary, so repeated imports never take the primary flag from an
                        // existing address.
                        if (podmiot.Kontakty.Where(k => k.Rodzaj.Nazwa == "e-mail" && k.Podstawowy).FirstOrDefault() == null)
                        {
                            kontakt.Podstawowy = true;
                        }
                        else
                        {
                            kontakt.Podstawowy = false;
                        }
                    }
                }
                #endregion
            }
            catch (Exception ex) { Worker?.ReportProgress(0, new WiadomoscLoga($"Błąd podczas dodawania e-maila kontrahenta: {ex.Message}", ERodzajInfo.Blad)); }

            try
            {
                #region Telefon
                if (!String.IsNullOrWhiteSpace(preKontrahent.Phone))
                {
                    // Phone numbers are compared and stored with spaces and dashes removed. For
                    // example, "12 34-56" matches an existing "123456" and is not added again.
                    if (podmiot.Kontakty.Where(k => k.Rodzaj.Nazwa == "telefon" && k.Wartosc.Replace(" ", "").Replace("-", "") == preKontrahent.Phone.Replace(" ", "").Replace("-", "")).FirstOrDefault() == null)
                    {
                        var kontakt = new Kontakt();
                        podmiot.Kontakty.Add(kontakt);
                        kontakt.Rodzaj = RodzajeKontaktuDaneDomyslne.Telefon;
                        kontakt.Wartosc = preKontrahent.Phone.Replace(" ", "").Replace("-", "");

                        // The primary flag follows the same rule as for e-mail: it is set only if
                        // no phone contact is primary yet.
                        if (podmiot.Kontakty.Where(k => k.Rodzaj.Nazwa == "telefon" && k.Podstawowy).FirstOrDefault() == null)
                        {
                            kontakt.Podstawowy = true;
                        }
                        else
                        {
                            kontakt.Podstawowy = false;
                        }
                    }
                }
                #endregion
            }
            catch (Exception ex) { Worker?.ReportProgress(0, new WiadomoscLoga($"Błąd podczas dodawania telefonu kontrahenta: {ex.Message}", ERodzajInfo.Blad)); }
            #endregion

            //Rachunki bankowe
            #region Rachunki bankowe

            try
            {
                if (!String.IsNullOrWhiteSpace(preKontrahent.BankAccount_Number))
                {
                    // Example: "12-34 56" becomes "123456". The comparison with
                    // NumerBezSeparatorow ignores letter case, so an account already present in
                    // any case is not added a second time.
                    var numerOczyszczony = preKontrahent.BankAccount_Number.Replace("-","").Replace(" ","");
                    if (podmiot.Rachunki.FirstOrDefault(x => x.NumerBezSeparatorow.ToLower() == numerOczyszczony.ToLower()) == null)
                    {
                        //Jeśli nie ma takiego rachunku
                        var rachunek = new RachunekBankowy();
                        // The account is attached before its SWIFT code is resolved. If creating
                        // the code fails, the account stays on the subject without one, and only
                        // the error is logged.
                        podmiot.Rachunki.Add(rachunek);
                        rachunek.Numer = numerOczyszczony;

                        // Bank name fallback: BankAccount_Name, then BankAccount_BIC, then an
                        // empty string, so Nazwa is never left null.
                        var nazwaBanku = preKontrahent.BankAccount_Name;
                        if (string.IsNullOrWhiteSpace(nazwaBanku))
                            nazwaBanku = preKontrahent.BankAccount_BIC;
                        if (string.IsNullOrWhiteSpace(nazwaBanku))
                            nazwaBanku = "";

                        rachunek.Nazwa = nazwaBanku;

                        if (!String.IsNullOrWhiteSpace(preKontrahent.BankAccount_BIC))
                        {
                            var kodySWIFT = sfera.PodajObiektTypu<IKodySWIFT>();
                            // The BIC is matched against existing SWIFT codes ignoring case, so a
                            // code that differs only in case is reused and not created again.
                            var SWIFT = kodySWIFT.Dane.Wszystkie().FirstOrDefault(x => x.Kod.ToLower() == preKontrahent.BankAccount_BIC.ToLower());

                            if (SWIFT == null)
                            {
                                //Jesli nie ma wczesniej takiego obiektu
                                //zapisz go, zeby móc jego Id pobrać
                                var dodaj = kodySWIFT.Utworz();
                                dodaj.Dane.NazwaBanku = nazwaBanku;
                                dodaj.Dane.Kod = preKontrahent.BankAccount_BIC;
                                // On a failed save, errors are printed before Dispose, and the
                                // exception carries the collected error text. The catch below
                                // turns that exception into a log entry.
                                if (!dodaj.Zapisz())
                                {
                                    dodaj.WypiszBledy();
                                    dodaj.Dispose();
                                    throw new Exception($"Nie udało się dodać kodu SWIFT \"{preKontrahent.BankAccount_BIC}\": {Rozszerzenia.getBledy()}");
                                }
                                var id = dodaj.Dane.Id;
                                dodaj.Dispose();

                                // The code is read again by Id from the data set so that the
                                // account refers to the stored entity, not to the disposed
                                // business object.
                                SWIFT = kodySWIFT.Dane.Wszystkie().FirstOrDefault(x => x.Id == id);
                            }

                            if (SWIFT != null)
                            {
                                rachunek.KodSWIFT = SWIFT;
                            }
                        }
                    }
                }
            }
            catch (Exception ex) { Worker?.ReportProgress(0, new WiadomoscLoga($"Błąd podczas dodawania rachunku bankowego kontrahenta: {ex.Message}", ERodzajInfo.Blad)); }
            #endregion 

        }


        #endregion


        #region Pobierz dane kontakotwe z Podmiotu

        public static string PobierzEmail(Podmiot podmiot)
        {
            // Contacts are sorted with primary ones first and then filtered to the "e-mail" kind,
            // so a primary address wins and otherwise the first e-mail in collection order is
            // returned. The result is null when there are no contacts or no e-mail.
            return podmiot.Kontakty?.OrderByDescending(x => x.Podstawowy)?.Where(x => x.Rodzaj.Nazwa == "e-mail")?.FirstOrDefault()?.Wartosc;
        }

        public static string PobierzNumerTelefon(Podmiot podmiot)
        {
            // Same selection as PobierzEmail, applied to contacts of the "telefon" kind.
            return podmiot.Kontakty?.OrderByDescending(x => x.Podstawowy)?.Where(x => x.Rodzaj.Nazwa == "telefon")?.FirstOrDefault()?.Wartosc;
        }

        #endregion

        #region Adres
        /// <summary>
        /// Examples: NrDomu "12" and NrLokalu "5" give "12/5". "12" with a blank NrLokalu gives
        /// "12". A blank NrDomu with "5" gives "5". When both are blank, NrDomu is returned as it
        /// is, which may be null or whitespace, and "" is returned only for a null address.
        /// </summary>
        private static string GetStreetNumber(AdresSzczegoly adres)
        {
            if (adres != null)
            {
                if (!String.IsNullOrWhiteSpace(adres.NrDomu) && !String.IsNullOrWhiteSpace(adres.NrLokalu))
                    return adres.NrDomu + "/" + adres.NrLokalu;
                else if (String.IsNullOrWhiteSpace(adres.NrLokalu))
                    return adres.NrDomu;
                else if (!String.IsNullOrWhiteSpace(adres.NrLokalu))
                    return adres.NrLokalu;
            }

            return "";
        }
        #endregion

        #region EDocument
        /// <summary>
        /// Konwertuje dane z <see cref="Podmiot"/> na <see cref="AddressData"/>
        /// </summary>
        /// <param name="podmiot"> </param>
        /// <returns> </returns>
        private static AddressData KonwertujAdresNaEDocument(Podmiot podmiot)
        {
            if (podmiot != null)
            {
                // The short name goes to CompanyName for persons as well as companies. Bank
                // account data is not mapped back.
                var address = new AddressData()
                {
                    City = podmiot.AdresPodstawowy?.Szczegoly?.Miejscowosc,
                    CompanyName = podmiot.NazwaSkrocona,
                    Country = podmiot.AdresPodstawowy?.Panstwo?.Nazwa,
                    Email = PobierzEmail(podmiot),
                    Phone = PobierzNumerTelefon(podmiot),
                    FirstName = podmiot.Osoba?.Imie,
                    LastName = podmiot.Osoba?.Nazwisko,
                    PostCode = podmiot.AdresPodstawowy?.Szczegoly?.KodPocztowy,
                    Street = podmiot.AdresPodstawowy?.Szczegoly?.Ulica,
                    StreetNumber = GetStreetNumber(podmiot.AdresPodstawowy?.Szczegoly)
                };

                //VATIN
                if (!string.IsNullOrWhiteSpace(podmiot.NIPSformatowany))
                {
                    address.TaxID = podmiot.NIPSformatowany;
                }
                else if (!string.IsNullOrWhiteSpace(podmiot.NIPUE))
                {
                    address.TaxID = podmiot.NIPUE;
                }

                return address;
            }

            // A null subject yields null, not an empty AddressData, so callers must check the
            // result.
            return null;
        }

        #region AddresData
        /// <summary>
        /// Zwraca nazwę kontrahenta opartą o informacje z <see cref="AddressData"/>
        /// </summary>
        /// <param name="data"> </param>
        /// <returns> </returns>
        private static string PobierzNazweAddressData(AddressData data)
        {
            // Fallback chain: company name, "First Last" when both names are present, either name
            // alone, tax ID, e-mail, and finally "---". The result is therefore never blank.
            // Example: only LastName "B" and Email set gives "B".
            if (!string.IsNullOrWhiteSpace(data.CompanyName))
            {
                return data.CompanyName;
            }
            else if (!string.IsNullOrWhiteSpace(data.FirstName) && !string.IsNullOrWhiteSpace(data.LastName))
            {
                return data.FirstName + " " + data.LastName;
            }
            else if (!string.IsNullOrWhiteSpace(data.FirstName))
            {
                return data.FirstName;
            }
            else if (!string.IsNullOrWhiteSpace(data.LastName))
            {
                return data.LastName;
            }
            else if (!string.IsNullOrWhiteSpace(data.TaxID))
            {
                return data.TaxID;
            }
            else if (!string.IsNullOrWhiteSpace(data.Email))
            {
                return data.Email;
            }

            return "---";
        }
        /// <summary>
        /// Metoda sprawdza czy na podstawie informacji z obiektu AddressData można wnioskować o tym czy podmiot jest firmą czy nie
        /// </summary>
        /// <param name="data">Obiekt AddressData</param>
        /// <returns></returns>
        private static bool CzyFirma(AddressData data)
        {
            // A tax ID or a company name means a company, and a first or last name without either
            // means a person. A record with none of these is treated as a company. Example:
            // FirstName and Email only gives false.
            if (!string.IsNullOrWhiteSpace(data.TaxID))
            {
                return true;
            }
            else if (!string.IsNullOrWhiteSpace(data.CompanyName))
            {
                return true;
            }
            else if (!string.IsNullOrWhiteSpace(data.FirstName))
            {
                return false;
            }
            else if (!string.IsNullOrWhiteSpace(data.LastName))
            {
                return false;
            }
            return true;
        }
        #endregion

        #endregion

        #endregion

        #region Publiczne 

        #region ZNAJDŹ

        /// <summary>
        /// Znajdź subiektowy podmiot na podstawie linii pod <see cref="PreKlient"/>
        /// </summary>
        /// <param name="preKontrahent"> <see cref="PreKlient"/> na podstawie którego szukamy </param>
        /// <returns> </returns>
        public static Podmiot ZnajdzKontrahenta(PreKlient preKontrahent)
        {
            Podmiot podmiot = null;

            // In the single-field modes, an empty field throws SystemException instead of
            // returning null. Whether a subject is found is left to ZnajdzPodmiot.
            switch (Ustawienia.RozpoznajKontrahentaWg)
            {
                case ERozpoznajKontrahentaWg.Symbol:
                    if (!String.IsNullOrEmpty(preKontrahent.Symbol))
                    {
                        podmiot = ZnajdzPodmiot(preKontrahent.Symbol, ERozpoznajKontrahentaWg.Symbol);
                        return podmiot;
                    }
                    else
                        throw new SystemException("Puste pole symbol kontrahenta");

                case ERozpoznajKontrahentaWg.Nazwa:
                    if (!String.IsNullOrEmpty(preKontrahent.Nazwa))
                    {
                        podmiot = ZnajdzPodmiot(preKontrahent.Nazwa, ERozpoznajKontrahentaWg.Nazwa);
                        return podmiot;
                    }
                    else
                        throw new SystemException("Puste pole Nazwa Kontrahenta");

                case ERozpoznajKontrahentaWg.NIP:
                    if (!String.IsNullOrEmpty(preKontrahent.NIP))
                    {
                        podmiot = ZnajdzPodmiot(preKontrahent.NIP, ERozpoznajKontrahentaWg.NIP);
                        return podmiot;
                    }
                    else
                        throw new SystemException("Puste pole NIP");

                case ERozpoznajKontrahentaWg.EMail:
                    if (!String.IsNullOrEmpty(preKontrahent.Email))
                    {
                        podmiot = ZnajdzPodmiot(preKontrahent.Email, ERozpoznajKontrahentaWg.EMail);
                        return podmiot;
                    }
                    else
                        throw new SystemException("Puste pole E-mail");

                // Dowolny tries, in order, Symbol, NIP as a tax number, NIP compared as a symbol,
                // Email and Nazwa. It stops at the first hit and returns null if all of them miss
                // or all fields are empty, without throwing.
                case ERozpoznajKontrahentaWg.Dowolny:

                    if (!String.IsNullOrEmpty(preKontrahent.Symbol))
                    {
                        podmiot = ZnajdzPodmiot(preKontrahent.Symbol, ERozpoznajKontrahentaWg.Symbol);
                    }

                    if (podmiot == null && !String.IsNullOrEmpty(preKontrahent.NIP))
                    {
                        podmiot = ZnajdzPodmiot(preKontrahent.NIP, ERozpoznajKontrahentaWg.NIP);
                    }

                    if (podmiot == null && !String.IsNullOrEmpty(preKontrahent.NIP))
                    {
                        podmiot = ZnajdzPodmiot(preKontrahent.NIP, ERozpoznajKontrahentaWg.Symbol);
                    }

                    if (podmiot == null && !String.IsNullOrEmpty(preKontrahent.Email))
                    {
                        podmiot = ZnajdzPodmiot(preKontrahent.Email, ERozpoznajKontrahentaWg.EMail);
                    }

                    if (podmiot == null && !String.IsNullOrEmpty(preKontrahent.Nazwa))
                    {
                        podmiot = ZnajdzPodmiot(preKontrahent.Nazwa, ERozpoznajKontrahentaWg.Nazwa);
                    }
                    return podmiot;

                // Any other setting value returns null, so no subject is found.
                default:
                    return null;
            }
        }

        #endregion

        #region DODAJ/AKTUALIZUJ

        /// <summary>
        /// Dodaje subiektowy podmiot na podstawie linii pod <see cref="PreKlient"/>
        /// </summary>
        /// <param name="preKontrahent"> <see cref="PreKlient"/> na podstawie którego dodajemy </param>
        /// <returns> </returns>
        public static Podmiot DodajPodmiot(PreKlient preKontrahent)
        {
            // New subjects are always created as companies. A person's data then goes into this
            // company object through the fill step.
            var podmiot = managerPodmiotow.UtworzFirme();

            // The symbol is cut to its first 64 characters. For example, a 70-character symbol
            // keeps characters 1 to 64.
            if (Funkcje.IsNotEmpty(preKontrahent.Symbol))//jeżeli wartość istnieje
                podmiot.Dane.Sygnatura.PelnaSygnatura = preKontrahent.Symbol.Length > 64 ? preKontrahent.Symbol.Substring(0, 64) : preKontrahent.Symbol;

            // An address is added before filling, so the fill step finds AdresPodstawowy already
            // in place.
            podmiot.DodajAdres();

            try
            {
                // The PreKlient and the entity podmiot.Dane are passed to WczytajDaneKontrahenta.
                WczytajDaneKontrahenta(preKontrahent, podmiot.Dane);
            }
            catch
            {
                podmiot.Dispose();
                throw;
            }

            if (podmiot.Zapisz() == false)
            {
                // Errors are printed before Dispose, and the exception text includes the collected
                // errors from Rozszerzenia.getBledy.
                podmiot.WypiszBledy();
                podmiot.Dispose();
                throw new Exception("Błąd podczas dodawania podmiotu " + preKontrahent.Nazwa + " - " + Rozszerzenia.getBledy());
            }
            else
            {
                // The Id is read before Dispose. The subject is then fetched again from the
                // manager's data set, so the caller gets an entity that does not depend on the
                // disposed object. FirstOrDefault returns null if it cannot be found.
                var idPodmiotu = podmiot.Dane.Id;
                podmiot.Dispose();
                return managerPodmiotow.Dane.Wszystkie().FirstOrDefault(x => x.Id == idPodmiotu);
            }
        }


        public static Podmiot AktualizujPodmiot(PreKlient preKontrahent, Podmiot encjaPodmitu)
        {
            // The existing entity is opened as a business object through managerPodmiotow.Znajdz,
            // and the new data is written over it.
            var podmiot = managerPodmiotow.Znajdz(encjaPodmitu);

            try
            {
                WczytajDaneKontrahenta(preKontrahent, podmiot.Dane);

                if (podmiot.Zapisz() == false)
                {
                    podmiot.WypiszBledy();
                    podmiot.Dispose();
                    throw new Exception("Błąd podczas aktualizacji podmiotu " + preKontrahent.Nazwa + " - " + Rozszerzenia.getBledy());
                }
                else
                {
                    var idPodmiotu = podmiot.Dane.Id;
                    podmiot.Dispose();
                    return managerPodmiotow.Dane.Wszystkie().FirstOrDefault(x => x.Id == idPodmiotu);
                }
            } catch (Exception e)
            {
                // When the save fails, the object was already disposed before the throw, so this
                // Dispose runs a second time. Any error from it is swallowed so that the exception
                // caught here is the one rethrown.
                try
                {
                    podmiot.Dispose();
                }
                catch { }
                throw e;
            }
                     
        }



        #endregion

        #endregion

    }
}
