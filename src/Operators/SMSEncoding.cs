namespace FreeSMS.Operators
{
    /// <summary>
    /// The alphabet a message is sent in.
    /// </summary>
    public enum SMSEncoding
    {
        Latin,
        Cyrillic
    }
}
