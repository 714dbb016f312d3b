using System.Collections.Generic;

namespace T3Sheets
{
    /// <summary>
    /// A dungeon chapter (".dgchapter"). ChapterType 0 story, 1 elite: the chapter's labels, each a
    /// list of dungeons with their background pictures. 2 seek: SeekLabelList names the groups
    /// (DgActivitySheet) of timed activities.
    /// </summary>
    public class DgChapterSheet : EntitySheet
    {
        public class DgDungeon
        {
            public string Dungeon;
            public string BackgroundPic;
        }

        public class DgLabel
        {
            public string ListName;
            public List<DgDungeon> DungeonList;
        }

        public string ChapterName;
        public int ChapterType;
        public string[] SeekLabelList;
        public List<DgLabel> LabelList;
    }
}
