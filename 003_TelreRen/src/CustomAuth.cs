/// <summary>
/// Plain holder for a user name, a password and an optional remember-me flag, with no logic.
/// </summary>
public class CustomAuth
{
    public string Password { get; set; }
    public bool? RememberMe { get; set; }
    public string UserName { get; set; }
}
