/// <summary>
/// Data holder; its fields t, p and a match the move message's keys.
/// </summary>
public class C_action {
    public string t;
    public int p;
    public string a;
}
