namespace Designer.Services
{
    /// <summary>
    /// This indicates when the project was saved (in relation to CLIP VLS versions)
    /// </summary>
    public enum DBVersion
    {
        Old = 0,
        /// <summary>
        /// New is 1, and Old is 0, which is also the default value of an unset DBVersion.
        /// </summary>
        New
    }
}
