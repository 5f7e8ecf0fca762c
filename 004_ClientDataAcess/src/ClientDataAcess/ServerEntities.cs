namespace ClientDataAcess
{
    // Server entities the DTOs and navigation properties name; no client code reads their members.
    public class Frage { }
    public class BonusBild { }
    public class BonusVideo { }
    public class BonusThema { }
    public class Fahrerlaubnisklasse { }
    public class Administrator { }
    public class Ausbaustufe { }
    public class Ausbildungsklasse { }
    public class Fahrschule { }
}
