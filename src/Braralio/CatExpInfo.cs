namespace Braralio
{
    /// <summary>
    /// What a cat has done since its last level-up; reset to zero on each level-up.
    /// </summary>
    [System.Serializable]
    public class CatExpInfo
    {
        public int gainHeart;
        public int talkCount;
        public int walkCount;
        public int feedCount;
    }
}
