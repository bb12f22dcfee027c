/*
 * Horizontal variant of LoopScrollRect: it measures items by preferred width plus spacing and maps
 * scroll values to the x axis. Each UpdateItems call adds or removes at most one item at each end
 * of the content so that it covers the view, and returns true if either end changed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UnityEngine.UI
{
    [AddComponentMenu("Layout/LoopHorizontalScrollRect", 51)]
    public class LoopHorizontalScrollRect : LoopScrollRect
    {
        protected override float GetSize(RectTransform item)
        {
            return LayoutUtility.GetPreferredWidth(item) + contentSpacing;
        }

        protected override float GetDimension(Vector2 vector)
        {
            return vector.x;
        }

        protected override Vector2 GetVector(float value)
        {
            return new Vector2(-value, 0);
        }

        protected override void Awake()
        {
            base.Awake();

            directionSign = +1;

            GridLayoutGroup layout = content.GetComponent<GridLayoutGroup>();
            // Only a GridLayoutGroup with a fixed row count is accepted; any other constraint is
            // reported, but Awake continues.
            if (layout != null && layout.constraint != GridLayoutGroup.Constraint.FixedRowCount)
            {
                Debug.LogError("[LoopHorizontalScrollRect] unsupported GridLayoutGroup constraint");
            }
        }

        protected override bool UpdateItems(Bounds viewBounds, Bounds contentBounds)
        {
            bool changed = false;
            if (viewBounds.max.x > contentBounds.max.x)
            {
                float size = NewItemAtEnd();
                if (size > 0)
                {
                    // threshold grows to 1.1 times the largest item added, for example 110 for a
                    // 100-wide item, so an item is deleted only once it lies more than that
                    // outside the view, which keeps a just-added item from being removed on the
                    // next pass.
                    if (threshold < size)
                    {
                        threshold = size * 1.1f;
                    }
                    changed = true;
                }
            }
            else if (viewBounds.max.x < contentBounds.max.x - threshold)
            {
                float size = DeleteItemAtEnd();
                if (size > 0) changed = true;
            }

            if (viewBounds.min.x < contentBounds.min.x)
            {
                float size = NewItemAtStart();
                if (size > 0)
                {
                    if (threshold < size)
                    {
                        threshold = size * 1.1f;
                    }
                    changed = true;
                }
            }
            else if (viewBounds.min.x > contentBounds.min.x + threshold)
            {
                float size = DeleteItemAtStart();
                if (size > 0) changed = true;
            }
            return changed;
        }

    }
}
