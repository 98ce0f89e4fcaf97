// Custom layouts: CustomLayoutSystem building grid and vertical layouts bottom-up, with AutoSize.
using DorreMex.Framework.GUITools;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Tests in the Engine collection are not run in parallel by xUnit, which matters because
    /// Player holds static engine state that each test resets.
    /// </summary>
    [Collection("Engine")]
    public class LayoutTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so this constructor resets the shared Player
        /// before every test in the class.
        /// </summary>
        public LayoutTests()
        {
            Player.Reset();
        }

        private static RectTransform Box(string name, Transform parent, float width, float height)
        {
            RectTransform box = (RectTransform)Scene.Node(name, parent).transform;
            box.sizeDelta = new Vector2(width, height);
            return box;
        }

        /// <summary>
        /// Every cell is 100 by 50 with 10 spacing, so cell centres sit 110 apart across a row and
        /// rows sit 60 apart.
        /// </summary>
        private static CustomGridLayout Grid(Transform parent, int columns, int cells)
        {
            CustomGridLayout grid = Scene.Add<CustomGridLayout>("Grid", parent);
            grid.m_CellSize = new Vector2(100, 50);
            grid.m_Spacing = new Vector2(10, 10);
            grid.m_RowOrColumnCount = columns;
            for (int i = 0; i < cells; i++)
            {
                Box("Cell" + i, grid.transform, 100, 50);
            }
            return grid;
        }

        private static void Near(Vector2 expected, Vector2 actual)
        {
            Assert.True(expected == actual, expected + " != " + actual);
        }

        [Fact]
        public void NestedGridIsLaidOutAndSizedBeforeTheVerticalLayoutStacksIt()
        {
            CustomVerticalLayout list = Scene.Add<CustomVerticalLayout>("List", null, v => v.m_Spacing = 10);
            list.gameObject.AddComponent<AutoSize>();
            RectTransform title = Box("Title", list.transform, 200, 40);
            CustomGridLayout grid = Grid(list.transform, 3, 4);
            grid.gameObject.AddComponent<AutoSize>();
            RectTransform footer = Box("Footer", list.transform, 200, 30);

            // The footer can only land right if the grid is laid out and grown by its own AutoSize
            // before the list stacks it: 3 columns give 3*100+2*10 = 320 wide, and 4 cells make 2
            // rows, 2*50+10 = 110 high.
            CustomLayoutSystem.BuildLayout(list.GetComponent<BaseCustomLayoutHelper>());

            RectTransform g = (RectTransform)grid.transform;
            Near(new Vector2(-110, -30), ((RectTransform)g.GetChild(0)).anchoredPosition);
            Near(new Vector2(110, -30), ((RectTransform)g.GetChild(2)).anchoredPosition);
            Near(new Vector2(-110, -90), ((RectTransform)g.GetChild(3)).anchoredPosition);
            Near(new Vector2(320, 110), g.sizeDelta);
            // Children stack down from 0 with spacing 10: the 40-high title puts the grid at -50
            // and the footer at -(40+10+110+10) = -170. The list grows to 40+10+110+10+30 = 200
            // high and to 320, the width of its widest child.
            Near(Vector2.zero, title.anchoredPosition);
            Near(new Vector2(0, -50), g.anchoredPosition);
            Near(new Vector2(0, -170), footer.anchoredPosition);
            Near(new Vector2(320, 200), ((RectTransform)list.transform).sizeDelta);
        }

        [Fact]
        public void HiddenChildrenKeepTheirGridCellButAreSkippedByTheVerticalLayoutAndAutoSize()
        {
            CustomVerticalLayout list = Scene.Add<CustomVerticalLayout>("List", null);
            AutoSize size = list.gameObject.AddComponent<AutoSize>();
            size.m_ResizeHorizontal = false;
            CustomGridLayout grid = Grid(list.transform, 2, 3);
            grid.transform.GetChild(1).gameObject.SetActive(false);
            Box("Hidden", list.transform, 100, 500).gameObject.SetActive(false);
            RectTransform overlay = Box("Overlay", list.transform, 100, 500);
            overlay.gameObject.AddComponent<Canvas>().enabled = false;
            RectTransform last = Box("Last", list.transform, 100, 20);

            CustomLayoutSystem.BuildLayout(list.GetComponent<BaseCustomLayoutHelper>());

            // Cell 2 stays in the first column of the second row although cell 1 is inactive, so a
            // hidden cell keeps its grid slot; the two columns centre on -55 and 55.
            Near(new Vector2(-55, -90), ((RectTransform)grid.transform.GetChild(2)).anchoredPosition);
            // No spacing is set here, and Last sits 100 below the top. The grid has no AutoSize in
            // this test, so it is stacked at its own unchanged height rather than the 110 of its
            // cells, and neither the inactive 500-high box nor the box with a disabled Canvas
            // takes any room.
            Near(new Vector2(0, -100), last.anchoredPosition);
            // The height 120 is the grid's 100 plus Last's 20; the width is left alone because
            // horizontal resizing is off.
            Near(new Vector2(100, 120), ((RectTransform)list.transform).sizeDelta);

            last.gameObject.SetActive(false);
            grid.gameObject.SetActive(false);
            size.m_ResizeHorizontal = true;
            CustomLayoutSystem.BuildLayout(list.GetComponent<BaseCustomLayoutHelper>());
            // With Last and the grid hidden, only the overlay with a disabled Canvas is left, and
            // it counts as hidden, so AutoSize shrinks the list to zero both ways.
            Near(Vector2.zero, ((RectTransform)list.transform).sizeDelta);
        }
    }
}
