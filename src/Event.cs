using System.Collections.Generic;

namespace MyLife
{
    /// <summary>
    /// The data of an event tree's Node. A root shows Title and Content in a dialog; a child is one
    /// of its parent's options, labelled Option, and once chosen shows Content under Title (its
    /// parent's when empty). Reaching a node applies its Effects and writes Content to the history.
    /// </summary>
    public class Event
    {
        public string Title;
        public string Option;
        public string Content;

        /// <summary>
        /// Percent chance of a root to fire when its tag is rolled.
        /// </summary>
        public int Chance = 100;

        /// <summary>
        /// Calls on Condition: a root fires, or a child is offered, only when all pass for the player.
        /// </summary>
        public List<Function<bool>> Conditions;

        /// <summary>
        /// Calls on Influence's static methods.
        /// </summary>
        public List<Function<object>> Effects;
    }
}
