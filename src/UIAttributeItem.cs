/*
 * MonoBehaviour row that writes an attribute name into text1 and its value into text2, taken
 * either from an AttributeReveal or from two strings.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAttributeItem
    : MonoBehaviour
{
    /// <summary>
    /// 属性名
    /// </summary>
    public Text text1;

    /// <summary>
    /// 属性值
    /// </summary>
    public Text text2;

    public void SetContent(AttributeReveal reaveal)
    {
        text1.text = reaveal.name;
        text2.text = reaveal.value;
    }

    public void SetContent(string name,string value)
    {
        text1.text = name;
        text2.text = value;
    }
}
