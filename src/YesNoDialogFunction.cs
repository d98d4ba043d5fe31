/// <summary>
/// Called with true when the player answers yes, false when no.
/// </summary>
public delegate void YesNoDialogFunction(bool yes);
