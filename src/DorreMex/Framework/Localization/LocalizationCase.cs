namespace DorreMex.Framework.Localization
{
    /// <summary>
    /// Texts are shown in upper case unless a caller asks to keep the table's casing.
    /// </summary>
    public enum LocalizationCase
    {
        Upper,
        Keep
    }
}
