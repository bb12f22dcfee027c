/*
 * Describes a run of points counted from a start key index. The constructor counts the first
 * point, and each IteratorLth call extends the length by one. The point array is attached
 * separately through SetSectionPoints.
 */
using UnityEngine;

public class SectionInfo
{
    private int startKeyIndex;
    private int pointLength;
    private int sectionIndex;
    private DataObstacleSection[] sectionPoints;

    public SectionInfo(int key, int sectionIndex)
    {
        startKeyIndex = key;
        this.sectionIndex = sectionIndex;
        pointLength = 1;
    }
	
	public int SectionIndex {
        get { return sectionIndex; }
    }
	
	public int PointLength {
        get { return pointLength; }
    }
	
	public int StartKeyIndex {
        get { return startKeyIndex; }
    }
	
	public DataObstacleSection[] GetPoints() {
        return sectionPoints;
    }
	
	public void SetSectionPoints(DataObstacleSection[] points) {
        sectionPoints = points;
    }
	
	public void IteratorLth() {
        pointLength++;
    }
}
