/// <summary>
/// Parses "group_element_part" text, so "1_2_3" gives groupId 1, elementIndex 2 and partIndex 3.
/// </summary>
public struct GuideClassifyItem
{
    public int groupId;
    public int partIndex;
    public int elementIndex;
    public GuideClassifyItem(string xml)
    {
        string[] values = xml.Split('_');
        groupId = int.Parse(values[0]);
        elementIndex = int.Parse(values[1]);
        partIndex = int.Parse(values[2]);
    }
}
