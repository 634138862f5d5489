namespace Incoming.AIExtension
{
    /// <summary>
    /// A condition of a BasicAINode transition.
    /// </summary>
    public delegate bool Predicate();
}
