namespace west.support
{
    /// <summary>
    /// Member names are stored in XML, so renaming or reordering them breaks existing files.
    /// </summary>
    public enum TimeWithNcpMode {       //  THIS ENUMERATION IS USED IN MULTIPLE XML FILES, WARNING!
        User,
        Schedule,
        SantaClaraOption
    }
}
