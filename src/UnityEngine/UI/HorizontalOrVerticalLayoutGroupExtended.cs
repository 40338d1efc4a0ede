namespace UnityEngine.UI
{
	/// <summary>
	/// Base of the extended horizontal and vertical layout groups: children are laid out at their
	/// preferred sizes with the margins of their LayoutElementExtended components, plus padding and
	/// spacing.
	/// </summary>
	public abstract class HorizontalOrVerticalLayoutGroupExtended : HorizontalOrVerticalLayoutGroup
	{
		/// <summary>
		/// Along the layout axis the sizes, margins and spacing add up; across it the largest child
		/// with its margins counts. Padding is added to both.
		/// </summary>
		protected void CalcAlongAxisExtended(int axis, bool isVertical)
		{
			bool alongOtherAxis = isVertical ^ (axis == 1);
			float total = 0;
			for (int i = 0; i < rectChildren.Count; i++)
			{
				RectOffset margin = LayoutUtilityExtended.GetMargin(rectChildren[i]);
				float size = GetPreferred(rectChildren[i], axis) + (axis == 0 ? margin.left + margin.right : margin.top + margin.bottom);
				total = alongOtherAxis ? Mathf.Max(total, size) : total + size + (i > 0 ? spacing : 0);
			}
			total += axis == 0 ? padding.left + padding.right : padding.top + padding.bottom;
			SetLayoutInputForAxis(total, total, 0, axis);
		}

		/// <summary>
		/// Along the layout axis each child starts after the previous one, its margins and the
		/// spacing; across it each child sits at the padding plus its own margin.
		/// </summary>
		protected void SetChildrenAlongAxisExtended(int axis, bool isVertical)
		{
			bool alongOtherAxis = isVertical ^ (axis == 1);
			float pos = axis == 0 ? padding.left : padding.top;
			for (int i = 0; i < rectChildren.Count; i++)
			{
				RectOffset margin = LayoutUtilityExtended.GetMargin(rectChildren[i]);
				float before = axis == 0 ? margin.left : margin.top;
				float size = GetPreferred(rectChildren[i], axis);
				SetChildAlongAxis(rectChildren[i], axis, pos + before, size);
				if (!alongOtherAxis)
					pos += before + size + (axis == 0 ? margin.right : margin.bottom) + spacing;
			}
		}

		static float GetPreferred(RectTransform child, int axis)
		{
			LayoutElement element = child.GetComponent<LayoutElement>();
			float preferred = element == null ? -1 : (axis == 0 ? element.preferredWidth : element.preferredHeight);
			return preferred >= 0 ? preferred : (axis == 0 ? child.sizeDelta.x : child.sizeDelta.y);
		}
	}
}
