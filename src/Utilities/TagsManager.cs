/*
 * Holds tag names for lava, the path and the lead and following trolleys as mutable static
 * strings, not constants.
 */
namespace H.Games.BBQCoaster.Scripts.Utilities
{
    public static class TagsManager
    {
        public static string Lava = "Lava";
        public static string Path = "Path";
        public static string LeadTrolley = "LeadTrolley";
        public static string FollowingTrolley = "FollowingTrolley";
    }
}
