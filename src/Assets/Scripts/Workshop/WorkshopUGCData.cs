using System;

namespace Assets.Scripts.Workshop
{
    /// <summary>
    /// The level's entry in the storefront's workshop; the id stays 0 until it is published.
    /// </summary>
    [Serializable]
    public class WorkshopUGCData
    {
        public string title = string.Empty;
        public string description = string.Empty;
        public ulong publishedFileId;
    }
}
