/// <summary>
/// Holds a single LabelString field and nothing else.
/// </summary>
public class SpecialImportString
{ 
    public LabelString m_string;

}
