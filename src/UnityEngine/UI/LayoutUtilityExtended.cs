namespace UnityEngine.UI
{
	/// <summary>
	/// Utility functions for querying layout elements for their minimum, preferred, and flexible sizes.
	/// </summary>
	public static class LayoutUtilityExtended
	{
		public static RectOffset GetMargin(RectTransform rect)
		{
			// Sums the margins onto a fresh zero offset.
			return GetMargin(rect, new RectOffset(0, 0, 0, 0));
		}

		/// <summary>
		/// Add margin into Extended layout element. because Unity's built-in elements can't set margin.
		/// </summary>
		public static RectOffset GetMargin(RectTransform rect, RectOffset defaultValue)
		{
			// A null rect yields a zero margin.
			if (rect == null) {
				return new RectOffset(0, 0, 0, 0);
			}

			var res = defaultValue;
			// Margins of all enabled LayoutElementExtended components are added onto defaultValue
			// itself, and that same object is returned.
			foreach (var comp in rect.GetComponents<LayoutElementExtended>()) {
				if (comp.enabled) {
					var margin = comp.margin;
					res.top += margin.top;
					res.bottom += margin.bottom;
					res.left += margin.left;
					res.right += margin.right;
				}
			}

			return res;
		}
	}
}
