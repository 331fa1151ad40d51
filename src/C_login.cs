/// <summary>
/// Plain data holder with public fields t, p, n and roomid.
/// </summary>
public class C_login {
    public string t;
    public int p;
    public string n;
    public int roomid;
}
