/*
 * Holds progress for two levels, each a description plus a percentage, with -1 marking a level not
 * yet set; percentages given as an index and max are converted through LiczProcent. NexoUzytkownik
 * pairs a login with a Nazwa value.
 */
using System;

namespace NexoImporterFakturXML
{
    public class ReportProgresDoubleInfo
    {
        public String Desc1 { get; set; }
        public String Desc2 { get; set; }
        /// <summary>
        /// Stays -1 until a constructor or setter assigns it, so an unset level differs from 0.
        /// </summary>
        public int Percentage1 { get; set; } = -1;
        public int Percentage2 { get; set; } = -1;

        public ReportProgresDoubleInfo() { }

        public ReportProgresDoubleInfo(string desc1, string desc2, int percentage1, int percentage2)
        {
            this.Desc1 = desc1;            
            this.Desc2 = desc2;
            this.Percentage1 = percentage1;
            this.Percentage2 = percentage2;
        }

        /// <summary>
        /// Dodaje również obliczenie procenta.
        /// </summary>
        public ReportProgresDoubleInfo(string desc1, int index, int max)
        {
            // Only the first level is filled here; Desc2 stays null and Percentage2 stays -1.
            this.Desc1 = desc1;
            this.Percentage1 = zenrilor.PreEncjeERP.Funkcje.LiczProcent(index, max);
        }

        public void SetProgress1(int index, int max)
        {
            this.Percentage1 = zenrilor.PreEncjeERP.Funkcje.LiczProcent(index, max);
        }

        /// <summary>
        /// Updates the percentage only; Desc2 must be changed through its property.
        /// </summary>
        public void SetProgress2(int index, int max)
        {
            this.Percentage2 = zenrilor.PreEncjeERP.Funkcje.LiczProcent(index, max);
        }
    }

    class NexoUzytkownik
    {
        public String Login { get; set; }
        public String Nazwa { get; set; }

        public NexoUzytkownik() { }
        public NexoUzytkownik(String login, String nazwa)
        {
            this.Login = login;
            this.Nazwa = nazwa;
        }
    }
}
