/// <summary>
/// InitSocket reads err messages into this and shows c in a tip.
/// </summary>
public class C_error{
    public string t;
    public string c;
}
