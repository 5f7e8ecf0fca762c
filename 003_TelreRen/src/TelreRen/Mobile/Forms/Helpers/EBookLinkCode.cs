/*
 * Builds e-book links whose path segment is a label plus the current UTC time, Base64-encoded and
 * URL-escaped; KodiereLink chooses the label and page format from the book name.
 */
using System;
using System.Globalization;
using System.Text;

namespace TelreRen.Mobile.Forms.Helpers
{
    public class EBookLinkCode
    {
        private const string UrlBase = @"/Ebooks/";

        public static string KodiereMitZeit(string wert) => KodiereMitZeit(wert, DateTime.Now);

        /// <summary>
        /// Encodes "wert#time", where time is the UTC value in the invariant "u" pattern yyyy-MM-dd
        /// HH:mm:ssZ. Uri.EscapeDataString percent-encodes the Base64 characters +, / and =.
        /// </summary>
        public static string KodiereMitZeit(string wert, DateTime date)
        {
            return Uri.EscapeDataString(Convert.ToBase64String(Encoding.UTF8.GetBytes(
                $@"{wert}#{date
                    .ToUniversalTime()
                    .ToString("u", CultureInfo.InvariantCulture)
                }")));
        }

        /// <summary>
        /// Trailing slashes are trimmed from host before joining. The default form uses an
        /// index.html fragment. The later checks compare buch exactly and case-sensitively and
        /// override it, so an unmatched name keeps the default, and a null buch throws at the first
        /// Equals.
        /// </summary>
        public static string KodiereLink(string host, string buch, string eSeite)
        {
            host = host.TrimEnd('/');
            var link = $@"{host}{UrlBase}{KodiereMitZeit($"ebookB2017")
                }/index.html#{eSeite
                }";
            if (buch.Equals("Motorrad") || buch.Equals("A") || buch == "Lehrbuch A")
            {
                link = $@"{host}{UrlBase}{KodiereMitZeit($"ebookA")
                }/page{eSeite
                }.html";
            }
            if (buch.Equals("LBMOFA") || buch == "Lehrbuch Mofa")
            {
                link = $@"{host}{UrlBase}{KodiereMitZeit($"ebookMofa")
                }/page{eSeite
                }.html";
            }
            if (buch.Equals("LBC") || buch == "Lehrbuch C")
            {
               link = $@"{host}{UrlBase}{KodiereMitZeit($"ebookC2017")
                }//index.html#{eSeite
                }";
            }
            if (buch.Equals("LBD") || buch == "Lehrbuch D")
            {
                link = $@"{host}{UrlBase}{KodiereMitZeit($"ebookD2017")
                }//index.html#{eSeite
                }";
            }
            if (buch.Equals("LBT") || buch == "Lehrbuch T")
            {
                link = $@"{host}{UrlBase}{KodiereMitZeit($"ebookT")
                }//index.html#{eSeite
                }";
            }

            return link;
        }
    }
}
