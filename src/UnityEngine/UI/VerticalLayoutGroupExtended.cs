/*
 * Vertical counterpart of HorizontalLayoutGroupExtended. It passes true as the second argument to
 * the same extended helpers, with axis 0 for horizontal and 1 for vertical.
 */
namespace UnityEngine.UI
{
    /// <summary>
    /// UI VerticalLayout for standard LayoutElement and LayoutElementExtended.
    /// </summary>
    [AddComponentMenu("Layout/Vertical Layout Group Extended", 151)]
    public class VerticalLayoutGroupExtended : HorizontalOrVerticalLayoutGroupExtended
    {
        /// <inheritdoc/>
        public override void CalculateLayoutInputHorizontal()
        {
            // Unity's LayoutGroup rebuilds its rectChildren list in this base call, and Unity runs
            // the horizontal input pass before the vertical one.
            base.CalculateLayoutInputHorizontal();
            CalcAlongAxisExtended(0, true);
        }

        /// <inheritdoc/>
        public override void CalculateLayoutInputVertical()
        {
            CalcAlongAxisExtended(1, true);
        }

        /// <inheritdoc/>
        public override void SetLayoutHorizontal()
        {
            SetChildrenAlongAxisExtended(0, true);
        }

        /// <inheritdoc/>
        public override void SetLayoutVertical()
        {
            SetChildrenAlongAxisExtended(1, true);
        }
    }
}
