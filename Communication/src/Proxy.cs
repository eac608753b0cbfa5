/// <summary>
/// Holds proxy settings as plain properties. The constructor starts in Automatic mode on port 8080,
/// with credentials off and an empty address, user name, password and domain. NoProxy is an alias
/// with the same value as Disabled.
/// </summary>
public class Proxy
{
    public Proxy()
    {
        UsingProxy = UsingProxyEnum.Automatic;
        Adress = string.Empty;
        Port = 8080;
        IsUsingCredentials = false;
        UserName = string.Empty;
        PassWord = string.Empty;
        Domain =string.Empty;
    }
    public UsingProxyEnum UsingProxy
    {
        get;
        set;
    }
    public string Adress
    {
        get;
        set;
    }

    public int Port
    {
        get;
        set;
    }

    public bool IsUsingCredentials
    {
        get;
        set;
    }
    public string UserName
    {
        get;
        set;
    }
    public string PassWord
    {
        get;
        set;
    }
    public string Domain
    {
        get;
        set;
    }
    public enum UsingProxyEnum
    {
        Automatic,
        Disabled,
        Enabled,
        NoProxy = Disabled
    }    
}
