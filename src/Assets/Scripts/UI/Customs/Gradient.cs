using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Customs
{
    /// <summary>
    /// UI 竖直渐变：按顶点高度在底色与顶色之间插值
    /// </summary>
    [AddComponentMenu("UI/Effects/Gradient")]
    public class Gradient : BaseMeshEffect
    {
        [SerializeField]
        private Color _topColor = Color.white;
        [SerializeField]
        private Color _bottomColor = Color.black;

        public void SetColor(Color topColor, Color bottomColor)
        {
            _topColor = topColor;
            _bottomColor = bottomColor;
            if (graphic != null)
            {
                graphic.SetVerticesDirty();
            }
        }

        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive() || vh.currentVertCount == 0)
            {
                return;
            }

            UIVertex vertex = new UIVertex();
            float bottomY = float.MaxValue;
            float topY = float.MinValue;
            for (int i = 0; i < vh.currentVertCount; i++)
            {
                vh.PopulateUIVertex(ref vertex, i);
                bottomY = Mathf.Min(bottomY, vertex.position.y);
                topY = Mathf.Max(topY, vertex.position.y);
            }

            float height = topY - bottomY;
            for (int i = 0; i < vh.currentVertCount; i++)
            {
                vh.PopulateUIVertex(ref vertex, i);
                vertex.color = Color.Lerp(_bottomColor, _topColor, height > 0 ? (vertex.position.y - bottomY) / height : 1f);
                vh.SetUIVertex(vertex, i);
            }
        }
    }
}
