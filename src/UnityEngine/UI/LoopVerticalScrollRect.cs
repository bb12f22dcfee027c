/*
 * Adapts the generic looping scroll rect to vertical movement, so the base class can work in one
 * dimension. Items are measured by preferred height plus spacing, and only the y axis of any
 * vector is used. Each pass adds or removes one item at the bottom edge and one at the top edge of
 * the content, depending on how the viewport bounds sit against the content bounds.
 */
using UnityEngine;

namespace UnityEngine.UI {
    public class LoopVerticalScrollRect : LoopScrollRect {
        public LoopVerticalScrollRect(){
		}

        /// <summary>
        /// The spacing is counted once per item, so an item 80 high with 10 spacing takes 90.
        /// </summary>
        protected override float GetSize(RectTransform item) {
            float size = LayoutUtility.GetPreferredHeight(item);
            return size + contentSpacing;
        }

        protected override float GetDimension(Vector2 vector) {
            return vector.y;
        }

        protected override Vector2 GetVector(float value) {
            return new Vector2(0, value);
        }

        protected override void Awake() {
            base.Awake();
            // Vertical content runs downward, so positions grow in the negative direction.
            directionSign = -1;
            GridLayoutGroup layout = content.GetComponent<GridLayoutGroup>();
            // A grid under the content is only accepted when it is set to a fixed number of
            // columns.
            if (layout != null && layout.constraint != GridLayoutGroup.Constraint.FixedColumnCount) {
                Debug.LogError("[LoopHorizontalScrollRect] unsupported GridLayoutGroup constraint");
            }
        }

        /// <summary>
        /// For example, if the last item added was 100 high while the threshold was 50, the
        /// threshold becomes 110. Items are then only removed once the view edge is more than 110
        /// inside the content, which is wider than any item added so far.
        /// </summary>
        protected override bool UpdateItems(Bounds viewBounds, Bounds contentBounds) {
            bool changed = false;
            // The 1-unit margin adds an item as soon as the view bottom reaches the content
            // bottom.
            if (viewBounds.min.y < contentBounds.min.y + 1) {
                float size = NewItemAtEnd();
                if (size > 0) {
                    if (threshold < size) {
                        threshold = size * 1.1f;
                    }
                    changed = true;
                }
            } else if (viewBounds.min.y > contentBounds.min.y + threshold) {
                float size = DeleteItemAtEnd();
                if (size > 0) {
                    changed = true;
                }
            }

            if (viewBounds.max.y > contentBounds.max.y - 1) {
                float size = NewItemAtStart();
                if (size > 0) {
                    if (threshold < size) {
                        threshold = size * 1.1f;
                    }
                    changed = true;
                }
            } else if (viewBounds.max.y < contentBounds.max.y - threshold) {
                float size = DeleteItemAtStart();
                if (size > 0) {
                    changed = true;
                }
            }
            return changed;
        }
	}
}
