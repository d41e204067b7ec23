namespace TrackerBox
{
    /// <summary>
    /// One edition of a title, told apart by its vendor id (vbid) and ISBN; Type is an
    /// edition_types id. ID stays -1 until the edition is stored.
    /// </summary>
    public class Edition
    {
        public int ID { get; set; } = -1;
        public int TitleID { get; set; }
        public string VBID { get; set; } = "";
        public string ISBN { get; set; } = "";
        public int Type { get; set; } = 1;

        public Edition()
        {
        }

        public Edition(string vbid, string isbn, int type)
        {
            VBID = vbid;
            ISBN = isbn;
            Type = type;
        }
    }
}
