namespace UnityEngine.UI
{
	/// <summary>
	/// A component that other Layout Components can use to make their job easier.
	/// </summary>
	[AddComponentMenu("Layout/Layout Element Extended", 140), ExecuteInEditMode, RequireComponent(typeof(RectTransform))]
	public class LayoutElementExtended : LayoutElement, ILayoutElementExtended
	{
		/// <summary>
		/// Margin in pixels.
		/// </summary>
		[SerializeField]
		private RectOffset m_Margin = new RectOffset();

		/// <summary>
		/// Margin in pixels.
		/// </summary>
		public virtual RectOffset margin
		{
			get { return m_Margin; }
			// Assigning the margin marks the layout dirty so it is rebuilt.
			set
			{
				m_Margin = value;
				SetDirty();
			}
		}

		/// <summary>
		/// Empty on purpose, so this element does no input calculation of its own on either axis.
		/// </summary>
		public override void CalculateLayoutInputHorizontal()
		{
		}

		public override void CalculateLayoutInputVertical()
		{
		}
	}
}
