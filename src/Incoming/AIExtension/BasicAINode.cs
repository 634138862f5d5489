namespace Incoming.AIExtension
{
    /// <summary>
    /// A state of an AI graph. Transition i goes to targets[i] when every predicate of
    /// conditions[i] holds, and runs actions[i] (which may be null) as it goes.
    /// </summary>
    public class BasicAINode
    {
        public BasicAINode[] targets;
        public Predicate[][] conditions;
        public System.Action[] actions;

        /// <summary>
        /// Tries the transitions in index order. Each one's predicates are called in order until
        /// one is false, so predicates after a false one, and transitions after the one taken, are
        /// not called this time. Returns the target of the transition taken (null ends the AI),
        /// or this node when none is taken.
        /// </summary>
        public BasicAINode Check()
        {
            for (int i = 0; i < conditions.Length; i++)
            {
                Predicate[] all = conditions[i];
                int passed = 0;
                while (passed < all.Length && all[passed]())
                {
                    passed++;
                }
                if (passed == all.Length)
                {
                    if (actions[i] != null)
                    {
                        actions[i]();
                    }
                    return targets[i];
                }
            }
            return this;
        }
    }
}
