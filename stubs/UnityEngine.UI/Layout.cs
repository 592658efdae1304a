// Stand-in for UnityEngine.UI's layout groups and LayoutRebuilder (Unity UI): a group places its active RectTransform
// children inside its own rect, from the upper-left corner (the stand-in's rects are centred: anchoredPosition is the
// centre relative to the parent's centre, size is sizeDelta). SetLayoutHorizontal sets their x and width,
// SetLayoutVertical their y and height.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        public abstract void SetLayoutHorizontal();
        public abstract void SetLayoutVertical();

        protected RectTransform rectTransform { get { return transform as RectTransform; } }

        protected List<RectTransform> ActiveChildren()
        {
            var list = new List<RectTransform>();
            for (int i = 0; i < transform.childCount; i++)
            {
                var child = transform.GetChild(i) as RectTransform;
                if (child != null && child.gameObject.activeSelf) list.Add(child);
            }
            return list;
        }

        protected static void Place(RectTransform child, int axis, float start, float size, float parentSize)
        {
            var position = child.anchoredPosition;
            var sizeDelta = child.sizeDelta;
            if (axis == 0) { position.x = start + size / 2f - parentSize / 2f; sizeDelta.x = size; }
            else { position.y = parentSize / 2f - start - size / 2f; sizeDelta.y = size; }
            child.anchoredPosition = position;
            child.sizeDelta = sizeDelta;
        }
    }

    // Cells of cellSize, spacing apart, filled row by row with as many columns as fit the width.
    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
        public Vector2 spacing { get; set; } = Vector2.zero;

        // A grid takes no flexible space.
        public float flexibleHeight { get { return -1f; } }

        private int Columns()
        {
            float width = rectTransform.sizeDelta.x;
            return Mathf.Max(1, Mathf.FloorToInt((width + spacing.x + 0.001f) / (cellSize.x + spacing.x)));
        }

        public override void SetLayoutHorizontal()
        {
            var children = ActiveChildren();
            int columns = Columns();
            for (int i = 0; i < children.Count; i++)
                Place(children[i], 0, (i % columns) * (cellSize.x + spacing.x), cellSize.x, rectTransform.sizeDelta.x);
        }

        public override void SetLayoutVertical()
        {
            var children = ActiveChildren();
            int columns = Columns();
            for (int i = 0; i < children.Count; i++)
                Place(children[i], 1, (i / columns) * (cellSize.y + spacing.y), cellSize.y, rectTransform.sizeDelta.y);
        }
    }

    // Children keep their sizes and stack downwards, left-aligned.
    public class VerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }

        public override void SetLayoutHorizontal()
        {
            foreach (var child in ActiveChildren()) Place(child, 0, 0f, child.sizeDelta.x, rectTransform.sizeDelta.x);
        }

        public override void SetLayoutVertical()
        {
            float y = 0f;
            foreach (var child in ActiveChildren())
            {
                Place(child, 1, y, child.sizeDelta.y, rectTransform.sizeDelta.y);
                y += child.sizeDelta.y + spacing;
            }
        }
    }

    public static class LayoutRebuilder
    {
        // Lays out every enabled group in layoutRoot and below it, parents before children.
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            if (layoutRoot == null || !layoutRoot.gameObject.activeInHierarchy) return;
            foreach (var group in layoutRoot.GetComponents<LayoutGroup>())
            {
                if (!group.enabled) continue;
                group.SetLayoutHorizontal();
                group.SetLayoutVertical();
            }
            for (int i = 0; i < layoutRoot.childCount; i++)
                ForceRebuildLayoutImmediate(layoutRoot.GetChild(i) as RectTransform);
        }
    }
}
