/*
 * SQLite entity that pairs a primary-key Kuerzel with a Text.
 */
using System;
using SQLite;


namespace BribeVo
{
	public class Sprache
	{
        [PrimaryKey]
        public String Kuerzel { get; set; }
        public String Text { get; set; }

		public Sprache() {
		}
	}
}
