namespace BribeVo
{
    /// <summary>
    /// A learning box and how many questions it holds (also used as a plain count row).
    /// </summary>
    public class Kasten
    {
        public int Nr { get; set; }
        public int AnzahlFragen { get; set; }
    }
}
