namespace EasyExcelGenerated
{
    /// <summary>
    /// A row of the SkinConfig table, keyed by id (the skin, from 1).
    /// </summary>
    public class SkinConfig
    {
        public int id;
        public bool isVideo;
    }
}
