/// <summary>
/// Plain data holder with public fields t, p and n.
/// </summary>
public class C_out{
    public string t;
    public int p;
    public string n;
}
