/*
 * SQLite row for a learning box: how many questions it holds against the total, a loader for its
 * questions, and non-stored display values derived from that ratio. A zero AnzahlAlleFragen makes
 * decimal division throw DivideByZeroException, which each getter catches and turns into 0.
 */
using System;
using System.Collections.Generic;
using SQLite;
using System.Threading.Tasks;

namespace TelreRen.Mobile.Forms
{    
    public class Kasten
	{
		[PrimaryKey]
        public int Nr { get; set; }
        public int AnzahlFragen { get; set; }
        public int AnzahlAlleFragen { get; set; }
        [Ignore]
        public List<Frage> Fragen { get; set; }
        [Ignore]
        public string Text
        {
            get
            {
                return AnzahlFragen.ToString();
            }
        }

        public Kasten()
        {
        }

        public async Task LoadFragenAsync()
        {
            Fragen = await DBController.GetFragenInKastenAsync(Nr);
        }

        [Ignore]
        public string ImageName
        {
            get
            {
                // Picks one of six icons in steps of about 16.66 points: 50 gives step 3, while
                // 100 gives 6.002, which is clamped to 5.
                var step = (int) Math.Floor(Prozent / 16.66);
                if (step > 5) step = 5;
                return "icon_lernkartei-" + step + ".png";
            }
        }

        [Ignore]
        public int Prozent
        {
            get
            {
                try
                {
                    // The ratio is rounded to two places before scaling, e.g. 1 of 3 gives 0.33
                    // and so 33.
                    return (int)(Math.Round((decimal)AnzahlFragen / (decimal)AnzahlAlleFragen, 2) * 100);
                }
                catch
                {
                    return 0;
                }
            }
        }

        [Ignore]
        public decimal Progress
        {
            get
            {
                try
                {
                    // Unrounded fraction, e.g. 1 of 3 gives 0.333….
                    return (decimal)AnzahlFragen / (decimal)AnzahlAlleFragen;
                }
                catch
                {
                    return (decimal)0;
                }
            }
        }

        [Ignore]
        public string Fortschritt
        {
            get
            {
                try
                {
                    return $"{(int)(Math.Round((decimal)AnzahlFragen / (decimal)AnzahlAlleFragen, 2) * 100)}%";
                }
                catch
                {
                    return "0%";
                }
            }
        } 

        [Ignore]
        public bool ProgressVisible
        {
            get
            {
                return true;
            }
        }
    }
}
