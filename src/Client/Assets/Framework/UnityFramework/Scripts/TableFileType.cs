namespace TableReader
{
    // The text formats LoadTable reads.
    public enum TableFileType
    {
        Csv
    }
}
