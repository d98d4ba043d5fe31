/// <summary>
/// Grants what an in-app product gives, once the store reports it bought.
/// </summary>
public delegate void InAppBoughtFunction();
