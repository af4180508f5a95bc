/*
 * Once at start, sets the grid's square cells to half of the panel height minus 25, truncated to
 * an int; a height of 625 gives 300 by 300 cells.
 */
using UnityEngine;
using UnityEngine.UI;

public class GridSizeController : MonoBehaviour
{

    void test()
    {
    }
    void Start()
    {
        int size = (int)(gameObject.GetComponent<RectTransform>().rect.height - 25) / 2;
        gameObject.GetComponent<GridLayoutGroup>().cellSize = new Vector2(size, size);
    }
}
