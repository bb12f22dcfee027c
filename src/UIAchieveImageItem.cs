/*
 * Fills an achievement cell with a task's icon and localized name, graying the icon with a shared
 * material and showing a lock overlay while the task is locked.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAchieveImageItem:UIScriptItem
{
	public Image icon;
    public Image frame;
	public GameObject iconLock;

	public Text nameNor;
	public Text nameIn;

	static Material imageMat;

	public void SetContent(DataTask taskInfo,bool isUnlock)
	{
		// Loaded once and shared by every instance through the static field.
		if(imageMat == null)
		{
			imageMat = Resources.Load("iShader/UIGrayScale") as Material;
		}

        uGUIPlayTool.LoadTextruePrefab(taskInfo.taskIcon, icon);

        if (isUnlock)
		{
			icon.material = null;
		}
		else
		{
			icon.material = imageMat;
		}

		iconLock.SetActive (!isUnlock);
		
		nameNor.text = GetLangConstant(taskInfo.taskName);
		nameIn.text = GetLangConstant(taskInfo.taskName);
	}
}
