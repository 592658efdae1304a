using System.Collections.Generic;
using Assets.Scripts.Core.Items;

public static class ExtraIntArray
{
    /// <summary>
    /// 配置中的物品数组 [类型, 编号, 数量, ...] 转为物品列表
    /// </summary>
    public static List<BaseItem> TransformItems(this int[] data)
    {
        // Extension form only; the layout rules live in ItemTransformer.
        return ItemTransformer.TransformItems(data);
    }
}
