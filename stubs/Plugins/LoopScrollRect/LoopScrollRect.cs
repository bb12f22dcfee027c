// Stand-in for qiankanglai's LoopScrollRect (UnityEngine.UI): a scroll list that keeps only the cells its view needs.
// Cells are clones of the prefab at the Resources path prefabName, put under content and filled by calling
// Init(int index) on the cell's behaviours (the game's cells are UIItemsBase/IItems; it has no ScrollCellIndex).
// RefillCells re-fills the cells it has from the offset on, recycles the surplus and moves content back to its start;
// ClearCells recycles every cell. Recycled cells are deactivated and kept under this object for reuse. After a refill
// and in every LateUpdate the subclass's UpdateItems adds or deletes cells at either end until the view is covered.
// Cells are laid out one per line along the axis (from content's top edge downwards for directionSign -1, from its
// left edge rightwards for +1), each taking GetSize (its preferred size plus contentSpacing), and content is sized to
// their sum; there is no dragging or inertia here.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LoopScrollRect : UIBehaviour
    {
        public string prefabName;
        public int totalCount;
        public RectTransform content;
        [SerializeField] protected float contentSpacing;

        [NonSerialized] protected float threshold;
        [NonSerialized] protected int directionSign;
        [NonSerialized] private int itemTypeStart, itemTypeEnd;
        [NonSerialized] private GameObject prefab;
        [NonSerialized] private readonly List<RectTransform> cells = new List<RectTransform>();
        [NonSerialized] private readonly List<RectTransform> pool = new List<RectTransform>();

        protected abstract float GetSize(RectTransform item);
        protected abstract float GetDimension(Vector2 vector);
        protected abstract Vector2 GetVector(float value);
        protected abstract bool UpdateItems(Bounds viewBounds, Bounds contentBounds);

        public void ClearCells()
        {
            itemTypeStart = itemTypeEnd = 0;
            totalCount = 0;
            while (cells.Count > 0) Recycle(cells.Count - 1);
            Layout();
        }

        public void RefillCells(int offset = 0)
        {
            itemTypeStart = itemTypeEnd = offset;
            for (int i = 0; i < cells.Count; )
            {
                if (totalCount >= 0 && itemTypeEnd >= totalCount) { Recycle(i); continue; }
                Fill(cells[i], itemTypeEnd++);
                i++;
            }
            if (content != null)
            {
                Vector2 pos = content.anchoredPosition;
                if (directionSign == -1) pos.y = 0f; else pos.x = 0f;
                content.anchoredPosition = pos;
            }
            Layout();
            Cover();
        }

        protected float NewItemAtStart()
        {
            if (totalCount >= 0 && itemTypeStart <= 0) return 0f;
            RectTransform cell = NewCell(--itemTypeStart);
            if (cell == null) { itemTypeStart++; return 0f; }
            cells.Insert(0, cell);
            cell.SetAsFirstSibling();
            float size = GetSize(cell);
            content.anchoredPosition += GetVector(size);
            Layout();
            return size;
        }

        protected float NewItemAtEnd()
        {
            if (totalCount >= 0 && itemTypeEnd >= totalCount) return 0f;
            RectTransform cell = NewCell(itemTypeEnd);
            if (cell == null) return 0f;
            itemTypeEnd++;
            cells.Add(cell);
            cell.SetAsLastSibling();
            float size = GetSize(cell);
            Layout();
            return size;
        }

        protected float DeleteItemAtStart()
        {
            if (cells.Count <= 1) return 0f;
            float size = GetSize(cells[0]);
            Recycle(0);
            itemTypeStart++;
            content.anchoredPosition -= GetVector(size);
            Layout();
            return size;
        }

        protected float DeleteItemAtEnd()
        {
            if (cells.Count <= 1) return 0f;
            float size = GetSize(cells[cells.Count - 1]);
            Recycle(cells.Count - 1);
            itemTypeEnd--;
            Layout();
            return size;
        }

        private void LateUpdate() { Cover(); }

        // UpdateItems changes at most one cell per end; it is called until the view is covered
        private void Cover()
        {
            RectTransform view = transform as RectTransform;
            if (content == null || view == null || !isActiveAndEnabled) return;
            for (int i = 0; i < 1000; i++)
            {
                Rect r = view.rect;
                Bounds viewBounds = new Bounds(r.center, r.size);
                if (!UpdateItems(viewBounds, ContentBounds(view))) break;
            }
        }

        private Bounds ContentBounds(RectTransform view)
        {
            Vector3[] corners = new Vector3[4];
            content.GetWorldCorners(corners);
            Vector3 min = view.InverseTransformPoint(corners[0]), max = min;
            for (int i = 1; i < 4; i++)
            {
                Vector3 p = view.InverseTransformPoint(corners[i]);
                min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
                max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
            }
            Bounds b = new Bounds();
            b.SetMinMax(min, max);
            return b;
        }

        private RectTransform NewCell(int index)
        {
            RectTransform cell;
            if (pool.Count > 0)
            {
                cell = pool[pool.Count - 1];
                pool.RemoveAt(pool.Count - 1);
            }
            else
            {
                if (prefab == null) prefab = Resources.Load(prefabName) as GameObject;
                if (prefab == null) { Debug.LogError("LoopScrollRect " + name + ": no cell prefab at '" + prefabName + "'"); return null; }
                GameObject go = (GameObject)Instantiate(prefab);
                cell = go.GetComponent<RectTransform>() ?? go.AddComponent<RectTransform>();
            }
            cell.SetParent(content, false);
            cell.gameObject.SetActive(true);
            Fill(cell, index);
            return cell;
        }

        private void Recycle(int i)
        {
            RectTransform cell = cells[i];
            cells.RemoveAt(i);
            if (cell == null) return;
            cell.gameObject.SetActive(false);
            cell.SetParent(transform, false);
            pool.Add(cell);
        }

        private static void Fill(RectTransform cell, int index)
        {
            foreach (MonoBehaviour mb in cell.GetComponents<MonoBehaviour>())
            {
                MethodInfo init = mb.GetType().GetMethod("Init", BindingFlags.Instance | BindingFlags.Public, null, new[] { typeof(int) }, null);
                if (init == null) continue;
                try { init.Invoke(mb, new object[] { index }); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            }
        }

        // cells one per line along the axis from content's start edge; content takes their total size
        private void Layout()
        {
            if (content == null) return;
            cells.RemoveAll(c => c == null);
            bool vertical = directionSign == -1;
            float total = 0f;
            foreach (RectTransform c in cells) total += GetSize(c);
            content.SetSizeWithCurrentAnchors(vertical ? RectTransform.Axis.Vertical : RectTransform.Axis.Horizontal, total);
            Rect area = content.rect;
            float offset = 0f;
            foreach (RectTransform c in cells)
            {
                Rect r = c.rect;
                Vector2 pivot = c.pivot;
                c.localPosition = vertical
                    ? new Vector3(area.xMin + pivot.x * r.width, area.yMax - offset - (1f - pivot.y) * r.height, 0f)
                    : new Vector3(area.xMin + offset + pivot.x * r.width, area.yMax - (1f - pivot.y) * r.height, 0f);
                offset += GetSize(c);
            }
        }
    }
}
