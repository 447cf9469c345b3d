/// <summary>
/// A handler with no arguments, for events such as a hint being deactivated.
/// </summary>
public delegate void VoidDelegate();
