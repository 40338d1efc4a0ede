/*
 * Horizontal layout group that delegates to the extended helpers of
 * HorizontalOrVerticalLayoutGroupExtended, with axis 0 for horizontal and 1 for vertical. The
 * second argument is false here and true in VerticalLayoutGroupExtended.
 */
namespace UnityEngine.UI
{
    /// <summary>
    /// UI HorizontalLayout for standard LayoutElement and LayoutElementExtended.
    /// </summary>
    [AddComponentMenu("Layout/Horizontal Layout Group Extended", 150)]
    public class HorizontalLayoutGroupExtended : HorizontalOrVerticalLayoutGroupExtended
    {
        public override void CalculateLayoutInputHorizontal()
        {
            // Unity's LayoutGroup gathers rectChildren in this base call, and the horizontal pass
            // runs before the vertical one.
            base.CalculateLayoutInputHorizontal();
            CalcAlongAxisExtended(0, false);
        }

        public override void CalculateLayoutInputVertical()
        {
            CalcAlongAxisExtended(1, false);
        }

        public override void SetLayoutHorizontal()
        {
            SetChildrenAlongAxisExtended(0, false);
        }

        public override void SetLayoutVertical()
        {
            SetChildrenAlongAxisExtended(1, false);
        }
    }
}
