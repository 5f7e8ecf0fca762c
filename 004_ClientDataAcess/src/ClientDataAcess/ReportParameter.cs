/*
 * Pairs an email address and a Zyklus value with a Fahrschule.
 */
namespace ClientDataAcess
{
    public class ReportParameter
    {
        public int Id { get; set; }
        public string Email { get; set; }
        public int Zyklus { get; set; }
    
        public virtual Fahrschule Fahrschule { get; set; }
    }
}
