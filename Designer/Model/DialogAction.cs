namespace Designer.Model {
  /// <summary>
  /// The result of a message box dialog.
  /// </summary>
  public enum DialogAction {
    /// <summary>
    /// The explicit values fix each member's number, so reordering members does not change stored
    /// or compared values.
    /// </summary>
    Yes = 0,
    No = 1,
    Cancel = 2,
  }
}
