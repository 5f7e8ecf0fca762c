using System;
using System.Collections.Generic;
using SQLite;

namespace BribeVo
{
    /// <summary>
    /// A downloadable content file (catalogue, pictures, videos); Updates are files that patch it.
    /// </summary>
    public class Datei
    {
        [PrimaryKey]
        public int ID { get; set; }
        public string Name { get; set; }
        public int Katalogversion_ID { get; set; }
        public string ContentTyp { get; set; }
        public DateTime? Gueltig_Von { get; set; }
        public DateTime? Gueltig_Bis { get; set; }
        public long Compressed { get; set; }
        public long Uncompressed { get; set; }
        public int Aktiv { get; set; }
        public string Version { get; set; }
        public string Typ { get; set; }
        public int? Parent { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        [Ignore]
        public List<Datei> Updates { get; set; } = new List<Datei>();
    }

    /// <summary>
    /// The files of one catalogue version.
    /// </summary>
    public class Package
    {
        public string KatalogVersion { get; set; }
        public string Version { get; set; }
        public DateTime? GueltigVon { get; set; }
        public DateTime? GueltigBis { get; set; }
        public List<Datei> Dateien { get; set; } = new List<Datei>();
    }

    /// <summary>
    /// The parsed file list: one package per catalogue version.
    /// </summary>
    public class Filelist
    {
        public List<Package> Packages { get; set; } = new List<Package>();
    }
}
