namespace DBFile
{
    /// <summary>
    /// What every table class shares: its record as one tab-separated line, added or updated in its file.
    /// </summary>
    public interface IFObject
    {
        string FormatRecord();
        int Add();
        int Update();
    }
}
