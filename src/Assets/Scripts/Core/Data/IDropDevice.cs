/*
 * Contract for a drop source that is fed JSON drop data, yields item lists by index and reports
 * whether it is cleared.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.Items;
using LitJson;

namespace Assets.Scripts.Core.Data
{
    public interface IDropDevice
    {
        void InitDropData(JsonData dropdata);
        List<BaseItem> GetDropItems(int index = 0);
        bool IsClear();

        void DirectCollected();
    }
}
