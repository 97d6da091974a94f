namespace MyLife
{
    // Replies of the game's server that Rank reads through LitJson. Field names are the JSON keys;
    // the server sends every value as a string, and each list's arrays share one index.

    public class SCWorthRankInfo
    {
        public string[] Name;
        public string[] Worth;
        public string[] ID;
    }

    public class SCAgeRankInfo
    {
        public string[] Name;
        public string[] DeadAge;
        public string[] ID;
    }

    public class SCSweetersRankInfo
    {
        public string[] Name;
        public string[] Sweeters;
        public string[] ID;
    }

    public class SCHookRankInfo
    {
        public string[] Name;
        public string[] HookTime;
        public string[] ID;
    }

    /// <summary>
    /// One uploaded life as /GetInfo answers it: the fields Dialog.PostSave posted, HistoryRecord
    /// being the entries joined by '?'.
    /// </summary>
    public class AllInfo
    {
        public string SaveName;
        public string Name;
        public string ID;
        public string DeadAge;
        public string DeadTime;
        public string Worth;
        public string Residence;
        public string Cancer;
        public string Education;
        public string Lovers;
        public string Childrens;
        public string GrandChildrens;
        public string Prisons;
        public string HappinessAmount;
        public string KarmaAmount;
        public string Family;
        public string Evaliate;
        public string Sweeters;
        public string HookTime;
        public string HistoryRecord;
        public string DeadImageId;
    }
}
