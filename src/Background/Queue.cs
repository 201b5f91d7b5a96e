namespace AccessControl.Background
{
    /// <summary>
    /// Contravariant, so a handler for a base type can be used for a derived item type.
    /// </summary>
    public delegate void DequeueEventHandler<in T>(T item);
}
