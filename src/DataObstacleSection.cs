/*
 * Holds one obstacle placement row from XML: a section id, a horizontal position index, a height
 * and the obstacle to place, with a field-by-field clone.
 */
using System;
using System.Security;

public class DataObstacleSection
{
	#region Properties
	public string sectionId { get; set; }
	public int xzPosIndex { get; set; }
	public double yPos { get; set; }
	public int obstacleType { get; set; }
	public int obstacleId { get; set; }
	#endregion
	#region Methods

	public void initWithXml(SecurityElement child)
	{
		sectionId = child.Attribute("section_id");
		xzPosIndex = int.Parse(child.Attribute("xz_pos_index"));
		// Height is read as a double, unlike the float values in other rows; double.Parse throws
		// if the attribute is missing.
		yPos = double.Parse(child.Attribute("y_pos"));
		obstacleType = int.Parse(child.Attribute("obstacle_type"));
		obstacleId = int.Parse(child.Attribute("obstacle_id"));
	}

	public static DataObstacleSection DeepClone(DataObstacleSection srcData)
	{
		DataObstacleSection cloneData = new DataObstacleSection()
		{
			sectionId = srcData.sectionId,
			xzPosIndex = srcData.xzPosIndex,
			yPos = srcData.yPos,
			obstacleType = srcData.obstacleType,
			obstacleId = srcData.obstacleId
		};
		return cloneData;
	}

	#endregion
}
