namespace Common.Data.Enums
{
    /// <summary>
    /// Tray file types; the member name is the file extension.
    /// </summary>
    public enum eFileTrayType
    {
        None = 0,
        OBJTF = 1,
        OBJZF = 2,
        Dmet = 3,
        Zalnevik = 4
    }
}
