/*
 * Copies a client's name, address, country, tax number, e-mail and phone from a PreKlient onto a
 * Podmiot, mostly skipping blank source values so existing data is not overwritten. The country is
 * looked up with GetPanstwo, and lookup or contact failures are reported through Worker instead of
 * being thrown. A contact is added only when the Podmiot has no contact of the same kind with the
 * same normalized value.
 */
using zenrilor.PreEncjeERP;
using InsERT.Moria.Klienci;
using InsERT.Moria.ModelDanych;
using System;
using System.Linq;


namespace NexoHelper
{
    public static partial class NexoHelperCore
    {
        /// <summary>
        /// Fills the given Podmiot in place and returns nothing; it reads the shared sfera for
        /// default contact kinds.
        /// </summary>
        private static void WczytajDaneKontrahenta(PreKlient preKontrahent, Podmiot podmiot)
        {

            // The whole address block depends on the short name, so a client without Nazwa gets no
            // address changes here.
            if (!string.IsNullOrWhiteSpace(preKontrahent.Nazwa))
            {
                if (podmiot.AdresPodstawowy == null)
                {
                    podmiot.AdresPodstawowy = new AdresPodmiotu();
                }

                if (!string.IsNullOrWhiteSpace(preKontrahent.NazwaPelna))
                {
                    podmiot.AdresPodstawowy.Nazwa = preKontrahent.NazwaPelna;
                }

                // Replacing Szczegoly always clears the existing street, city and postcode, even
                // when the matching source value is blank.
                podmiot.AdresPodstawowy.Szczegoly = new AdresSzczegoly();

                if (!string.IsNullOrWhiteSpace(preKontrahent.AdresGlowny?.Ulica))
                {
                    podmiot.AdresPodstawowy.Szczegoly.Ulica = preKontrahent.AdresGlowny?.Ulica;
                }

                if (!string.IsNullOrWhiteSpace(preKontrahent.AdresGlowny?.Miasto))
                {
                    podmiot.AdresPodstawowy.Szczegoly.Miejscowosc = preKontrahent.AdresGlowny?.Miasto;
                }

                if (!string.IsNullOrWhiteSpace(preKontrahent.AdresGlowny?.Kod))
                {
                    podmiot.AdresPodstawowy.Szczegoly.KodPocztowy = preKontrahent.AdresGlowny?.Kod;
                }
            }

            // A country name with no match in the database is logged and leaves the current
            // country untouched.
            if (preKontrahent.AdresGlowny != null && preKontrahent.AdresGlowny.Panstwo.IsNotEmpty())
            {
                var p = GetPanstwo(preKontrahent.AdresGlowny.Panstwo);

                if (p != null)
                {
                    podmiot.AdresPodstawowy.Panstwo = p;
                    podmiot.PanstwoRejestracji = p;
                    // For an EU country other than Poland, the EU tax number is the country code
                    // plus the cleaned NIP, e.g. code "DE" and "123456789" give "DE123456789".
                    if (p.CzlonekUE && p.Nazwa.ToLower() != "polska")
                    {
                        podmiot.NIP = "";
                        podmiot.NIPUE = p.KodPanstwaUE + preKontrahent.NipCzysty;
                    }
                }
                else
                {
                    Worker?.ReportProgress(0, new WiadomoscLoga("Błąd ustawiania Państwa dla kontrahenta. Państwo o nazwie \"" + preKontrahent.AdresGlowny.Panstwo + "\" nie istnieje w bazie Subiekta", ERodzajInfo.Blad));
                }
            }

            // This step runs after the country step, so a non-blank NipCzysty still ends up in NIP
            // even where it was just cleared for an EU country.
            if (!string.IsNullOrWhiteSpace(preKontrahent.NipCzysty))
            {
                podmiot.NIP = preKontrahent.NipCzysty;
            }

            if (!string.IsNullOrWhiteSpace(preKontrahent.Nazwa))
            {
                podmiot.NazwaSkrocona = preKontrahent.Nazwa;
            }

            podmiot.MozliwoscNegocjacjiCeny = true;
            // The default contact kinds supply the Rodzaj given to the new e-mail and phone
            // contacts.
            var defRodzKontaktu = sfera.PodajObiektTypu<IRodzajeKontaktu>().DaneDomyslne;


            try
            {
                if(preKontrahent.Email.IsNotEmpty() && podmiot.Kontakty.Where(k => (k.Rodzaj.Nazwa == "e-mail" && k.Wartosc.Replace(" ", "") == preKontrahent.Email.Replace(" ", ""))).FirstOrDefault() == null)
                {
                    var kontakt = new Kontakt();
                    podmiot.Kontakty.Add(kontakt);
                    kontakt.Rodzaj = defRodzKontaktu.Email;
                    kontakt.Wartosc = preKontrahent.Email.Replace(" ", "");

                    // The new e-mail becomes the primary one only if the Podmiot has no primary
                    // e-mail yet.
                    if(podmiot.Kontakty.Where(k => (k.Rodzaj.Nazwa == "e-mail" && k.Podstawowy == true)).FirstOrDefault() == null)
                    {
                        kontakt.Podstawowy = true;
                    }
                    else
                    {
                        kontakt.Podstawowy = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure is only logged, so the phone step below still runs.
                Worker?.ReportProgress(0, new WiadomoscLoga($"Błąd podczas dodawania e-maila kontrahenta {preKontrahent.Nazwa}: {ex.Message}", ERodzajInfo.Blad));
            }

            try
            {
                // The phone number is compared and stored with spaces and hyphens removed, so
                // "600-123 456" becomes "600123456".
                if (!string.IsNullOrWhiteSpace(preKontrahent.Telefon) && podmiot.Kontakty.Where(k => (k.Rodzaj.Nazwa == "telefon" && k.Wartosc.Replace(" ", "").Replace("-", "") == preKontrahent.Telefon.Replace(" ", "").Replace("-", ""))).FirstOrDefault() == null)
                {
                    var kontakt = new Kontakt();
                    podmiot.Kontakty.Add(kontakt);
                    kontakt.Rodzaj = defRodzKontaktu.Telefon;
                    kontakt.Wartosc = preKontrahent.Telefon.Replace(" ", "").Replace("-", "");

                    if (podmiot.Kontakty.Where(k => (k.Rodzaj.Nazwa == "telefon" && k.Podstawowy == true)).FirstOrDefault() == null)
                    {
                        kontakt.Podstawowy = true;
                    }
                    else
                    {
                        kontakt.Podstawowy = false;
                    }
                }
            }
            catch (Exception ex)
            {
                Worker?.ReportProgress(0, new WiadomoscLoga($"Błąd podczas dodawania telefonu kontrahenta {preKontrahent.Nazwa}: {ex.Message}", ERodzajInfo.Blad));
            }
            

        }
    }


}
