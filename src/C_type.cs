/// <summary>
/// InitSocket parses each message body into this only to read t, its dispatch key.
/// </summary>
public class C_type {
    public string t;
}
