/// <summary>
/// Signature for handlers told which named property on a sender changed.
/// </summary>
public delegate void SROptionsPropertyChanged(object sender, string propertyName);
