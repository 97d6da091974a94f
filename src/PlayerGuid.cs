using System;

namespace MyLife
{
    /// <summary>
    /// What belongs to this install rather than to one life (saved).
    /// </summary>
    public class PlayerGuid
    {
        public string PlayerId { get; set; } = Guid.NewGuid().ToString();

        public int RebornCount { get; set; }

        public string DefaultName { get; set; }

        public bool IsMute { get; set; }
    }
}
