namespace EasyExcelGenerated
{
    /// <summary>
    /// A row of the LevelsConfig table, keyed by id (the level).
    /// </summary>
    public class LevelsConfig
    {
        public int id;
        public int levelNumber;
        public int originNumber;
        public int homeNumber;
        public int newresult;
    }
}
