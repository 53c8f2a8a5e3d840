namespace Catalogue.Manager
{
    /// <summary>
    /// The route edit under way on the map: a vertex added, moved or removed.
    /// </summary>
    public enum EditMode
    {
        None, Add, Move, Remove
    }
}
