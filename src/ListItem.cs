/*
 * Pairs an ID with a display name; ToString returns Name because list and combo boxes show each
 * item's ToString text.
 */
namespace FalseToothWebBrowser
{
    /// <summary>
    /// 列表框和下拉框的选项：ID 为值，Name 为显示的文字
    /// </summary>
    public class ListItem
    {
        public string ID { get; set; }
        public string Name { get; set; }

        public ListItem(string id, string name)
        {
            ID = id;
            Name = name;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
