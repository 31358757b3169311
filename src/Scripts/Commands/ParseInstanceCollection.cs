// The answer of a ParseClass list query: the instances found once isDone, or the error.
public class ParseInstanceCollection
{
    public ParseInstance[] items = new ParseInstance[0];
    public string error;
    public bool isDone;
}
