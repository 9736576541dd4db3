/*
 * Row of page-indicator dots. SetPageNum clones one dot per page from a template in the default
 * colour, and SetPageIndex returns the previous dot to the default colour and gives the new one
 * the selected colour.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PageDotController : MonoBehaviour
{
    public GameObject dotTemp;
    public Transform dotRoot;

    public Color defaultColor;
    public Color selectedColor;

    private List<Image> m_Images = new List<Image>();

    private int m_LastIndex;

    /// <summary>
    /// Dots are appended, so a second call adds more dots rather than replacing the existing ones.
    /// </summary>
    public void SetPageNum(int num)
    {
        for (int i = 0; i < num; i++)
        {
            var g = Instantiate(dotTemp);
            g.transform.SetParent(dotRoot, false);
            g.SetActive(true);
            var image = g.GetComponent<Image>();
            image.color = defaultColor;

            m_Images.Add(image);
        }
    }

    /// <summary>
    /// m_LastIndex starts at 0, so the first call resets dot 0. For example, SetPageIndex(2)
    /// followed by SetPageIndex(1) turns dot 2 back to the default colour. The index must lie
    /// within the created dots.
    /// </summary>
    public void SetPageIndex(int index)
    {
        m_Images[m_LastIndex].color = defaultColor;
        m_Images[index].color = selectedColor;
        m_LastIndex = index;
    }
}
